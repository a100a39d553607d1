/*
 * Credits scene controller: applies the saved quality level, creates a persistent music object if
 * none tagged Music exists, and returns to MainMenu on Escape or through MainMenu.
 */
using UnityEngine;


public class GMCredits : MonoBehaviour {

	public Transform musicPrefab;
	
	float quality;
	
	public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.LoadLevel("MainMenu");
    }
	
	public void Start()
	{
		quality = PlayerPrefs.GetFloat("Quality");
		QualitySettings.SetQualityLevel((int) quality, true);
		
		if (!GameObject.FindGameObjectWithTag ("Music"))
		{
			Transform musicIns1 = (Transform)Instantiate(musicPrefab, transform.position, Quaternion.identity);
			musicIns1.name = musicPrefab.name;
			DontDestroyOnLoad(musicIns1);
		}
	}
	
	public void MainMenu()
	{
		Application.LoadLevel("MainMenu");
	}
}
