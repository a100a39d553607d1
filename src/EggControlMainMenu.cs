/*
 * Rolls the menu egg between fixed x positions by applying torque, and drifts particle effects
 * toward preset points while it rolls. A button handler calls one of the Move methods, which sets
 * the torque axis, speed, angular-velocity cap and target x. FixedUpdate then applies torque each
 * physics step until the egg passes that target, and then zeroes the cap and speed to stop it. The
 * cap value of 7 also acts as a "moving" flag that gates the particle movement. Nothing moves
 * until a Move method is called, because rotationSpeed starts at 0 and direction starts as the
 * zero vector.
 */
using System;
using UnityEngine.UI;


using UnityEngine;

public class EggControlMainMenu : MonoBehaviour {
	
	public GoogleAnalyticsV3 googleAnalytics;
	private int rotationSpeed;
    private int jumpHeight = 4;
    private int maxAngularVelocity;
    private float stopPosition = 1.9f;
    private float distToGround;
    private float rotation;
    private Vector3 direction;
 	private GameObject soundButton;
 	private GameObject crossButton;
 	private GameObject particlesPlay;
	private GameObject particlesChallenge;
	private float soundEnabled;
	private float newSoundEnabled;	

	protected void Start ()
	{
		particlesPlay = GameObject.FindGameObjectWithTag("ParticlesPlay");
		particlesChallenge = GameObject.FindGameObjectWithTag("ParticlesChallenge");
	}

	/// <summary>
	/// Runs each physics step; the torque is direction times speed, so it is zero whenever either
	/// one is zero.
	/// </summary>
	protected void FixedUpdate ()
	{
        //--------movement--------//
        rotation = rotationSpeed;
        rigidbody.AddRelativeTorque(direction * rotation);
        
        // The stop test treats back torque as moving the egg toward larger x and forward torque
        // toward smaller x, so it stops once x passes stopPosition on that side.
        if ((transform.position.x >= stopPosition && direction == Vector3.back) || (transform.position.x <= stopPosition && direction == Vector3.forward))
        {
        	rigidbody.maxAngularVelocity = 0;
            rotationSpeed = 0;	
        }
    	
    	// The cap is 7 only between a Move call and the stop above, so the particles drift only
    	// while the egg is rolling.
    	if (rigidbody.maxAngularVelocity == 7)
    	{
    		// These exact float comparisons hold because stopPosition is only ever assigned these
    		// same literals. Inside FixedUpdate, Time.deltaTime is the fixed step, so with 0.02 s
    		// each step covers 4.4% of the remaining distance.
    		if (stopPosition == 10.7f)
    		{
    			particlesPlay.transform.position = Vector3.Lerp(particlesPlay.transform.position, 
        						(new Vector3(15.2f, 3.5f, 4.2f)), 2.2f * Time.deltaTime);
    		}
    		else if (stopPosition == 1.9f)
    		{
    			particlesPlay.transform.position = Vector3.Lerp(particlesPlay.transform.position, 
        						new Vector3(2.8f, 3.5f, 4.2f), 2.2f * Time.deltaTime);
    		}
    		else if (stopPosition == -10.47f)
    		{
    			particlesChallenge.transform.position = Vector3.Lerp(particlesChallenge.transform.position, 
        						new Vector3(-9.6f, 3.5f, 4.2f), 2.2f * Time.deltaTime);
    		}
    		else if (stopPosition == -1.7f)
    		{
    			particlesChallenge.transform.position = Vector3.Lerp(particlesChallenge.transform.position, 
        						new Vector3(2.8f, 2.4f, 4.2f), 2.2f * Time.deltaTime);
    		}
    	}
	}
	
	/// <summary>
	/// Each Move method sets all four values together, and the target stopPosition also selects
	/// which particle branch runs.
	/// </summary>
	public void MoveToLevel ()
	{
		direction = Vector3.back;
        rigidbody.maxAngularVelocity = 7;
        rotationSpeed = 20;
        stopPosition = 10.7f;           
	}	
	
	public void MoveToMain ()
	{
		direction = Vector3.forward;
        rigidbody.maxAngularVelocity = 7;
        rotationSpeed = 20;
        stopPosition = 1.9f;
	}
	
	public void MoveToCredits ()
	{
		direction = Vector3.forward;
        rigidbody.maxAngularVelocity = 7;
        rotationSpeed = 20;
        stopPosition = -10.47f;
	}
	
	public void MoveToMain2 ()
	{
		direction = Vector3.back;
        rigidbody.maxAngularVelocity = 7;
        rotationSpeed = 20;
        stopPosition = -1.7f;
	}
	
	/// <summary>
	/// Casts a ray straight down, reaching just past distToGround, to test for ground under the
	/// egg.
	/// </summary>
	public bool IsGrounded()
    {
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f);   
    }
}
