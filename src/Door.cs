using UnityEngine;

public class Door : MonoBehaviour {
	// the scripts attached to the button activators that activate the door, used to know when all of
	// them are activated so that we can desable the door (open it)
	public Behaviour[] scriptsToBeEnabled;
	
	void Update () {
		// if all scripts to be enabled are enabled, desable the door
		bool isEnabled = true;
		// An empty array leaves isEnabled true, so a door with no switches opens on its first
		// frame.
		foreach (Behaviour script in scriptsToBeEnabled){
			isEnabled = isEnabled && script.enabled;
		}
		
		if (isEnabled){
			gameObject.SetActiveRecursively (false);
		}
	}
}
