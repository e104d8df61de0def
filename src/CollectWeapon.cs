using UnityEngine;

// script is atteached to laser objects shich the player can pick up and use (to help him solve puzzles)
[RequireComponent (typeof (Collider))]
public class CollectWeapon : MonoBehaviour {
	
	// make collider trigger only, and put in "Ignore Raycast" layer so it can't initiate Triangle
	void Awake (){
		collider.isTrigger = true;
		gameObject.layer = LayerMask.NameToLayer ("Ignore Raycast");
	}
	
	// if player enters trigger object,  call GameMgr.GiveWeapon to enable laser beams and disable weapon object
	void OnTriggerEnter (Collider other){
		if (other.gameObject == GameMgr.i.player){
			GameMgr.i.audio.PlayOneShot (GameMgr.i.soundCollectWeapon);
			GameMgr.i.GiveWeapon (true);
			// Deactivating the pickup stops further triggers, so the weapon is given and the sound
			// played only once.
			gameObject.SetActiveRecursively (false);
		}
	}
	
	// rotate weapon arround Y axis (make it spin)
	void Update () {
		transform.RotateAround (Vector3.up, Time.deltaTime);
	}
}
