/*
 * Challenge-mode version of the egg controller, with the same torque rolling, fall check, charged
 * jump and crack-and-freeze restart. Only Spike and Wrecking Ball kill, touching a Flag loads the
 * next scene by build index, and there is no level-complete sequence. RestartLevel writes
 * GMChallenge.currentScore into the score text before it opens the restart menu. StartLevel must
 * run before any input is accepted.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EggControlChallenge : MonoBehaviour
{

    public  GoogleAnalyticsV3 googleAnalytics;
	
    //game specifications
    public int maxFallDistance;
	/// <summary>
	/// Set on death; after that, the fall check and collision reactions are skipped.
	/// </summary>
	private bool isRestarting;

    //restart textures
    public AudioClip GameOverSound;
    public Texture textureCrack1;
    public Texture textureCrack2;
    public Texture textureCrack3;
    public Color color;

    //Speed controls
    int rotationSpeed;
    int maxAngularVelocity;

    //sound effects
    public AudioClip Hit01;
    public AudioClip Hit02;
    public AudioClip Hit03;

    //ground check
    public float distToGround;
    public float rotation;

    //game object
    GameObject restartMenu;
    GameObject restartButton;
    GameObject backButton;
    GameObject soundButton;
    GameObject crossButton;
    GameObject startButton;
    GameObject powerIndicator;
    /// <summary>
    /// Text object that receives the final score when the restart menu opens.
    /// </summary>
    GameObject scoreText;
    
    //jumping
    bool jumpAllow;


    float soundEnabled;
    float newSoundEnabled;
    Rect bounds;

    float temps;
    float jumpHeight;
    bool charging;

    int powerPercentage;

    bool levelCompleteStarted;

    public EggControlChallenge()
    {
        maxFallDistance = -10;
        rotationSpeed = 200;
        maxAngularVelocity = 7;
    }

    /// <summary>
    /// Every tag looked up must be on an object that is active at load, or its field stays null and
    /// the SetActive calls below throw.
    /// </summary>
    void Start()
    {
        restartMenu = GameObject.FindGameObjectWithTag("RestartMenu");
        restartButton = GameObject.FindGameObjectWithTag("RestartButton");
        backButton = GameObject.FindGameObjectWithTag("BackButton");
        startButton = GameObject.FindGameObjectWithTag("StartButton");
        powerIndicator = GameObject.FindGameObjectWithTag("PowerIndicator");
        scoreText = GameObject.FindGameObjectWithTag("ScoreText");

        // Found while active, then hidden until StartLevel or the end of a run shows them.
        restartMenu.SetActive(false);
        restartButton.SetActive(false);
        backButton.SetActive(false);
        powerIndicator.SetActive(false);

        // A tap anywhere on the screen counts.
        bounds = new Rect(0, 0, Screen.width, Screen.height);
    }
	
	/// <summary>
	/// Torque is applied every step at rotationSpeed, so the push stops only once a restart sets it
	/// to 0.
	/// </summary>
	void FixedUpdate ()
    {
		//restart level
        if (transform.position.y <= maxFallDistance && !isRestarting)
            StartCoroutine (RestartLevel ());

        rotation = rotationSpeed;
        rigidbody.AddRelativeTorque ( Vector3.back * rotation);
    }

    void Update()
    {
		//Detects Jumping
        // Input counts only inside bounds and while jumpAllow is true.
        if (bounds.Contains(Input.mousePosition) && jumpAllow)
        {
            if (Input.GetMouseButtonDown(0))
            {
                temps = Time.time;
                charging = true;
            }
            if (charging)
            {
                float tempsFinal = Time.time - temps;

                if (tempsFinal > 0.2666f) tempsFinal = 0.2666f;

                // Converts hold time to indicator height: 0.05 s gives about 67, and a full charge
                // at 0.2666 s gives about 360.
                powerPercentage = (int) (tempsFinal / 0.002666f * 3.6f);

                powerIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(130, powerPercentage);
            }
            if (Input.GetMouseButtonUp(0))
            {
				
                if (IsGrounded())
                {
                    // Jump speed is 30 per second of hold, capped at 8, plus the 2 added below: a
                    // 0.1 s hold gives 3 + 2 = 5 upward.
                    jumpHeight = (Time.time - temps) * 30;

                    if (jumpHeight > 8)
                        jumpHeight = 8;

                    rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpHeight + 2, rigidbody.velocity.z);
					
                }

                // A release clears the charge whether or not a jump happened.
                powerPercentage = 0;

                powerIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(130, powerPercentage);
				
                charging = false;
            }
        }
    }

    /// <summary>
    /// Runs the same freeze-and-crack sequence as the level controller, opening the menu with the
    /// score about 1.6 s after death.
    /// </summary>
    public IEnumerator RestartLevel()
    {
		// Set before the first yield, so nothing during the waits can start it again.
		isRestarting = true;
		
		powerPercentage = 0;
		
		powerIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(130, powerPercentage);
		
        audio.pitch = 1;
        audio.clip = GameOverSound;
        audio.Play();


        rotationSpeed = 0;
        maxAngularVelocity = 0;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        jumpAllow = false;

        //Pops camera down
        for (int i = 0; i <= 6; i += 1)
        {
            // Flooring after adding 0.005 keeps whole values like -10 as they are, so the camera
            // keeps its distance in later runs.
            CameraControl.distance = Mathf.FloorToInt(CameraControl.distance + 0.005f);
            yield return new WaitForSeconds(0.02f);
        }


        //Flashes black, mimics eggy cracking
        renderer.material.color = color;
        renderer.material.mainTexture = textureCrack1;
        yield return new WaitForSeconds(0.5f);

        renderer.material.mainTexture = textureCrack2;
        yield return new WaitForSeconds(0.5f);

        renderer.material.mainTexture = textureCrack3;
        yield return new WaitForSeconds(0.5f);


        // Zeroed again because gravity stays on during the waits.
        rotationSpeed = 0;
        maxAngularVelocity = 0;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        rigidbody.useGravity = false;


        // Written just before the menu appears, so it shows GMChallenge.currentScore as it stands
        // after the crack sequence.
        scoreText.GetComponent<Text>().text = "" + (GMChallenge.currentScore);
		restartMenu.SetActive(true);
    }

    /// <summary>
    /// True if a downward ray from the egg's center hits a collider within distToGround + 0.2.
    /// </summary>
    public bool IsGrounded()
    {
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.2f);
    }

    /// <summary>
    /// Ignored once restarting. Otherwise plays one of three hit clips at a random pitch and ends
    /// the run on Spike or Wrecking Ball. A Flag loads build index + 1, and the platform type sets
    /// the spin cap, doubled on speed platforms.
    /// </summary>
    void OnCollisionEnter(Collision theCollision)
    {
        if (!isRestarting)
        {
            int hit;
            //SFX
            hit = Random.Range(0, 3);

            // Random.Range(0, 3) on ints yields 0 to 2, which picks one of the three clips.
            if (hit == 0)
                audio.clip = Hit01;
            else if (hit == 1)
                audio.clip = Hit02;
            else if (hit == 2)
                audio.clip = Hit03;
            else
                audio.clip = Hit03;

            audio.pitch = Random.Range(0.9f, 1.1f);
            audio.Play();

            //death
            if (theCollision.gameObject.tag == "Spike" || theCollision.gameObject.tag == "Wrecking Ball")
                StartCoroutine(RestartLevel());

            //Flag
            if (theCollision.gameObject.tag == "Flag")
                Application.LoadLevel(Application.loadedLevel + 1);

            //Platforms
            if (theCollision.gameObject.tag == "Platform")
                rigidbody.maxAngularVelocity = maxAngularVelocity;
            else if (theCollision.gameObject.tag == "Speed Platform")
                rigidbody.maxAngularVelocity = maxAngularVelocity * 2;
        }
    }
	
    /// <summary>
    /// Begins a run: restores speed 200, cap 7 and gravity, hides the start button and restart
    /// menu, shows the in-run controls and accepts jumps.
    /// </summary>
    public void StartLevel()
    {
		rotationSpeed = 200;
        maxAngularVelocity = 7;
		rigidbody.useGravity = true;
		
		restartButton.SetActive (true);
		backButton.SetActive (true);
        startButton.SetActive(false);
        powerIndicator.SetActive(true);
		
		restartMenu.SetActive(false);
		
		
		charging = false;
		jumpAllow = true;
    }
}
