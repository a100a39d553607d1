/*
 * Runs the endless challenge scene. Start applies the saved quality level, finds the score texts
 * and the player, resets the shared score, makes sure one persistent music object exists and lays
 * out two platforms with coins. Each physics step, FixedUpdate saves and shows the high score. It
 * then either destroys the farthest-behind platform when more than four of a kind exist, or spawns
 * a new platform and coin ahead of the player. Coins raise currentScore through CoinPickup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GMChallenge : MonoBehaviour
{

    /// <summary>
    /// Shared with CoinPickup and EggControlChallenge; Start sets it to 0, so a scene reload
    /// restarts the count.
    /// </summary>
    public static int currentScore;

    public float offsetY = 0.01f;

    public float scoreSizeX = 0.5f;
    public float scoreSizeY = 0.2f;
    public float restartSizeX = 0.2f;
    public float restartSizeY;

    public Transform musicPrefab;
    public Transform platformPrefab;
    public Transform speedPlatformPrefab;
    public Transform coinPrefab;

    GameObject score;
    GameObject highScore;

    GameObject player;

    GameObject[] platforms;
    GameObject[] speedPlatforms;
    GameObject[] coins;

    float quality;
    int highScoreInt;

    int platformNumber;
    int speedPlatformNumber;

    /// <summary>
    /// Number of 9-unit marks already spawned for; Start leaves it at 1.
    /// </summary>
    int n;


    // Key presses are read once a frame, in Update, as a frame may have no physics step.
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.LoadLevel("MainMenu");
    }

    public void FixedUpdate()
    {
        // The stored high score is read before the update below, so a new record shows in the text
        // one step later.
        highScoreInt = PlayerPrefs.GetInt("HighScore");

        if (currentScore >= highScoreInt)
        {
            PlayerPrefs.SetInt("HighScore", currentScore);
        }

        score.GetComponent<Text>().text = "Score: " + currentScore;
        highScore.GetComponent<Text>().text = "High Score: " + highScoreInt;

        platforms = GameObject.FindGameObjectsWithTag("Platform");
        speedPlatforms = GameObject.FindGameObjectsWithTag("Speed Platform");

        platformNumber = platforms.Length;
        speedPlatformNumber = speedPlatforms.Length;

        // Only one object is destroyed per step, and spawning waits until at most four of each
        // platform type remain. The tag search keeps no order; sorted by x, the first is the oldest,
        // farthest behind.
        if (platformNumber > 4)
        {
            Array.Sort(platforms, (a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
            Destroy(platforms[0]);
        }
        else if (speedPlatformNumber > 4)
        {
            Array.Sort(speedPlatforms, (a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
            Destroy(speedPlatforms[0]);
        }
        else
        {
            // Spawns once x passes each 9-unit mark. n is incremented straight away, so each mark
            // spawns once, and a mark passed in a step that spawned nothing spawns in the next.
            if (player.transform.position.x >= 9 * n)
            {
                float randomNumberHeight = UnityEngine.Random.Range(-1.6f, 1.6f);

                // The float range truncates to 0, 1 or 2, and 2 needs a draw of at least 2, about
                // 5% of draws. A normal platform therefore comes about 52% of the time and a speed
                // platform about 48%.
                int randomNumberPlatformType = (int)UnityEngine.Random.Range(0, 2.1f);

                switch(randomNumberPlatformType)
                {
                case 0:
                    // With n = 1, this places the platform at x = 25 once the player reaches x =
                    // 9, keeping the 9-unit spacing after the starting platform at 16.
                    Instantiate(platformPrefab, new Vector3((9 * n + 16), randomNumberHeight, 0), Quaternion.Euler(270, 0, 0));
                    break;
                case 1:
                    Instantiate(speedPlatformPrefab, new Vector3((9 * n + 16), randomNumberHeight, 0), Quaternion.Euler(270, 0, 0));
                    break;
                case 2:
                    Instantiate(platformPrefab, new Vector3((9 * n + 16), randomNumberHeight, 0), Quaternion.Euler(270, 0, 0));
                    break;
                default:
                    Instantiate(platformPrefab, new Vector3((9 * n + 16), randomNumberHeight, 0), Quaternion.Euler(270, 0, 0));
                    break;
                }

                Instantiate(coinPrefab, new Vector3((9 * n + 16), randomNumberHeight + 1.5f, 0), Quaternion.identity);

                n = n + 1;

            }
        }

    }

    public void Start()
    {
        // The saved float is truncated to a quality level index; an unset key gives 0.
        quality = PlayerPrefs.GetFloat("Quality");
        QualitySettings.SetQualityLevel((int) quality, true);

        score = GameObject.FindGameObjectWithTag("Score");
        highScore = GameObject.FindGameObjectWithTag("HighScore");

        player = GameObject.FindGameObjectWithTag("Player");

        currentScore = 0;

        // DontDestroyOnLoad keeps the new instance across scene loads; the tag check skips
        // creating one when an object tagged Music already exists.
        if (!GameObject.FindGameObjectWithTag("Music"))
        {
            Transform musicIns1 = (Transform) Instantiate(musicPrefab, this.transform.position, Quaternion.identity);
            musicIns1.name = musicPrefab.name;
            DontDestroyOnLoad(musicIns1);
        }

        float randomNumberHeight = UnityEngine.Random.Range(-1.8f, 1.8f);
        Instantiate(platformPrefab, new Vector3(7, randomNumberHeight, 0), Quaternion.Euler(270, 0, 0));
        Instantiate(coinPrefab, new Vector3(7, randomNumberHeight + 1.5f, 0), Quaternion.identity);

        randomNumberHeight = UnityEngine.Random.Range(-1.8f, 1.8f);
        Instantiate(platformPrefab, new Vector3(16, randomNumberHeight, 0), Quaternion.Euler(270, 0, 0));
        Instantiate(coinPrefab, new Vector3(16, randomNumberHeight + 1.5f, 0), Quaternion.identity);

        // n goes from 0 to 1, so the first spawn waits until the player reaches x = 9.
        n = n + 1;
    }

    /// <summary>
    /// Reloads the current scene by name, which runs Start again.
    /// </summary>
    public void RestartLevel()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void MainMenu()
    {
        Application.LoadLevel("MainMenu");
    }
}
