/*
 * Controls the player egg in the level scenes. FixedUpdate rolls it with steady torque and starts
 * RestartLevel once it drops to maxFallDistance, while Update turns a press and release anywhere
 * on screen into a jump scaled by hold time, shown on the power indicator. OnCollisionEnter plays
 * hit sounds, ends the run on hazard tags, sets the spin cap per platform type and fires scene
 * events such as dropping fruit. StartLevel enables jumping and resets those props; RestartLevel
 * and LevelComplete are coroutines that freeze the egg and show a menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EggControl : MonoBehaviour
{
    public GoogleAnalyticsV3 googleAnalytics;
	
    //game specifications
    public int maxFallDistance;
    /// <summary>
    /// Set by RestartLevel; while true, the fall check and every collision reaction are skipped, so
    /// one death runs one restart sequence.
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
    /// <summary>
    /// Copied into rigidbody.maxAngularVelocity on platform contact and doubled on speed platforms;
    /// ending a run zeroes it, and StartLevel restores 7.
    /// </summary>
    int maxAngularVelocity;

    //sound effects
    public AudioClip Hit01;
    public AudioClip Hit02;
    public AudioClip Hit03;

    //ground check
    public float distToGround;
    public float rotation;

    //game object
    GameObject completeMenu;
    GameObject restartMenu;
    GameObject restartButton;
    GameObject backButton;
    GameObject soundButton;
    GameObject crossSoundButton;
    GameObject backDropButton;
    GameObject crossBackDropButton;
    GameObject backDrop;
    GameObject startButton;
    GameObject powerIndicator;
    GameObject cup;
    GameObject barrel;
    GameObject[] fruit;
    GameObject train;
    GameObject disappearPlatform;

    //jumping
    bool jumpAllow;

    float soundEnabled;
    float newSoundEnabled;

    float backDropEnabled;
    float newBackDropEnabled;

    Rect bounds;

    float temps;
    float jumpHeight;
    bool charging;

    /// <summary>
    /// Indicator height: 0 at the press, rising to about 360 at 0.2666 s of hold.
    /// </summary>
    int powerPercentage;

    bool levelCompleteStarted;

    /// <summary>
    /// Defaults for new instances; an inspector value for the public maxFallDistance replaces -10
    /// when set.
    /// </summary>
    public EggControl()
    {
        maxFallDistance = -10;
        rotationSpeed = 200;
        maxAngularVelocity = 7;
    }

    /// <summary>
    /// Each tag must match an object that is active at load, or the field stays null and the
    /// SetActive calls below throw.
    /// </summary>
    void Start()
    {
        completeMenu = GameObject.FindGameObjectWithTag("CompleteMenu");
        restartMenu = GameObject.FindGameObjectWithTag("RestartMenu");
        restartButton = GameObject.FindGameObjectWithTag("RestartButton");
        backButton = GameObject.FindGameObjectWithTag("BackButton");
        startButton = GameObject.FindGameObjectWithTag("StartButton");
        powerIndicator = GameObject.FindGameObjectWithTag("PowerIndicator");
        cup = GameObject.FindGameObjectWithTag("Cup");
        barrel = GameObject.FindGameObjectWithTag("Barrel");
        fruit = GameObject.FindGameObjectsWithTag("Fruits");
        train = GameObject.FindGameObjectWithTag("Train");
        disappearPlatform = GameObject.FindGameObjectWithTag("DisappearPlatform");

        // Found while active, then hidden until StartLevel or the end of a run shows them.
        completeMenu.SetActive(false);
        restartMenu.SetActive(false);
        restartButton.SetActive(false);
        backButton.SetActive(false);
        powerIndicator.SetActive(false);

        // A tap anywhere on the screen counts.
        bounds = new Rect(0, 0, Screen.width, Screen.height);
    }
    
    /// <summary>
    /// Torque is pushed every step, so the egg keeps rolling while rotationSpeed is nonzero.
    /// </summary>
    void FixedUpdate()
    {
        //restart level
        if (transform.position.y <= maxFallDistance && !isRestarting)
            StartCoroutine(RestartLevel());

        rotation = rotationSpeed;
        rigidbody.AddRelativeTorque(Vector3.back * rotation);
    }

    /// <summary>
    /// A press starts charging, and each frame while it is held the indicator is resized. The
    /// release jumps only if the egg is on the ground; a release in the air just clears the charge.
    /// </summary>
    void Update()
    {
        //Detects Jumping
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

                // Clamped so the indicator stops at full height after 0.2666 s.
                if (tempsFinal > 0.2666f) tempsFinal = 0.2666f;

                // A 0.1 s hold gives 0.1 / 0.002666 * 3.6, about 135; a full 0.2666 s gives about
                // 360.
                powerPercentage = (int)(tempsFinal / 0.002666f * 3.6f);

                powerIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(130, powerPercentage);
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (IsGrounded())
                {
                    // Uses the unclamped hold time: 0.2 s gives 6, and any hold of about 0.267 s
                    // or more reaches the cap of 8, which is where the indicator also stops.
                    jumpHeight = (Time.time - temps) * 30;

                    if (jumpHeight > 8)
                        jumpHeight = 8;

                    // Only the vertical speed is replaced, with 2 added so even a tap lifts the
                    // egg; the rolling speed along x and z is kept.
                    rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpHeight + 2, rigidbody.velocity.z);
                }

                powerPercentage = 0;

                powerIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(130, powerPercentage);

                charging = false;
            }
        }

        // levelCompleteStarted makes the complete sequence start only once.
        if (GM.levelCompleteFlag && !levelCompleteStarted)
            StartCoroutine(LevelComplete ());
    }

    /// <summary>
    /// Death sequence: blocks input, plays the game over sound, freezes the egg, shows three crack
    /// textures half a second apart, then opens the restart menu.
    /// </summary>
    public IEnumerator RestartLevel()
    {
        // Set before any yield, so a hazard hit or the fall check during the waits cannot start a
        // second copy.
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

        restartMenu.SetActive(true);

        // Zeroed again because gravity stays on through the waits, so the body can pick up speed
        // meanwhile.
        rotationSpeed = 0;
        maxAngularVelocity = 0;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        // With gravity off and velocity zero, the egg stays where it stopped behind the menu until
        // StartLevel turns gravity back on.
        rigidbody.useGravity = false;

        if (barrel.activeSelf)
        barrel.SetActive(false);
    }

    public bool IsGrounded()
    {
        // Casts a ray straight down from the egg's center, distToGround plus a 0.2 margin long;
        // any collider within that reach counts as ground.
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.2f);
    }

    void OnCollisionEnter(Collision theCollision)
    {
        if (!isRestarting)
        {
            int hit;
            //SFX
            hit = Random.Range(0, 3);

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
            if (theCollision.gameObject.tag == "Spike" || theCollision.gameObject.tag == "Wrecking Ball" || theCollision.gameObject.tag == "Fruits" || theCollision.gameObject.tag == "Cactus" || theCollision.gameObject.tag == "Train")
                StartCoroutine(RestartLevel());

            //Platforms
            if (theCollision.gameObject.tag == "Platform")
                rigidbody.maxAngularVelocity = maxAngularVelocity;
            else if (theCollision.gameObject.tag == "Speed Platform")
                rigidbody.maxAngularVelocity = maxAngularVelocity * 2;

            //Cup
            if (theCollision.gameObject.tag == "Cup")
                cup.animation.Play("Cup");

            // Turning gravity on lets the first three Fruits objects fall; the array needs at
            // least three entries.
            if (theCollision.gameObject.tag == "TriggerPlatform") {
                fruit[0].rigidbody.useGravity = true;
                fruit[1].rigidbody.useGravity = true;
                fruit[2].rigidbody.useGravity = true;
                }
                
            if (theCollision.gameObject.tag == "TriggerPlatform2")
                train.rigidbody.useGravity = true;
                
            if (theCollision.gameObject.tag == "TriggerPlatform3")
                disappearPlatform.SetActive(false);
            
            if (theCollision.gameObject.tag == "Bounce"){
                // A fixed upward speed of 15, above the largest charged jump of 10.
                int jumpHeight = 15; 
                rigidbody.velocity = new Vector3(rigidbody.velocity.x, jumpHeight, rigidbody.velocity.z);
                }
            
            if (theCollision.gameObject.tag == "Barrel"){
                barrel.animation.Play("barrel");
                StartCoroutine(RestartLevel());
                }
        }
    }

  
    /// <summary>
    /// Starts or restarts a run. It restores speed 200, cap 7 and gravity, swaps the start button
    /// for the in-run controls and hides both menus. It also returns the barrel, fruit, train and
    /// disappearing platform to their starting state and allows jumps.
    /// </summary>
    public void StartLevel()
    {
        rotationSpeed = 200;
        maxAngularVelocity = 7;
        rigidbody.useGravity = true;

        restartButton.SetActive(true);
        backButton.SetActive(true);
        startButton.SetActive(false);
        powerIndicator.SetActive(true);

        restartMenu.SetActive(false);
        completeMenu.SetActive(false);
        
        barrel.SetActive(true);
        fruit[0].rigidbody.useGravity = false;
        fruit[1].rigidbody.useGravity = false;
        fruit[2].rigidbody.useGravity = false;
        train.rigidbody.useGravity = false;
        disappearPlatform.SetActive(true);

        charging = false;
        jumpAllow = true;
    }

    /// <summary>
    /// Freezes the egg the way RestartLevel does, but with no sound or cracks, then shows the
    /// complete menu, resets GM.currentScore and raises the saved unlocked level.
    /// </summary>
    public IEnumerator LevelComplete()
    {
        levelCompleteStarted = true;

        powerPercentage = 0;

        powerIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(130, powerPercentage);

        rotationSpeed = 0;
        maxAngularVelocity = 0;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        jumpAllow = false;

        //Pops camera down
        for (int i = 0; i <= 6; i += 1)
        {
            CameraControl.distance = Mathf.FloorToInt(CameraControl.distance + 0.005f);
            yield return new WaitForSeconds(0.02f);
        }

        rotationSpeed = 0;
        maxAngularVelocity = 0;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        rigidbody.useGravity = false;

        completeMenu.SetActive(true);
        
        GM.currentScore = 0;

        // Seeds Level with 1 on the first completion, so the key exists even when the scene index
        // matches none of the cases below.
        if (!PlayerPrefs.HasKey("Level"))
            PlayerPrefs.SetFloat("Level", 1f);

        int level = Application.loadedLevel;

        // Maps scene build index to unlocked level: 2 gives 2, 4 gives 3, 6 gives 4, never lowering a
        // level already unlocked. Other indices leave the value unchanged.
        if (level == 2)
            PlayerPrefs.SetFloat("Level", Mathf.Max(PlayerPrefs.GetFloat("Level"), 2f));
        else if (level == 4)
            PlayerPrefs.SetFloat("Level", Mathf.Max(PlayerPrefs.GetFloat("Level"), 3f));
        else if (level == 6)
            PlayerPrefs.SetFloat("Level", Mathf.Max(PlayerPrefs.GetFloat("Level"), 4f));
    }
}
