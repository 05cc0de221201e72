// A plain stand-in for the Unity engine (and the few TMPro and Unity.VisualScripting types that
// src/ names), written from what src/ calls; not Unity. The frame loop is in Engine.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Clones the prefab and its children into the scene, then calls their OnEnable.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var made = new List<Component>();
            GameObject clone = Clone(original, made);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.SetParent(parent);
            // Only OnEnable is sent to the clones; Unity sends Awake before it, which this stub
            // does not.
            made.ForEach(c => Engine.Send(c, "OnEnable"));
            return clone;
        }

        static GameObject Clone(GameObject original, List<Component> made)
        {
            var clone = new GameObject(original.name) { tag = original.tag };
            clone.transform.position = original.transform.position;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => c is not Transform))
            {
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = clone;
                clone.components.Add(copy);
                made.Add(copy);
            }
            foreach (Transform child in original.transform)
            {
                Clone(child.gameObject, made).transform.SetParent(clone.transform);
            }
            return clone;
        }

        /// <summary>Marks the object and its children; they leave the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here: a component passed in throws on the cast,
            // whereas Unity removes just that component.
            var go = (GameObject)obj;
            go.destroyed = true;
            foreach (Transform child in go.transform)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, destroyed;

        public GameObject(string name) : this(name, false) { }

        GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!prefab)
                Engine.objects.Add(this);
        }

        /// <summary>Host side: an asset that no frame runs and no contact reaches.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, true);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // As in Instantiate, no Awake is sent, unlike Unity.
            Engine.Send(c, "OnEnable");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    /// <summary>Holds the world position; moving it moves the children by as much.</summary>
    public class Transform : Component, IEnumerable
    {
        private Vector3 worldPosition;
        private readonly List<Transform> children = new List<Transform>();
        public Transform parent;
        /// <summary>
        /// Rotation and scale are only stored: they never turn or size the children, unlike Unity's
        /// hierarchy.
        /// </summary>
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 offset = value - worldPosition;
                worldPosition = value;
                children.ForEach(c => c.position += offset);
            }
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity or velocity is simulated, unlike a dynamic Unity body; the body moves only
        /// when code sets its position.
        /// </summary>
        public Vector2 position { get => transform.position; set => transform.position = value; }
    }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class LineRenderer : Component
    {
        private readonly Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Canvas : Component { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        /// <summary>
        /// Only x and y are printed, unlike Unity, which prints all three components.
        /// </summary>
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Quaternion
    {
        /// <summary>
        /// This holds no components at all, unlike Unity's identity, which has w = 1.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color green => new Color(0, 1, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = System.Math.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * random.Next(0x1000001) / 0x1000000;
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public enum KeyCode { A = 97, D = 100 }

    public static class Input
    {
        /// <summary>Host side: the keys held this frame.</summary>
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : System.Attribute { }

    public class HideInInspector : System.Attribute { }

    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }

    public class TooltipAttribute : System.Attribute { public TooltipAttribute(string tooltip) { } }

    public class RequireComponent : System.Attribute { public RequireComponent(System.Type type) { } }
}

namespace UnityEngine.UI { }

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
        public UnityEngine.Color color = new UnityEngine.Color(1, 1, 1, 1);
        public float alpha { get => color.a; set => color.a = value; }
    }
}

namespace Unity.VisualScripting
{
    public class WaitForNextFrameUnit { }
}
