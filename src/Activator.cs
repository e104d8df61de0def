using UnityEngine;
using System.Collections;

// Activator script attached to level objects that can be activated by structures in the level
// => meaning a script is activated by another object!!!
public class Activator : MonoBehaviour {
	
	// script reference of thing you want to activate
	public Behaviour script;
	// should it be activated by laser
	public bool byLaser = true;
	// should this be activated by ball
	public bool byBall;
	// can this thing be activated once or multiple times
	public bool activateOnce;
	// the object that hit it last, which the watcher follows
	GameObject source;
	
	// make sure it's off when it's supposed to be off
	public void Start () {
		// Parts begin switched off until hit.
		Remove ();
	}
	
	// turn off referenced script
	public void Remove (){
		if (script != null){
			script.enabled = false;
		}
	}
	
	// the method that activates, pass if the script is activated by laser or testObject
	// the testObject is the object (laser) that activates it and removes it (when the laser is not aiming at it anymore)
	public void ActivateScript (bool isLaser, GameObject testObject){
		// A call only counts when byLaser or byBall allows its source kind. An already enabled script
		// only takes the new source (a re-traced beam's hit), so repeated hits start no second watcher.
		bool byThisKind = isLaser ? byLaser : byBall;
		if (byThisKind){
			source = testObject;
		}
		if (script != null && !script.enabled && byThisKind){ // if it's able to activate and is not activated
			GameMgr.i.audio.PlayOneShot (GameMgr.i.soundActivate);
			
			script.enabled = true;
			
			if (!activateOnce){
				StartCoroutine (WatchLaserCR ());
			}
		}
	}
	
	// watching the script that is activating activator to see if it's still aiming at activator
	// if it stops aiming (script is disabled) then turn off activator
	IEnumerator WatchLaserCR (){
		// The loop ends when the last source is destroyed or something else disables the script;
		// either way Remove turns it off.
		while (script.enabled && source != null){
			yield return null;
		}
		
		Remove ();
	}
}
