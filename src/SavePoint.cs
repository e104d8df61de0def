/*
 * Works as a checkpoint: when the player enters the trigger, newStart becomes the current level's
 * start, and the save point deactivates itself.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class SavePoint : MonoBehaviour
{
	public Transform newStart;
	
	void Awake()
	{
		collider.isTrigger=true;
		gameObject.layer=LayerMask.NameToLayer("Ignore Raycast");	
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject==GameMgr.i.player)
		{
			GameMgr.i.levels[GameMgr.i.currentLevelIndex].start=newStart;
			gameObject.SetActiveRecursively(false);
		}
	}
}
