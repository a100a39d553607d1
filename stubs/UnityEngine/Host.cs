// Stand-in for the Unity engine: the part a host drives. It keeps the loaded scene's objects, loads
// levels from the build list the host hands in, steps frames and delivers the contacts the host reports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The build list, by index, and the host's builder for a scene of it.</summary>
        public static string[] Levels = new string[0];
        public static Action<string> Build;

        /// <summary>The scene's objects in creation order, those kept through loads included.</summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();

        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly List<(GameObject target, float when)> doomed = new List<(GameObject, float)>();
        static List<Action> later = new List<Action>();
        static object pendingLevel;
        static bool inFrame;
        static int frames;

        /// <summary>Runs an action at the end of the next frame, as an answer from outside would come.</summary>
        public static void Later(Action action) => later.Add(action);

        /// <summary>One frame: Start for newly active behaviours, FixedUpdate, Update, coroutines,
        /// timed Destroys, then a level asked for during the frame.</summary>
        public static void Frame(float step)
        {
            inFrame = true;
            Time.deltaTime = step;
            Time.time = ++frames * step;
            var due = later;
            later = new List<Action>();
            var behaviours = Objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours) Send(b, "FixedUpdate");
            foreach (var b in behaviours) Send(b, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.owner.gameObject.destroyed || Time.time + 1e-4f < r.until) continue;
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
            routines.RemoveAll(r => r.owner.gameObject.destroyed);
            foreach (var d in doomed.Where(d => Time.time + 1e-4f >= d.when).ToList())
            {
                doomed.Remove(d);
                Remove(d.target);
            }
            foreach (var action in due) action();
            Input.buttonDown = Input.buttonUp = false;
            Input.keyDown = KeyCode.None;
            inFrame = false;
            if (pendingLevel != null) Load(pendingLevel);
        }

        /// <summary>Two objects meet: OnTriggerEnter when either collider is a trigger, else OnCollisionEnter, to both.</summary>
        public static void Contact(GameObject a, GameObject b)
        {
            inFrame = true;
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if (ca.isTrigger || cb.isTrigger)
            {
                SendAll(a, "OnTriggerEnter", cb);
                SendAll(b, "OnTriggerEnter", ca);
            }
            else
            {
                SendAll(a, "OnCollisionEnter", new Collision { gameObject = b });
                SendAll(b, "OnCollisionEnter", new Collision { gameObject = a });
            }
            inFrame = false;
        }

        static void SendAll(GameObject target, string message, object argument)
        {
            foreach (var b in target.GetComponents<MonoBehaviour>()) Send(b, message, argument);
        }

        /// <summary>Calls a message method, public or not, found by name as Unity does; an exception is logged and the frame goes on.</summary>
        static void Send(MonoBehaviour b, string message, params object[] arguments)
        {
            if (!b.gameObject.activeSelf || b.gameObject.destroyed) return;
            try
            {
                b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static void Doom(GameObject target, float seconds) => doomed.Add((target, Time.time + seconds));

        internal static void LoadLevel(object level)
        {
            if (inFrame) pendingLevel = level;
            else Load(level);
        }

        /// <summary>Drops every object that DontDestroyOnLoad did not keep and has the host build the level.</summary>
        static void Load(object level)
        {
            pendingLevel = null;
            int index = level is int i ? i : Array.IndexOf(Levels, level);
            if (index < 0 || index >= Levels.Length)
            {
                Debug.LogError("Level '" + level + "' couldn't be loaded because it is not in the build list");
                return;
            }
            foreach (var o in Objects.Where(o => !o.kept).ToList()) Remove(o);
            Application.loadedLevel = index;
            Application.loadedLevelName = Levels[index];
            Build(Levels[index]);
        }

        static void Remove(GameObject o)
        {
            o.destroyed = true;
            Objects.Remove(o);
        }
    }
}
