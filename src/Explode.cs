using UnityEngine;

public class Explode : MonoBehaviour {
	void OnEnable () {
		// Enabling during game startup does nothing; only later enabling explodes.
		if (GameMgr.i.starting){
			return;
		}
		
		gameObject.SetActiveRecursively (false);
		print (renderer.bounds.center);
		GameMgr.i.CreateExplosion (renderer.bounds.center);
		// update all lasers since we've removed triangles
		GameMgr.i.levels[GameMgr.i.currentLevelIndex].UpdateLasers ();
	}
}
