using UnityEngine;

public class Balls : MonoBehaviour {
	// make a new ball after frequency seconds
	public float frequency = 2.0f;
	// how fast the ball is shot out of the cannon
	public float startforce = 200.0f;
	// how long the ball lives before being destroyed
	public float lifeTime = 4.0f;
	
	float currentTime;
	
	
	void Start () {
		// Keeps the laser from bouncing off the cannon.
		gameObject.layer = LayerMask.NameToLayer ("Ignore Raycast");
	}
	
	void Update () {
		// update current time, when it reaches frequency - instantiate ball
		currentTime += Time.deltaTime;
		if (currentTime >= frequency){
			// Subtracting keeps the leftover time, so with frequency 2 and currentTime 2.05, 0.05
			// carries over and shots don't drift.
			currentTime -= frequency;
			
			GameObject newBall = (GameObject)Instantiate (GameMgr.i.ball);
			newBall.name = "BOING BOING BOING";
			newBall.transform.position = transform.position;
			AudioSource.PlayClipAtPoint (GameMgr.i.soundCannonShoot, transform.position);
			
			newBall.transform.rotation = transform.rotation;
			
			// Balls are parented to the cannon, so they go away with it.
			newBall.transform.parent = transform;
			
			// set in motion
			newBall.rigidbody.AddForce (transform.forward * startforce, ForceMode.Impulse);
			// destroyed in lifetime sec
			Destroy (newBall, lifeTime);
		}
	}
	
	// EMPTY FUNCTION is used in broadcast Remove (when new level is loaded)
	public void Remove (){}

}
