using UnityEngine;
using System.Collections.Generic;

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
	public int index = -1;	// position in GameMgr.triangles list
	
	public GameObject[] points = new GameObject[3];
	public GameObject[] lines = new GameObject[3];
	
	public List<Triangle> collidePassive = new List<Triangle>();	// you can think of this as static collidable
	public List<Triangle> collideActive = new List<Triangle>();		// create laser on objects in this list
}

/// <summary>
/// Builds a chain of beam segments that bounce off net surfaces; every segment kills the player on
/// contact.
/// </summary>
public class Laser : MonoBehaviour
{
	private List<Ray> rays;
	private List<float> lengths;
	private List<GameObject> lines;

	void Awake()
	{
		gameObject.layer=LayerMask.NameToLayer("Ignore Raycast");	
	}
	
	void Init()
	{
		UpdateReflecting();
	}
	
	public void Remove()
	{
		if(lines!=null)
		{
			foreach(GameObject go in lines) Destroy(go);	
		}
		
		rays=null;
		lengths=null;
		lines=null;
	}
	
	void Update ()
	{
		if(rays != null && rays.Count > 0)
		{
			RaycastHit hit;
			for(int i=0;i<rays.Count;i++)
			{
				// rays[i] and lengths[i] describe the same segment, so both lists must always grow
				// together.
				if(Physics.Raycast(rays[i],out hit,lengths[i],GameMgr.i.playerLayer)) GameMgr.i.Die();
			}
		}
	}

		
	public void UpdateReflecting()
	{
		// Effect objects are parented under these segment objects, so they are destroyed with
		// them.
		if(lines!=null) foreach(GameObject go in lines) Destroy(go);
		
		rays=new List<Ray>();
		lengths=new List<float>();
		lines=new List<GameObject>();
		
		
		bool continueSearch=true;
		
		Vector3 position = transform.position;
		Vector3 dir= transform.forward;

		
		// The chain only continues after a net hit; any other surface or a miss ends it, and so
		// does the 50th segment, so a beam caught between facing nets can't bounce forever.
		while(continueSearch && rays.Count<50)
		{
			rays.Add(new Ray(position,dir));
			RaycastHit hit;
		
			continueSearch=Physics.Raycast(rays[rays.Count-1],out hit,100.0f,GameMgr.i.playerLayerInverse);
		
		
			GameObject go = (GameObject)Instantiate(GameMgr.i.laserStart);
			go.transform.parent=transform;
			go.transform.position=position;
			lines.Add(go);
		
			LineRenderer line=go.AddComponent<LineRenderer>();
			line.SetWidth(0.22f,0.22f);
			line.SetPosition(0,position);
			line.sharedMaterial = GameMgr.i.laserMaterial;
			go.transform.LookAt(position+dir);
			// Prewarms the particles so the effect shows fully formed at once.
			for (int p=0;p<5;p++) go.particleEmitter.Simulate(1.0f);
		
			if(continueSearch)
			{
				line.SetPosition(1,position+dir*hit.distance);
				lengths.Add(hit.distance);
				
				Activator act;
				// netLayer is compared as a bit mask, e.g. layer 9 gives 1<<9 = 512.
				if((1<<hit.collider.gameObject.layer)==GameMgr.i.netLayer)
				{
					dir=Vector3.Reflect(dir,hit.normal).normalized;
					// Starting just off the surface keeps the next cast from hitting the same net
					// at distance zero.
					position=hit.point+dir*0.01f;
				}
				else
				{
					continueSearch=false;
					
					GameObject kabam=(GameObject)Instantiate(GameMgr.i.laserStart);
					kabam.name="KAPOW1";
					kabam.transform.parent=go.transform;
					kabam.transform.position=hit.point;
					kabam.transform.LookAt(hit.point+hit.normal);
					for (int p=0;p<5;p++) kabam.particleEmitter.Simulate(1.0f);
					
					if((act=hit.collider.GetComponent<Activator>())==null)
					{
						kabam=(GameObject)Instantiate(GameMgr.i.laserEnd);
						kabam.name="KAPOW2";
						kabam.transform.parent=go.transform;
						kabam.transform.position=hit.point;
						kabam.transform.LookAt(hit.point+hit.normal);
					}
					else act.ActivateScript(true,kabam);
				}
				
				
			}
			else 
			{
				line.SetPosition(1,position+dir*100.0f);
				lengths.Add(100.0f);
			}
			// For example, "2 ZOOOON 7.5" names the second segment, 7.5 units long.
			go.name=lengths.Count+" ZOOOON "+lengths[lengths.Count-1];
		}
	}
	
	
}
