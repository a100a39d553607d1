// The start: does Unity's part for the game's scripts and no more. It builds the scenes of the
// build list (the objects, tags and components the scripts expect, blank placeholders for art),
// runs the frames and turns the commands typed on standard input into taps, keys, button clicks
// and contacts. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using com.microeyes.admob;

/// <summary>
/// Commands run one at a time on the main thread, and Host's frames run inside those commands, so
/// game code and command handling never overlap.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds of game time per frame. Each Host.Frame call adds this to Time.time and sets it as
    /// deltaTime, so one second of wait or tap is 50 frames.
    /// </summary>
    const float Step = 0.02f;

    /// <summary>
    /// Runs before Main, so Host has the build list and builder before the first load. The order of
    /// names gives the indexes that LoadLevel(int) and Application.loadedLevel use.
    /// </summary>
    static Program()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // MainMenu, Challenge, Loading and Credits have their own case in Build. Level1 and Level2
        // fall through to its default case.
        Host.Levels = new[] { "MainMenu", "Challenge", "Level1", "Loading", "Level2", "Credits" };
        Host.Build = Build;
    }

    public static void Main()
    {
        // Main calls this outside a frame, so Host loads index 0 (MainMenu) at once rather than
        // waiting for a frame's end. Reading then stops at the end of standard input.
        Application.LoadLevel(0);
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Runs one command; each but show ends with one frame.</summary>
    public static void Run(string line)
    {
        // Blank lines and lines starting with # do nothing and run no frame.
        line = line.Trim();
        if (line == "" || line.StartsWith("#")) return;
        // The line splits only at its first space, so the rest keeps inner spaces, as move's two
        // numbers need.
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                // Run calls this outside a frame, so the scene is rebuilt at once. The frame at
                // the end of Run then calls Start on the new behaviours.
                case "load": Application.LoadLevel(rest); break;
                case "click": Click(rest); break;
                case "wait":
                    // The loop starts at 1 because the shared frame after the switch is the last
                    // one. For wait 1, Frames gives 50, so 49 frames run here and one after.
                    for (int i = 1, n = Frames(rest); i < n; i++) Host.Frame(Step);
                    break;
                case "tap":
                    // The tap lands at the screen's centre, (400, 240) with the 800 by 480 screen.
                    Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                    // Host.Frame clears the button flags at the end of every frame, so the press
                    // is seen only in the first held frame. The release is seen only in the
                    // closing frame. For tap 0.1, the button is held 5 frames and released on the
                    // sixth.
                    Input.buttonDown = true;
                    for (int i = 0, n = Frames(rest); i < n; i++) Host.Frame(Step);
                    Input.buttonUp = true;
                    break;
                // The key is seen in the next frame only. A name outside KeyCode makes Enum.Parse
                // throw, which the catch below reports.
                case "key": Input.keyDown = Enum.Parse<KeyCode>(rest); break;
                case "move":
                    // Move needs two numbers. With fewer, xy[1] throws, and the command fails with
                    // a message. The player's z is kept.
                    float[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
                    Transform player = Find("Player").transform;
                    player.position = new Vector3(xy[0], xy[1], player.position.z);
                    break;
                // Contact sends trigger or collision messages at once. The frame that follows then
                // lets Update react.
                case "hit": Host.Contact(Find("Player"), Find(rest)); break;
                // Show returns before the shared frame, so it does not advance time.
                case "show": Show(); return;
                default: throw new ArgumentException("unknown command: " + words[0]);
            }
            Host.Frame(Step);
        }
        catch (Exception e)
        {
            // Click's reflective Invoke wraps a game exception in TargetInvocationException.
            // Unwrapping prints the game's own message. The loop goes on to the next command.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// Seconds become whole frames, rounded, and at least one. 0.1 gives 5. 0.01 gives 0.5, which
    /// Math.Round takes to the even 0, so the Max makes it 1.
    /// </summary>
    static int Frames(string seconds) => Math.Max(1, (int)Math.Round(float.Parse(seconds) / Step));

    /// <summary>
    /// Only active objects are searched, and the first created wins. No match fails the command
    /// with a message instead of a null dereference later.
    /// </summary>
    static GameObject Find(string tag) =>
        GameObject.FindGameObjectWithTag(tag) ?? throw new ArgumentException("no active object tagged " + tag);

    /// <summary>A UI button: the public void method of that name on the loaded scene's behaviour that has it.</summary>
    static void Click(string method)
    {
        // Objects are searched in creation order, and the first behaviour whose type has a public
        // parameterless method of that name returning void receives the call. Inactive objects and
        // prefabs are skipped.
        var target = Host.Objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>())
            .FirstOrDefault(b => b.GetType().GetMethod(method, Type.EmptyTypes) is MethodInfo m && m.ReturnType == typeof(void))
            ?? throw new ArgumentException("no button method " + method + " in this scene");
        // The method is looked up again on the found type because the MethodInfo from the query is
        // not kept.
        target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
    }

    static void Show()
    {
        // Show prints the state between frames; nothing here changes it.
        Console.WriteLine($"scene {Application.loadedLevelName} ({Application.loadedLevel})");
        foreach (var o in Host.Objects)
        {
            var shown = new List<string> { $"{o.name} [{o.tag}] {(o.activeSelf ? "active" : "inactive")} at {o.transform.position} rotation {o.transform.rotation}" };
            if (o.GetComponent<Text>() is Text text) shown.Add($"text \"{text.text}\"");
            // Renderer always creates its Material here, so only the texture can be missing.
            if (o.GetComponent<Renderer>()?.material.mainTexture is Texture texture) shown.Add("texture " + texture.name);
            if (o.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying) shown.Add("playing " + audio.clip?.name);
            if (o.GetComponent<Animation>()?.played is string animation) shown.Add("played " + animation);
            if (o.GetComponent<RectTransform>() is RectTransform bar) shown.Add("size " + bar.sizeDelta);
            if (o.rigidbody is Rigidbody body)
                shown.Add($"velocity {body.velocity}, gravity {(body.useGravity ? "on" : "off")}, angular velocity {body.angularVelocity} cap {body.maxAngularVelocity}");
            Console.WriteLine("  " + string.Join(", ", shown));
        }
        // Keys never set print 0, because PlayerPrefs here reads unset keys as 0.
        Console.WriteLine($"prefs Quality {PlayerPrefs.GetFloat("Quality")}, Level {PlayerPrefs.GetFloat("Level")}, HighScore {PlayerPrefs.GetInt("HighScore")}");
        foreach (BannerAd banner in AdmobManager.Ads.Values) Console.WriteLine("banner " + banner);
    }

    static GameObject Make(string name, string tag, float x = 0, float y = 0, float z = 0)
    {
        // The GameObject constructor adds the object to Host.Objects, so each object made here
        // joins the loaded scene.
        var o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    /// <summary>An object with a box collider of that width and height.</summary>
    static GameObject Solid(string name, string tag, float x, float y, float width = 1, float height = 1, bool trigger = false)
    {
        var o = Make(name, tag, x, y);
        var box = o.AddComponent<Collider>();
        // The collider is an axis-aligned box around the position, 1 deep in z.
        box.size = new Vector3(width, height, 1);
        box.isTrigger = trigger;
        return o;
    }

    /// <summary>Kept out of the scene, to be instantiated.</summary>
    static Transform Prefab(GameObject o)
    {
        // Once out of Host.Objects, the object is not found by tag, gets no frames and is not
        // removed by a load. Instantiate can still copy it into the scene.
        Host.Objects.Remove(o);
        return o.transform;
    }

    static Transform Music()
    {
        var music = Make("Music", "Music");
        music.AddComponent<AudioSource>().clip = new AudioClip("Music");
        return Prefab(music);
    }

    static Transform Coin()
    {
        // The coin is a 0.5 by 0.5 trigger, so hit Coin sends OnTriggerEnter rather than
        // OnCollisionEnter.
        var coin = Solid("Coin", "Coin", 0, 0, 0.5f, 0.5f, true).AddComponent<CoinPickup>();
        coin.coinEffect = Prefab(Make("CoinEffect", "Untagged"));
        return Prefab(coin.gameObject);
    }

    /// <summary>The egg with its art and sounds, and what both modes build around it: the follow
    /// camera, the platform under it and the run's buttons, menu and power bar.</summary>
    static GameObject Egg<T>() where T : MonoBehaviour, new()
    {
        // The egg's 1 by 1 box spans y from -0.5 to 0.5. The platform below spans -0.7 to -0.5, so
        // they touch, matching distToGround 0.5.
        var egg = Solid("Egg", "Player", 0, 0);
        egg.AddComponent<Rigidbody>();
        egg.AddComponent<AudioSource>();
        egg.AddComponent<Renderer>();
        // T is constrained only to MonoBehaviour, so these fields are bound by name at run time. A
        // controller type lacking one throws a binder exception when the scene builds.
        dynamic control = egg.AddComponent<T>();
        control.distToGround = 0.5f;
        control.color = new Color(0, 0, 0, 1);
        control.GameOverSound = new AudioClip("GameOver");
        control.Hit01 = new AudioClip("Hit01");
        control.Hit02 = new AudioClip("Hit02");
        control.Hit03 = new AudioClip("Hit03");
        control.textureCrack1 = new Texture("Crack1");
        control.textureCrack2 = new Texture("Crack2");
        control.textureCrack3 = new Texture("Crack3");
        // The camera's target is the egg's Transform, which Egg also returns to the caller.
        Make("Main Camera", "MainCamera").AddComponent<CameraControl>().target = egg.transform;
        Solid("Platform", "Platform", 0, -0.6f, 6, 0.2f);
        // These are empty objects that exist only so their tags can be found.
        foreach (string tag in new[] { "RestartMenu", "RestartButton", "BackButton", "StartButton" }) Make(tag, tag);
        Make("PowerIndicator", "PowerIndicator").AddComponent<RectTransform>();
        return egg;
    }

    /// <summary>Builds a scene of the build list.</summary>
    static void Build(string level)
    {
        // Creation order matters below. Start, Update and tag lookups all go through objects in
        // the order they were made, so the GM's behaviour runs before the egg's.
        switch (level)
        {
            case "MainMenu":
                var menuEgg = Solid("Egg", "Player", 1.9f, 0);
                menuEgg.AddComponent<Rigidbody>();
                menuEgg.AddComponent<EggControlMainMenu>();
                Make("Main Camera", "MainCamera").AddComponent<CameraControlMainMenu>().target = menuEgg.transform;
                Make("ParticlesPlay", "ParticlesPlay", 2.8f, 3.5f, 4.2f);
                Make("ParticlesChallenge", "ParticlesChallenge", 2.8f, 2.4f, 4.2f);
                Make("Admob", "Untagged").AddComponent<Admob>();
                break;
            case "Credits":
                Make("GM", "Untagged").AddComponent<GMCredits>().musicPrefab = Music();
                break;
            case "Loading":
                // The Loading scene's ChangeScene is given Level2 as its target.
                Make("Loading", "Untagged").AddComponent<ChangeScene>().level = "Level2";
                break;
            case "Challenge":
                var challenge = Make("GM", "Untagged").AddComponent<GMChallenge>();
                challenge.musicPrefab = Music();
                // These platforms are kept out of the scene for GMChallenge to instantiate.
                challenge.platformPrefab = Prefab(Solid("Platform", "Platform", 0, 0, 6, 0.2f));
                challenge.speedPlatformPrefab = Prefab(Solid("Speed Platform", "Speed Platform", 0, 0, 6, 0.2f));
                challenge.coinPrefab = Coin();
                Make("Score", "Score").AddComponent<Text>();
                Make("HighScore", "HighScore").AddComponent<Text>();
                Egg<EggControlChallenge>();
                Make("ScoreText", "ScoreText").AddComponent<Text>();
                Solid("Spike", "Spike", 30, 0);
                Solid("Wrecking Ball", "Wrecking Ball", 40, 2);
                Solid("Flag", "Flag", 100, 0);
                break;
            default:
                Make("GM", "Untagged").AddComponent<GM>().musicPrefab = Music();
                // The 00 format pads the number, so the tags run Point01 to Point20.
                for (int i = 1; i <= 20; i++) Make("Point" + i.ToString("00"), "Point" + i.ToString("00"));
                Make("Score", "Score").AddComponent<Text>();
                Egg<EggControl>();
                Make("CompleteMenu", "CompleteMenu");
                Solid("Speed Platform", "Speed Platform", 8, -0.6f, 6, 0.2f);
                Solid("Cup", "Cup", 15, 0).AddComponent<Animation>();
                Solid("Barrel", "Barrel", 18, 0).AddComponent<Animation>();
                // Three fruits sit at x 20, 21 and 22, y 3, with gravity off.
                for (int i = 0; i < 3; i++) Solid("Fruit", "Fruits", 20 + i, 3).AddComponent<Rigidbody>().useGravity = false;
                Solid("Train", "Train", 26, 3).AddComponent<Rigidbody>().useGravity = false;
                string[] tags = { "DisappearPlatform", "TriggerPlatform", "TriggerPlatform2", "TriggerPlatform3", "Bounce", "Spike", "Cactus" };
                // The seven obstacles are spaced 5 apart, from x 30 (DisappearPlatform) to x 60
                // (Cactus).
                for (int i = 0; i < tags.Length; i++) Solid(tags[i], tags[i], 30 + 5 * i, -0.6f, 3, 0.2f);
                var ball = Solid("Wrecking Ball", "Wrecking Ball", 70, 2);
                ball.AddComponent<Rigidbody>();
                ball.AddComponent<Ball>();
                var coin = Coin();
                // Twenty coin copies go into the scene at x 80 to 99, y 1. The coin prefab itself
                // stays out of the scene.
                for (int i = 0; i < 20; i++) UnityEngine.Object.Instantiate(coin, new Vector3(80 + i, 1, 0), Quaternion.identity);
                break;
        }
    }
}
