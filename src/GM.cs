/*
 * Manages one level's score and its HUD, plus scene navigation and shared setup. Start finds the
 * twenty point markers and the score text, hides the markers, applies the saved quality level,
 * resets the static score and completion flag, and creates a persistent music object if none
 * exists. Update watches the static score. When the score changes before the level is complete,
 * Update caps it at 20, rewrites the text, shows the matching marker through CheckScore, and sets
 * the completion flag at 20. The public load methods switch scenes.
 */
using System;
using UnityEngine.UI;

using UnityEngine;

public class GM : MonoBehaviour
{
	/// <summary>
	/// Static, so any script can change it and it outlives scene loads; Start sets it back to 0 on
	/// each level load.
	/// </summary>
	public static int currentScore;
	/// <summary>
	/// The score seen on the previous frame, used to react only when the score changes.
	/// </summary>
	private int oldCurrentScore;
	public float offsetY = 0.01f;
	public float scoreSizeX = 0.5f;
	public float scoreSizeY = 0.2f;
	public float restartSizeX = 0.2f;
	public float restartSizeY;
	public Transform musicPrefab;
	private GameObject score;
	private float quality;
	private GameObject point01;
	private GameObject point02;
	private GameObject point03;
	private GameObject point04;
	private GameObject point05;
	private GameObject point06;
	private GameObject point07;
	private GameObject point08;
	private GameObject point09;
	private GameObject point10;
	private GameObject point11;
	private GameObject point12;
	private GameObject point13;
	private GameObject point14;
	private GameObject point15;
	private GameObject point16;
	private GameObject point17;
	private GameObject point18;
	private GameObject point19;
	private GameObject point20;
	/// <summary>
	/// Once true, Update stops changing the text and markers until Start resets it.
	/// </summary>
	public static bool levelCompleteFlag;

	protected void Update ()
	{
		// Escape (the Android back button) always returns to the main menu.
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.LoadLevel("MainMenu");
		
		if (currentScore != oldCurrentScore && levelCompleteFlag == false)
		{
			// Clamps overshoot, so a jump from 19 to 22 becomes 20 and shows "20/20".
			if (currentScore > 20)
			{
				currentScore = 20;
			}
			
			score.GetComponent<Text>().text = currentScore + "/20"; //write score
			// Only the marker for the new score is turned on. If the score goes from 3 to 5,
			// marker 5 appears and marker 4 stays hidden.
			CheckScore();
			
			if (currentScore == 20)
			{
				levelCompleteFlag = true;
			}
		}		
		
		// Updated every frame, including after completion, so a change is handled only once.
		oldCurrentScore = currentScore;
	}
	
	protected void Start()
	{		
		// FindGameObjectWithTag finds only active objects, so all markers must be active in the
		// scene when Start runs, and they are hidden right after being found.
		point01 = GameObject.FindGameObjectWithTag("Point01");
		point02 = GameObject.FindGameObjectWithTag("Point02");
		point03 = GameObject.FindGameObjectWithTag("Point03");
		point04 = GameObject.FindGameObjectWithTag("Point04");
		point05 = GameObject.FindGameObjectWithTag("Point05");
		point06 = GameObject.FindGameObjectWithTag("Point06");
		point07 = GameObject.FindGameObjectWithTag("Point07");
		point08 = GameObject.FindGameObjectWithTag("Point08");
		point09 = GameObject.FindGameObjectWithTag("Point09");
		point10 = GameObject.FindGameObjectWithTag("Point10");
		point11 = GameObject.FindGameObjectWithTag("Point11");
		point12 = GameObject.FindGameObjectWithTag("Point12");
		point13 = GameObject.FindGameObjectWithTag("Point13");
		point14 = GameObject.FindGameObjectWithTag("Point14");
		point15 = GameObject.FindGameObjectWithTag("Point15");
		point16 = GameObject.FindGameObjectWithTag("Point16");
		point17 = GameObject.FindGameObjectWithTag("Point17");
		point18 = GameObject.FindGameObjectWithTag("Point18");
		point19 = GameObject.FindGameObjectWithTag("Point19");
		point20 = GameObject.FindGameObjectWithTag("Point20");
		
		point01.SetActive(false);		
		point02.SetActive(false);		
		point03.SetActive(false);		
		point04.SetActive(false);		
		point05.SetActive(false);		
		point06.SetActive(false);
		point07.SetActive(false);
		point08.SetActive(false);
		point09.SetActive(false);
		point10.SetActive(false);
		point11.SetActive(false);
		point12.SetActive(false);
		point13.SetActive(false);
		point14.SetActive(false);
		point15.SetActive(false);
		point16.SetActive(false);
		point17.SetActive(false);
		point18.SetActive(false);
		point19.SetActive(false);
		point20.SetActive(false);
		
		score = GameObject.FindGameObjectWithTag("Score");	
		
		//***set graphics quality***//
		quality = PlayerPrefs.GetFloat("Quality");
		// GetFloat returns 0 when no value is saved, which picks quality level 0. Passing true
		// also applies the expensive changes, such as anti-aliasing.
		QualitySettings.SetQualityLevel((int) quality, true);
		
		currentScore = 0; 
		
		levelCompleteFlag = false;
		
		// Creates music only when none exists. DontDestroyOnLoad keeps the copy across scene
		// loads, so later levels find it by tag and do not make a second one, provided the prefab
		// carries the Music tag.
		if(GameObject.FindGameObjectWithTag("Music") == null)
 		{
		    // Instantiate the copy
		    Transform copy = Transform.Instantiate(musicPrefab, transform.position, Quaternion.identity) as Transform;
		 
		    // Set the name of the copy to the name of the prefab
		    copy.name = musicPrefab.name;
		 
		    // Make sure it doesn't destroy on Load
		    DontDestroyOnLoad(copy.gameObject);
		}
	}
	
	public void RestartLevel()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}
		
	public void MainMenu()
	{
		Application.LoadLevel("MainMenu");
	}
	
	public void NextLevel()
	{
		// Loads the scene with the next build index, so levels must be in play order in the build
		// settings.
		Application.LoadLevel(Application.loadedLevel + 1);
	}
	
	public void CheckScore()
	{		
		switch(currentScore)
		{
			case 1: point01.SetActive(true);
					break; 
			case 2: point02.SetActive(true);
					break;
			case 3: point03.SetActive(true);
					break;
			case 4: point04.SetActive(true);
					break;
			case 5: point05.SetActive(true);
					break;
			case 6: point06.SetActive(true);
					break;
			case 7: point07.SetActive(true);
					break;
			case 8: point08.SetActive(true);
					break;
			case 9: point09.SetActive(true);
					break;
			case 10: point10.SetActive(true);
					break; 
			case 11: point11.SetActive(true);
					break;
			case 12: point12.SetActive(true);
					break;
			case 13: point13.SetActive(true);
					break;
			case 14: point14.SetActive(true);
					break;
			case 15: point15.SetActive(true);
					break;
			case 16: point16.SetActive(true);
					break;
			case 17: point17.SetActive(true);
					break;
			case 18: point18.SetActive(true);
					break;						
			case 19: point19.SetActive(true);
					break;
			case 20: point20.SetActive(true);
					break;
			
			// Any score outside 1 to 20, such as 0, hides every marker.
			default:
					point01.SetActive(false);
					point02.SetActive(false);
					point03.SetActive(false);
					point04.SetActive(false);
					point05.SetActive(false);
					point06.SetActive(false);
					point07.SetActive(false);
					point08.SetActive(false);
					point09.SetActive(false);
					point10.SetActive(false);
					point11.SetActive(false);
					point12.SetActive(false);
					point13.SetActive(false);
					point14.SetActive(false);
					point15.SetActive(false);
					point16.SetActive(false);
					point17.SetActive(false);
					point18.SetActive(false);
					point19.SetActive(false);
					point20.SetActive(false);
					break;									
		}		
	}
}
