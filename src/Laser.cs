using UnityEngine;

public class TriPoint{
	public bool enabled;
	public bool hasPosition;	// is the position determined (are both lines colliding with something)
	
	public GameObject line1;	// where the line eminates
	public GameObject line2;	// where the line reflects
	
	public GameObject projectile;	// the projectile prefab at the end of line1 that will initiate line2 - will reflect laser or destroy object
	public Triangle collidingWith;	// the triangle the object is reflecting from
	
	public Vector3 pos = Vector3.zero;	// position of object reflecting from
	
	/// <summary>
	/// Unlike RemoveAll, this keeps the projectile, position, collidingWith and the enabled flag.
	/// </summary>
	public void RemoveLine (){
		Object.Destroy (line1);
		Object.Destroy (line2);
		line1 = null;
		line2 = null;
	}
	
	public void SetLine (GameObject line){
		// The first line given becomes line1 and the second becomes line2; further calls change
		// nothing until RemoveLine clears both.
		if (line1 == null){
			line1 = line;
		}
		else if (line2 == null){
			line2 = line;
		}
		
		// if both lines are made then this point is enabled
		if (line1 != null && line2 != null){
			enabled = true;
		}
	}
	
	public void SetPosition (Vector3 pos){
		hasPosition = true;
		this.pos = pos;
	}
	
	public void RemoveAll (){
		Object.Destroy (projectile);
		Object.Destroy (line1);
		Object.Destroy (line2);
		collidingWith = null;
		projectile = null;
		line1 = null;
		line2 = null;
		enabled = false;
		hasPosition = false;
	}
}

public class Triangle{
	
	/// <summary>
	/// Stays -1 until the triangle is assigned a slot.
	/// </summary>
	public int index = -1;	// position in Level.triangles array
	
	public GameObject[] points = new GameObject[3];
	public GameObject[] lines = new GameObject[3];
	
	public System.Collections.Generic.List<Triangle> collidePassive = new System.Collections.Generic.List<Triangle>();	// you can think of this as static collidable
	public System.Collections.Generic.List<Triangle> collideActive = new System.Collections.Generic.List<Triangle>();		// create laser on objects in this list
}
