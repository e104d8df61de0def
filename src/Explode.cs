using UnityEngine;

public class Explode : MonoBehaviour {
	void OnEnable () {
		// Enabling during game startup does nothing; only later enabling explodes.
		if (GameMgr.i.starting){
			return;
		}
		
		// The bounds are read while the object is still active; an inactive one has empty bounds.
		print (renderer.bounds.center);
		GameMgr.i.CreateExplosion (renderer.bounds.center);
		gameObject.SetActiveRecursively (false);
		// update all lasers since we've removed triangles
		GameMgr.i.levels[GameMgr.i.currentLevelIndex].UpdateLasers ();
	}
}
