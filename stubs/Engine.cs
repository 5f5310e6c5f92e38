// Plain stand-in for the Unity engine: the types and members that the scripts and example/ call, and a
// player loop that runs one frame a call. No rendering, no ball-to-ball collisions, no scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Equality of this record struct is exact, field by field, whereas Unity's == on Vector2 and
    /// Vector3 treats vectors within a tiny distance as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random _random = new();
        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// A fixed 0.02 seconds a frame, scaled by timeScale, so timeScale 0 gives 0; Unity
        /// measures the real time of each frame.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public enum ForceMode2D { Impulse }

    public enum CollisionDetectionMode2D { Continuous }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here; Unity adds the named component when the script is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class Object
    {
        internal bool _destroyed;

        public static implicit operator bool(Object o) => o is not null && !o._destroyed;

        public static Object Instantiate(Object original)
        {
            GameObject clone = ((GameObject)original).Clone(null);
            // The clone is always activated here; Unity's clone keeps the original's active state.
            clone.SetActive(true);
            foreach (MonoBehaviour b in Player.Scripts(clone.Tree()))
                b.Send("Awake");
            return clone;
        }

        /// <summary>
        /// Only a GameObject may be passed, and a component fails the cast here, whereas Unity
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object o) => Player.Doomed.Add((GameObject)o);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new();
        internal readonly List<Component> Components = new();

        public GameObject()
        {
            All.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !_destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here: no Awake on first activation and no OnEnable or OnDisable,
        /// unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new() { gameObject = this };
            Components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy)
                b.Send("Awake");
            return c;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree() => transform.Children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new() { activeSelf = activeSelf };
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = transform.localPosition;
            foreach (Component c in Components.Skip(1))
            {
                Component copy = c.Copy();
                copy.gameObject = clone;
                clone.Components.Add(copy);
            }
            foreach (Transform t in transform.Children)
                t.gameObject.Clone(clone.transform);
            return clone;
        }

        internal void Remove()
        {
            _destroyed = true;
            All.Remove(this);
            foreach (Transform t in transform.Children)
                t.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        internal void Send(string message, object arg = null)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new();
        internal Vector3 localPosition;

        public Transform parent { get; private set; }
        public int childCount => Children.Count;

        public Vector3 position
        {
            // Parents add only their offset here; Unity also applies each parent's rotation and
            // scale.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => Children[index];

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.Children.Remove(this);
            parent = newParent;
            newParent?.Children.Add(this);
            if (worldPositionStays)
                position = world;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// gravityScale is kept, but Player.Frame applies no gravity, whereas Unity pulls bodies
        /// down scaled by it.
        /// </summary>
        public float mass = 1, drag, gravityScale = 1;
        public CollisionDetectionMode2D collisionDetectionMode;
        public bool fixedAngle;

        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force * (1 / mass);
    }

    // A box of the given size centred on its transform.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new(1, 1);

        internal bool Holds(Vector2 point, Vector2 half) =>
            Mathf.Abs(point.x - transform.position.x) < half.x && Mathf.Abs(point.y - transform.position.y) < half.y;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }

    // An orthographic camera on a 1000 by 1000 pixel screen, 100 pixels to a world unit.
    public class Camera : Behaviour
    {
        static readonly Vector3 ScreenCentre = new(500, 500);

        /// <summary>
        /// The first active camera found, not the one tagged MainCamera as in Unity.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 point) => transform.position + (point - ScreenCentre) * 0.01f;

        public Vector3 WorldToScreenPoint(Vector3 point) => (point - transform.position) * 100 + ScreenCentre;
    }

    // The player loop: Frame() runs one frame; a caller sets Input.mousePosition and MouseHeld.
    public static class Player
    {
        const float SleepSpeed = 0.01f;
        public static bool MouseHeld;
        internal static readonly List<GameObject> Doomed = new();
        static bool _wasHeld;
        static List<GameObject> _pressed = new();
        static HashSet<(Collider2D, Collider2D)> _touching = new();

        public static void NewScene()
        {
            GameObject.All.Clear();
            Doomed.Clear();
            _pressed.Clear();
            _touching.Clear();
            MouseHeld = _wasHeld = false;
        }

        public static void Frame()
        {
            foreach (MonoBehaviour b in Scripts(GameObject.All))
                if (!b._started)
                {
                    b._started = true;
                    b.Send("Start");
                }
            if (MouseHeld && !_wasHeld)
            {
                Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                _pressed = Colliders().Where(c => c.Holds(p, c.size * 0.5f)).Select(c => c.gameObject).Distinct().ToList();
                Send(_pressed, "OnMouseDown");
            }
            else if (_wasHeld)
                Send(_pressed, MouseHeld ? "OnMouseDrag" : "OnMouseUp");
            _wasHeld = MouseHeld;
            foreach (MonoBehaviour b in Scripts(GameObject.All))
                if (b._started)
                    b.Send("Update");
            foreach (Rigidbody2D r in Object.FindObjectsOfType<Rigidbody2D>())
            {
                r.transform.position += (Vector3)(r.velocity * Time.deltaTime);
                r.velocity *= 1 / (1 + r.drag * Time.deltaTime);
                if (r.velocity.magnitude < SleepSpeed)
                    r.velocity = Vector2.zero;
            }
            List<Collider2D> cs = Colliders();
            HashSet<(Collider2D, Collider2D)> touching = new();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                    if (cs[i].Holds(cs[j].transform.position, (cs[i].size + cs[j].size) * 0.5f) && touching.Add((cs[i], cs[j])) && !_touching.Contains((cs[i], cs[j])))
                    {
                        Send(new[] { cs[i].gameObject }, "OnTriggerEnter2D", cs[j]);
                        Send(new[] { cs[j].gameObject }, "OnTriggerEnter2D", cs[i]);
                    }
            _touching = touching;
            foreach (GameObject g in Doomed)
            {
                g.transform.SetParent(null, true);
                g.Remove();
            }
            Doomed.Clear();
        }

        internal static List<MonoBehaviour> Scripts(IEnumerable<GameObject> objects) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static List<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

        static void Send(IEnumerable<GameObject> objects, string message, object arg = null)
        {
            foreach (MonoBehaviour b in Scripts(objects))
                b.Send(message, arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
