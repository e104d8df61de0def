/*
 * Level collects the Laser, Balls and Activator components anywhere under it: Init refreshes each
 * laser's reflection, and Reset calls Remove on every one of those three kinds.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
	
	public Transform start;
	public bool hasWeaponFromStart=true;
	
	public void UpdateLasers()
	{
		Laser[] lasers= GetComponentsInChildren<Laser>();
		foreach(Laser l in lasers)
		{
			l.UpdateReflecting();
		}	
	}
	
	public void Init()
	{
		UpdateLasers();
	}
	
	public void Reset()
	{
		foreach(Laser l in GetComponentsInChildren<Laser>())
		{
			l.Remove();
		}
		
		foreach(Balls b in GetComponentsInChildren<Balls>())
		{
			b.Remove();
		}
		
		foreach(Activator a in GetComponentsInChildren<Activator>())
		{
			a.Remove();
		}
		
	}
}
