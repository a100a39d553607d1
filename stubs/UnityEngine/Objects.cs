// Stand-in for the Unity engine (a whole host program that no registry serves): scene objects,
// components and behaviours, with only the members the game's scripts call and what a host needs
// to drive them. Nothing is rendered and no physics is simulated.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>False for null or destroyed, as Unity's objects test.</summary>
        public static implicit operator bool(Object o) => (object)o != null && !Owner(o).destroyed;

        internal static GameObject Owner(Object o) => o as GameObject ?? ((Component)o).gameObject;

        /// <summary>Copies the original's GameObject with copies of its components into the loaded scene.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = Owner(original);
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            foreach (Component c in source.components.Skip(1))
            {
                var clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return original is GameObject ? copy : copy.components[source.components.IndexOf((Component)original)];
        }

        public static void Destroy(Object obj, float t = 0) => Host.Doom(Owner(obj), t);

        public static void DontDestroyOnLoad(Object target) => Owner(target).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag = "Untagged";

        public bool activeSelf { get; private set; } = true;

        /// <summary>Created in the loaded scene, with its Transform.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Animation animation => GetComponent<Animation>();

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        /// <summary>The scene's active objects, in creation order; inactive ones and prefabs are not seen.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.Objects.Where(o => o.activeSelf && o.tag == tag).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public Animation animation => gameObject.animation;
        public AudioSource audio => GetComponent<AudioSource>();
        public Renderer renderer => GetComponent<Renderer>();

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        internal override Component Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            return copy;
        }

        /// <summary>Runs the routine at once up to its first yield; the frame step resumes it.</summary>
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 right => rotation * Vector3.right;

        /// <summary>Turns forward toward the target with the world's up kept up: a yaw, then a pitch.</summary>
        public void LookAt(Transform target)
        {
            Vector3 f = (target.position - position).normalized;
            const double degrees = 180 / System.Math.PI;
            rotation = Quaternion.Euler((float)(-System.Math.Asin(f.y) * degrees), (float)(System.Math.Atan2(f.x, f.z) * degrees), 0);
        }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}
