// Stand-in for the Unity engine, written for this project (not Unity's code): physics, rendering,
// audio, camera and canvas components as plain state in memory. No physics simulation, no
// renderer, no audio output. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class CharacterController : Collider
    {
        /// <summary>A plain state: the host says whether the character stands on the ground.</summary>
        public bool isGrounded { get; set; }
        /// <summary>
        /// Here the object moves by the whole motion with no collisions, unlike Unity, which stops
        /// at colliders and updates isGrounded.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts { get; }

        internal Collision(Collider other, Vector3 normal)
        {
            collider = other;
            contacts = new[] { new ContactPoint { normal = normal } };
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Not simulated: a force changes the velocity, and each fixed step moves the object by it.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        /// <summary>
        /// Acceleration and VelocityChange are treated like Force here. In Unity both ignore mass,
        /// and VelocityChange also ignores the time step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) =>
            velocity += mode == ForceMode.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
    }

    public static class Physics
    {
        /// <summary>
        /// This tests only the distance to each collider's position, unlike Unity, which tests the
        /// collider's volume.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Engine.ActiveComponents<Collider>()
                .Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>Keeps the last value given to each parameter; a trigger reads as true once set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetTrigger(string name) => values[name] = true;
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out object v) && v is bool b && b;
        public float GetFloat(string name) => values.TryGetValue(name, out object v) && v is float f ? f : 0f;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>No audio output: playing is a state.</summary>
    public class AudioSource : Behaviour
    {
        float level = 1f;
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public float volume { get => level; set => level = Mathf.Clamp01(value); }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// This does nothing here, unlike Unity, which plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>Plain orthographic viewport maths: (0.5, 0.5) is the camera's position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, aspect = 16f / 9f;
        public int pixelWidth = 1920, pixelHeight = 1080;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(0.5f + Vector3.Dot(d, transform.right) / (2f * orthographicSize * aspect),
                0.5f + Vector3.Dot(d, transform.up) / (2f * orthographicSize), Vector3.Dot(d, transform.forward));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position
            + transform.right * ((position.x - 0.5f) * 2f * orthographicSize * aspect)
            + transform.up * ((position.y - 0.5f) * 2f * orthographicSize) + transform.forward * position.z;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;
    }

    public static class RectTransformUtility
    {
        // On an overlay canvas (no camera) UI world positions are screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return worldPoint;
            Vector3 v = cam.WorldToViewportPoint(worldPoint);
            return new Vector2(v.x * cam.pixelWidth, v.y * cam.pixelHeight);
        }
    }

    public class Sprite : Object { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; }
        internal Scene(int index) { buildIndex = index; }
        public bool IsValid() => buildIndex >= 0;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<System.Action> listeners = new List<System.Action>();
            public void AddListener(System.Action call) => listeners.Add(call);
            /// <summary>Listeners wired in the editor: none here, every listener is added at run time.</summary>
            public int GetPersistentEventCount() => 0;
            public void Invoke() => listeners.ToList().ForEach(call => call());
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.AI
{
    /// <summary>No navmesh: while not stopped it walks straight to its destination at speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? destination;
        public float speed = 3.5f;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Step(float dt)
        {
            velocity = Vector3.zero;
            if (!enabled || isStopped || destination == null || speed <= 0f || dt <= 0f) return;
            Vector3 to = destination.Value - transform.position;
            float distance = to.magnitude;
            if (distance < 1e-4f) return;
            Vector3 move = to * (System.Math.Min(speed * dt, distance) / distance);
            transform.position += move;
            velocity = move / dt;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}
