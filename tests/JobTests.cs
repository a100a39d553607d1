// One test a job of shared/jobs.md, then the rules they rest on, through example/'s scenes and
// commands. The engine stand-in's state is static, as Unity's is, so the tests run one at a time.
using System.Linq;
using com.microeyes.admob;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Runs the commands in order through Program.Run, so each one sees the scene, time and input
    /// left by the ones before it. Every test is a script of these steps.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    /// <summary>The scene's first object with that tag, active or not.</summary>
    static GameObject Obj(string tag) => Host.Objects.First(o => o.tag == tag);

    /// <summary>
    /// Reads the component from the first object with that tag. LINQ's First throws if no object
    /// has the tag, so a misspelt tag fails the test rather than returning null.
    /// </summary>
    static T Of<T>(string tag) where T : Component => Obj(tag).GetComponent<T>();

    /// <summary>
    /// Looked up again on every read, so after a "load" it is the new scene's Player and not the
    /// one from an earlier scene.
    /// </summary>
    static Rigidbody Egg => Of<Rigidbody>("Player");

    /// <summary>
    /// Counts by tag. The tests use this to catch duplicates, such as a second music object, and to
    /// see coins being consumed.
    /// </summary>
    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    [Fact]
    public void MenuEggRollsTowardAScreenAndStopsPastIt()
    {
        // At x 5 the egg is still rolling toward the play screen, with its spin cap at 7, and the
        // play particles have moved past x 2.8.
        Do("load MainMenu", "click MoveToLevel", "move 5 0");
        Assert.Equal(7, Egg.maxAngularVelocity);
        Assert.True(Obj("ParticlesPlay").transform.position.x > 2.8f);
        // Once the egg is past the screen at x 11, the spin cap drops to 0 and the camera settles
        // at one fixed position.
        Do("move 11 0");
        Assert.Equal(0, Egg.maxAngularVelocity);
        Assert.Equal(new Vector3(15.6f, 1.3f, -7.5f), Obj("MainCamera").transform.position);

        // The credits side mirrors the play side with negative x, and its particles end up left of
        // 2.8.
        Do("click MoveToCredits", "move -5 0");
        Assert.True(Obj("ParticlesChallenge").transform.position.x < 2.8f);
        Do("move -11 0");
        Assert.Equal(0, Egg.maxAngularVelocity);
    }

    [Fact]
    public void MenuShowsTheBannerWhenItsLoadedAnswerComes()
    {
        // Ads is static and outlives a test, so it is cleared here. That way banner_1 is created
        // fresh by this load and starts in the "loading" state.
        AdmobManager.Ads.Clear();
        Do("load MainMenu");
        Assert.Equal("loading", AdmobManager.Ads["banner_1"].State);
        // The loaded answer comes within one short wait. The text then holds the id, the ad unit,
        // the position and the "shown" state.
        Do("wait 0.02");
        Assert.Equal("banner_1 (YOUR_AD_UNIT_ID) at HORIZONTAL_CENTER_TOP TITLE_BAR: shown", AdmobManager.Ads["banner_1"].ToString());
    }

    [Fact]
    public void CreditsStartTheMusicOnceAndGoBack()
    {
        // Loading Credits twice must still leave a single music object.
        Do("load Credits", "load Credits");
        Assert.Equal(1, Count("Music"));
        Do("key Escape");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Leaving through the MainMenu button also keeps the music at one object.
        Do("load Credits", "click MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Count("Music"));
    }

    [Fact]
    public void LoadingSceneForwardsToItsLevel()
    {
        // The Loading scene goes straight on to build index 4, whose name is Level2.
        Do("load Loading");
        Assert.Equal(4, Application.loadedLevel);
        Assert.Equal("Level2", Application.loadedLevelName);
    }

    [Fact]
    public void StartButtonShowsTheRunControlsAndPutsTheTrapsBack()
    {
        Do("load Level1");
        // Before the run starts, the power bar and both end menus are hidden.
        Assert.False(Obj("PowerIndicator").activeSelf || Obj("RestartMenu").activeSelf || Obj("CompleteMenu").activeSelf);
        // The traps are fired first so that StartLevel has to put them back: fruits and trains
        // lose gravity, and the vanishing platform and barrel are active again.
        Do("hit TriggerPlatform", "hit TriggerPlatform2", "hit TriggerPlatform3", "click StartLevel");
        Assert.True(Obj("RestartButton").activeSelf && Obj("BackButton").activeSelf && Obj("PowerIndicator").activeSelf);
        Assert.False(Obj("StartButton").activeSelf);
        Assert.DoesNotContain(Host.Objects.Where(o => o.tag == "Fruits" || o.tag == "Train"), o => o.rigidbody.useGravity);
        Assert.True(Obj("DisappearPlatform").activeSelf && Obj("Barrel").activeSelf);

        // After a second on a plain platform the spin is 7, and a speed platform doubles it to 14.
        // Both are checked to three decimals.
        Do("hit Platform", "wait 1");
        Assert.Equal(7, Egg.angularVelocity.magnitude, 3);
        Do("hit Speed Platform", "wait 1");
        Assert.Equal(14, Egg.angularVelocity.magnitude, 3);
    }

    [Fact]
    public void HeldTapChargesTheBarAndJumpsFromTheGroundOnly()
    {
        // A 0.1 s tap from the ground gives the lowest jump, 5 up, and the bar falls back to 0
        // once the button is released.
        Do("load Level1", "click StartLevel", "tap 0.1");
        Assert.Equal(5, Egg.velocity.y, 2);
        Assert.Equal(0, Of<RectTransform>("PowerIndicator").sizeDelta.y);
        // At height 3 the 0.2 s tap does nothing, so the vertical speed stays at 5 from the last
        // jump.
        Do("move 0 3", "tap 0.2");
        Assert.Equal(5, Egg.velocity.y, 2);
        // Back on the ground, a full second of holding gives 10, twice the short tap.
        Do("move 0 0", "tap 1");
        Assert.Equal(10, Egg.velocity.y, 2);

        // The button is held directly for 20 frames of 0.02 s, 0.4 s in all. The bar's height
        // should reach 359 to 360, and the range allows for rounding in the summed frame times.
        Input.buttonDown = true;
        for (int i = 0; i < 20; i++) Host.Frame(0.02f);
        Assert.InRange(Of<RectTransform>("PowerIndicator").sizeDelta.y, 359, 360);

        // Challenge mode uses the same jump rule.
        Do("load Challenge", "click StartLevel", "tap 0.1");
        Assert.Equal(5, Egg.velocity.y, 2);
    }

    [Fact]
    public void FallCracksTheEggAndShowsTheRestartMenu()
    {
        // Dropping to y -11 and waiting 2 s counts as a fall that breaks the egg.
        Do("load Level1", "click StartLevel", "move 0 -11", "wait 2");
        GameObject egg = Obj("Player");
        // The egg ends on the Crack3 texture with the GameOver clip. It then stays still, with
        // gravity off and no spin, and the static camera distance is -10.
        Assert.Equal("Crack3", egg.GetComponent<Renderer>().material.mainTexture.name);
        Assert.Equal("GameOver", egg.GetComponent<AudioSource>().clip.name);
        Assert.True(Obj("RestartMenu").activeSelf);
        Assert.False(Egg.useGravity);
        Assert.Equal(Vector3.zero, Egg.angularVelocity);
        Assert.Equal(-10, CameraControl.distance);
    }

    [Fact]
    public void OnlyTheModesHazardsCrackTheEggAndLaterContactsAreIgnored()
    {
        // Each of the six hazards ends a Level1 run on its own. The hazard name is the assertion
        // message, so a failure shows which one failed.
        foreach (string hazard in new[] { "Spike", "Wrecking Ball", "Fruits", "Cactus", "Train", "Barrel" })
        {
            Do("load Level1", "hit " + hazard, "wait 2");
            Assert.True(Obj("RestartMenu").activeSelf, hazard);
        }
        // The cup is not a hazard, so no restart menu appears.
        Do("load Level1", "hit Cup", "wait 2");
        Assert.False(Obj("RestartMenu").activeSelf);

        // After the spike, a bounce neither lifts the egg nor replaces the GameOver sound, so
        // contacts after the crack are ignored.
        Do("load Level1", "hit Spike", "hit Bounce");
        Assert.Equal(0, Egg.velocity.y);
        Assert.Equal("GameOver", Of<AudioSource>("Player").clip.name);

        // In Challenge mode, a coin taken before the crash stays in the score text.
        Do("load Challenge", "hit Coin", "hit Wrecking Ball", "wait 2");
        Assert.True(Obj("RestartMenu").activeSelf);
        Assert.Equal("1", Of<Text>("ScoreText").text);
    }

    [Fact]
    public void LevelTrapsReactToTheEgg()
    {
        // The cup plays its animation named "Cup". The egg sounds one of three hit clips at a
        // pitch between 0.9 and 1.1.
        Do("load Level1", "hit Cup");
        Assert.Equal("Cup", Of<Animation>("Cup").played);
        AudioSource sound = Of<AudioSource>("Player");
        Assert.Contains(sound.clip.name, new[] { "Hit01", "Hit02", "Hit03" });
        Assert.InRange(sound.pitch, 0.9f, 1.1f);
        // The three trigger platforms turn gravity on for every fruit and train and hide the
        // vanishing platform.
        Do("hit TriggerPlatform", "hit TriggerPlatform2", "hit TriggerPlatform3");
        Assert.All(Host.Objects.Where(o => o.tag == "Fruits" || o.tag == "Train"), o => Assert.True(o.rigidbody.useGravity));
        Assert.False(Obj("DisappearPlatform").activeSelf);
        // A bounce sets the upward speed to exactly 15.
        Do("hit Bounce");
        Assert.Equal(15, Egg.velocity.y);
        Do("hit Barrel", "wait 2");
        Assert.Equal("barrel", Of<Animation>("Barrel").played);
        Assert.True(Obj("RestartMenu").activeSelf);
    }

    [Fact]
    public void CoinCountsForBothModesOnlyWhenThePlayerTouchesIt()
    {
        Do("load Level1");
        // GMChallenge.currentScore is static and not reset by loading Level1, so only its change
        // is checked.
        int challengeScore = GMChallenge.currentScore;
        // A contact between a fruit and a coin, with no player involved, removes no coin and adds
        // no score.
        Host.Contact(Obj("Fruits"), Obj("Coin"));
        Do("wait 0.02");
        Assert.Equal(20, Count("Coin"));
        Assert.Equal(0, GM.currentScore);

        // A player hit removes one coin and adds 1 to both the level score and the challenge
        // score.
        Do("hit Coin");
        Assert.Equal(19, Count("Coin"));
        Assert.Equal(1, GM.currentScore);
        Assert.Equal(challengeScore + 1, GMChallenge.currentScore);
        // Single checks that exactly one coin effect is spawned. After 3 s it is removed from the
        // scene.
        GameObject effect = Host.Objects.Single(o => o.name == "CoinEffect(Clone)");
        Do("wait 3");
        Assert.DoesNotContain(effect, Host.Objects);
    }

    [Fact]
    public void TwentyCoinsCompleteTheLevelAndUnlockTheNextOnce()
    {
        Do("load Level1", "click StartLevel");
        // After 19 coins the text reads 19/20 and marker 19 is lit, but marker 20 and the complete
        // menu are not.
        for (int i = 0; i < 19; i++) Do("hit Coin");
        Assert.Equal("19/20", Of<Text>("Score").text);
        Assert.True(Obj("Point19").activeSelf);
        Assert.False(Obj("Point20").activeSelf || Obj("CompleteMenu").activeSelf);
        // The 20th coin shows the complete menu within 0.5 s. It also resets GM's score, saves
        // Level as 2 and stops the spin.
        Do("hit Coin", "wait 0.5");
        Assert.Equal("20/20", Of<Text>("Score").text);
        Assert.True(Obj("CompleteMenu").activeSelf);
        Assert.Equal(0, GM.currentScore);
        Assert.Equal(2, PlayerPrefs.GetFloat("Level"));
        Assert.Equal(Vector3.zero, Egg.angularVelocity);

        // Unlike after a crack, a bounce still works after completion.
        Do("hit Bounce", "wait 0.5");
        Assert.Equal(15, Egg.velocity.y);
    }

    [Fact]
    public void ScoreIsHeldAtTwentyAndLevelTwoUnlocksLevelThree()
    {
        Do("load Level2");
        // A score set above 20 is clamped back to 20 on the next frame.
        GM.currentScore = 25;
        Do("wait 0.02");
        Assert.Equal("20/20", Of<Text>("Score").text);
        Assert.Equal(20, GM.currentScore);
        // Completing Level2 saves Level 3.
        Do("wait 0.5");
        Assert.Equal(3, PlayerPrefs.GetFloat("Level"));

        // Completing Level1 afterwards leaves the saved Level at 3.
        Do("load Level1");
        GM.currentScore = 20;
        Do("wait 0.5");
        Assert.Equal(3, PlayerPrefs.GetFloat("Level"));
    }

    [Fact]
    public void LevelAndChallengeButtonsLoadTheirScenes()
    {
        // Restart reloads Level1 with all 20 coins back.
        Do("load Level1", "hit Coin", "click RestartLevel");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(20, Count("Coin"));
        // The next-level button on Level2 leads to Credits.
        Do("load Level2", "click NextLevel");
        Assert.Equal("Credits", Application.loadedLevelName);
        Do("load Level1", "click MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Do("load Level1", "key Escape");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Do("load Challenge", "click MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Do("load Challenge", "key Escape");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // The Challenge flag loads Level1 and keeps one music object.
        Do("load Challenge", "hit Flag");
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(1, Count("Music"));
    }

    [Fact]
    public void ChallengeSpawnsPlatformsAheadAndKeepsTheHighScore()
    {
        // PlayerPrefs outlive a test, so the high score is zeroed first.
        PlayerPrefs.SetInt("HighScore", 0);
        Do("load Challenge");
        // The Challenge starts with coins at x 7 and x 16, nine apart.
        Assert.Equal(new[] { 7f, 16f }, GameObject.FindGameObjectsWithTag("Coin").Select(c => c.transform.position.x));
        // Moving to x 9 spawns a platform at x 25, with its coin 1.5 above it.
        Do("move 9 0");
        GameObject platform = Host.Objects.Single(o => o.transform.position.x == 25 && o.tag.EndsWith("Platform"));
        Assert.Equal(platform.transform.position.y + 1.5f, Host.Objects.Last(o => o.tag == "Coin").transform.position.y, 3);
        // At x 18.5 exactly one platform has been added at x 34.
        Do("move 18.5 0");
        Assert.Single(Host.Objects, o => o.transform.position.x == 34 && o.tag.EndsWith("Platform"));

        Do("hit Coin", "wait 0.02");
        Assert.Equal("Score: 1", Of<Text>("Score").text);
        Assert.Equal("High Score: 1", Of<Text>("HighScore").text);
        // Restart zeroes the score but keeps the high score of 1.
        Do("click RestartLevel", "wait 0.02");
        Assert.Equal("Score: 0", Of<Text>("Score").text);
        Assert.Equal("High Score: 1", Of<Text>("HighScore").text);
    }

    [Fact]
    public void ChallengeDropsTheOldestPlatformPastFourOfAKind()
    {
        Do("load Challenge");
        // The starting platforms are sorted by x, which gives the left-to-right order to check
        // removals against.
        GameObject[] start = GameObject.FindGameObjectsWithTag("Platform").OrderBy(p => p.transform.position.x).ToArray();
        // Reversing the object list makes later searches run against x order.
        Host.Objects.Reverse();
        for (int mark = 1; mark <= 10; mark++)
        {
            // Ten steps of 9 units each, with a short wait after each one.
            Do($"move {9 * mark} 0", "wait 0.1");
            // In whatever order the tag search gives them, the leftmost goes first.
            bool[] kept = start.Select(p => Host.Objects.Contains(p)).ToArray();
            // Sorted flags put false before true. Equality therefore means the removed platforms
            // always form a leftmost prefix.
            Assert.Equal(kept.OrderBy(k => k), kept);
        }
        // No more than four platforms of each kind remain. The 12 coins show that spawning went on
        // throughout.
        Assert.InRange(Count("Platform"), 1, 4);
        Assert.InRange(Count("Speed Platform"), 0, 4);
        Assert.Equal(12, Count("Coin"));
        Assert.DoesNotContain(start[0], Host.Objects);
    }

    [Fact]
    public void CameraFollowsTheEggAndLooksAtIt()
    {
        // With the egg at x 3, the camera sits at offset (0, 1.5, -10) from it.
        Do("load Level1", "move 3 0");
        Transform camera = Obj("MainCamera").transform;
        Assert.Equal(new Vector3(3, 1.5f, -10), camera.position);
        // The camera faces the egg, down the vector (0, -1.5, 10).
        Assert.Equal(new Vector3(0, -1.5f, 10).normalized, camera.rotation * Vector3.forward);
    }

    [Fact]
    public void WreckingBallSpinBuildsUpAboutItsRightAxis()
    {
        Do("load Level1");
        Rigidbody ball = Of<Rigidbody>("Wrecking Ball");
        // Right after load the ball spins at 1.4 about x, and 0.1 s later at 7, still about x
        // only.
        Assert.Equal(new Vector3(1.4f, 0, 0), ball.angularVelocity);
        Do("wait 0.1");
        Assert.Equal(new Vector3(7, 0, 0), ball.angularVelocity);
    }
}
