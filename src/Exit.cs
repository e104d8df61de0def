using UnityEngine;

// script is attached to exit object which is located at the end of the level
// you can think of it as a trigger object - when player enters trigger he unlocks a new level
[RequireComponent (typeof (Collider))]
public class Exit : MonoBehaviour {
	
	public bool isDeadZone;
	
	// objects with this script are set up as trigger objects
	void Awake () {
		collider.isTrigger = true;
	}
	
	// when player trigger object, tell GameMgr that he reached exit
	void OnTriggerEnter (Collider other) {
		if (other.gameObject == GameMgr.i.player){
			// One script serves both roles: a dead zone kills the player instead of finishing the
			// level.
			if (!isDeadZone){
				GameMgr.i.ReachedExit ();
			}else{
				GameMgr.i.Die ();
			}
		}
	}
}
