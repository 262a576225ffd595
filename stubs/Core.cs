// Stand-in for the Unity engine, written for this project (not Unity's code): objects, components,
// transforms and behaviours, with the lifecycle rules that src/ relies on. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static GameObject Instantiate(GameObject original) =>
            Engine.Clone(original, original.transform.position, original.transform.rotation, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, position, rotation, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) =>
            Engine.Clone(original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) Engine.doomed.Add((obj, Engine.now + t));
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.ActiveComponents<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool asset;
        [NonSerialized] internal bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(asset || destroyed ? -1 : Engine.activeScene);
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T));

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Deactivating calls no OnDisable here, unlike Unity, which calls it on each enabled
            // script. It only drops the coroutines of inactive owners.
            if (value) Engine.Wake(this);
            else Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        public static GameObject Find(string name) =>
            Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag => owner.tag;
        public override string name { get => owner.name; set => owner.name = value; }
        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parentT)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy)
                    Engine.Call(m, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, body = routine };
            Engine.routines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (!(routine is null)) routine.done = true;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.now + time, rate = repeatRate });
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal double wake = -1;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            // There is no scale here: unlike Unity, a parent's scale never affects a child's
            // position.
            get => parentT is null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 up => rotation * Vector3.up;
        internal Vector3 right => rotation * Vector3.right;

        // Setting the parent keeps the world position and rotation, as in Unity.
        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentT?.children.RemoveAll(c => ReferenceEquals(c, this));
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot, anchorMin, anchorMax, anchoredPosition, sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float time => (float)Engine.now;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message?.ToString());
        public static void LogWarning(object message) => Engine.Write("Warning: " + message);
        public static void LogError(object message) => Engine.Write("Error: " + message);
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.objects.Cast<Object>().Concat(Engine.objects.SelectMany(g => g.components)).OfType<T>().ToArray();
    }
}
