/*
 * Moves the projectile forward each frame and sphere-casts over that frame's step, so a collider
 * lying between two frame positions is still hit.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public int index=-1;
	public float speed=50.0f;
	public float maxTime=20.0f;
	private float time;
	private Vector3 lastPosition;
	
	// Use this for initialization
	void Start ()
	{
		gameObject.layer=LayerMask.NameToLayer("Ignore Raycast");
		
		lastPosition=transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Translate(Vector3.forward*speed*Time.deltaTime,Space.Self);
		
		
		Vector3 dir=(transform.position-lastPosition).normalized;
		
		RaycastHit hit;
	    // The magnitude check skips the cast when the object has not moved, for example with a
	    // zero deltaTime, because normalizing a zero vector gives zero.
	    if (dir.magnitude>0.001f && Physics.SphereCast(lastPosition, GameMgr.i.projectileRadius, dir, out hit, speed*Time.deltaTime))
		{
			if(hit.collider.tag!="noPoint")
			{
				name="TSCHAK!";
				transform.position=hit.point+hit.normal*GameMgr.i.projectileRadius;
				// Destroy(this) removes only this script, so the object stays stuck at the hit
				// point with its light turned on.
				Destroy(this);
				GameMgr.i.AddTriPoint(index,transform.position,(hit.collider.gameObject.layer==LayerMask.NameToLayer("Net")?hit.triangleIndex/2:-1));
				light.enabled=true;
				
				AudioSource.PlayClipAtPoint(GameMgr.i.soundProjectileSet,hit.point);

			}
			else 
			{
				AudioSource.PlayClipAtPoint(GameMgr.i.soundProjectileMiss,hit.point);
				Destroy(gameObject);
			}
		}
		
		time+=Time.deltaTime;
		if(time>=maxTime)
		{
			Destroy(gameObject);
		}
		
		lastPosition=transform.position;
		
	}
}
