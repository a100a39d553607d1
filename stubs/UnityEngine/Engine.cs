// Stand-in for the Unity engine: the static services and the plain components the game's scripts
// call. Input, screen and time are set by the host; art and sound are named blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        /// <summary>Asked for during a frame, the level loads at the frame's end.</summary>
        public static void LoadLevel(string name) => Host.LoadLevel(name);
        public static void LoadLevel(int index) => Host.LoadLevel(index);
    }

    public static class Input
    {
        /// <summary>Set by the host; the button and key states last for one frame.</summary>
        public static Vector3 mousePosition;
        public static bool buttonDown, buttonUp;
        public static KeyCode keyDown;

        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;
    }

    public enum KeyCode { None, Escape }

    public static class Screen
    {
        public static int width = 800, height = 480;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>Kept in memory; an unset key reads 0.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    /// <summary>Nothing is rendered, so no quality level changes anything.</summary>
    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>max is exclusive.</summary>
        public static int Range(int min, int max) => source.Next(min, max);
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Physics
    {
        /// <summary>True when the segment meets the box of an active object's Collider that does not hold the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            Vector3 end = origin + direction.normalized * distance;
            return Host.Objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<Collider>())
                .Any(c => !c.Meets(origin, origin) && c.Meets(origin, end));
        }
    }

    /// <summary>A box of the given size around its object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        internal bool Meets(Vector3 a, Vector3 b)
        {
            float first = 0, last = 1;
            for (int i = 0; i < 3; i++)
            {
                float min = transform.position[i] - size[i] / 2, max = min + size[i], d = b[i] - a[i];
                if (d == 0)
                {
                    if (a[i] < min || a[i] > max) return false;
                    continue;
                }
                float enter = (min - a[i]) / d, leave = (max - a[i]) / d;
                first = Math.Max(first, Math.Min(enter, leave));
                last = Math.Min(last, Math.Max(enter, leave));
            }
            return first <= last;
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    /// <summary>No physics is simulated: torque changes the angular velocity, within its cap.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float maxAngularVelocity = 7;
        public bool useGravity = true;

        public void AddTorque(Vector3 torque)
        {
            angularVelocity = angularVelocity + torque * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        public void AddRelativeTorque(Vector3 torque) => AddTorque(transform.rotation * torque);
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Animation : Component
    {
        public string played;

        public void Play(string animation) => played = animation;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material
    {
        public Color color;
        public Texture mainTexture;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class Texture : Object
    {
        public Texture(string name) => this.name = name;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class ExecuteInEditModeAttribute : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
