using UnityEngine;

// Acid script is attached to acid objects in level, you can think of acid as an exit that doesn't take you to the next level
[RequireComponent (typeof (Collider))]
public class Acid : MonoBehaviour {

	// make the collider a trigger and make object a in an "Ignore Raycast" layer
	// so the laser can't initate a bounce from this object
	void Awake () {
		collider.isTrigger = true;
		gameObject.layer = LayerMask.NameToLayer ("Ignore Raycast");
	}
	
	// animate the texture a bit and make it look nice
	void Update () {
		// The offset keeps growing, scrolling 0.1 texture units per second upward.
		renderer.material.mainTextureOffset += 0.1f * Time.deltaTime * Vector2.up;
	}
	
	// if player enters trigger object, kill him
	void OnTriggerEnter (Collider other) {
		// Only the player dies here; balls and any other objects entering the acid are ignored.
		if (other.gameObject == GameMgr.i.player){
			GameMgr.i.Die ();
		}
	}
}
