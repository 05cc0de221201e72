// A plain stand-in for the Unity engine's player loop, written from what src/ relies on; not Unity.
// Host side: the example and the tests run frames, and set serialized fields, through it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly HashSet<Component> started = new HashSet<Component>();
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int frame;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float resumeAt;
        }

        /// <summary>One frame: Start, Update, contacts, coroutines, then the destroyed objects leave.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> live = Find<MonoBehaviour>();
            live.Where(started.Add).ToList().ForEach(m => Send(m, "Start"));
            live.Where(m => !m.gameObject.destroyed).ToList().ForEach(m => Send(m, "Update"));
            Contacts();
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.gameObject.destroyed)
                    routines.Remove(r);
                else if (r.frame != frame && Time.time >= r.resumeAt)
                    Resume(r);
            }
            foreach (GameObject go in objects.Where(o => o.destroyed).ToList())
            {
                objects.Remove(go);
                go.transform.SetParent(null);
                go.components.ForEach(c => Send(c, "OnDisable"));
            }
        }

        /// <summary>Destroys everything in the scene, so the static events unsubscribe.</summary>
        public static void Clear()
        {
            objects.ForEach(o => o.destroyed = true);
            Step(0);
            routines.Clear();
            touching.Clear();
            Input.held.Clear();
        }

        /// <summary>The live components of a type in the scene.</summary>
        public static List<T> Find<T>() => objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>Sets fields by name, as a scene sets serialized fields: Set(target, "name", value, ...).</summary>
        public static T Set<T>(T target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, namesAndValues[i + 1]);
            }
            return target;
        }

        /// <summary>Calls a message such as Update on a MonoBehaviour in the scene, private or not.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            if (c is MonoBehaviour && !c.gameObject.prefab)
                c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Runs the routine at once up to its first yield.</summary>
        internal static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        private static void Resume(Routine r)
        {
            r.frame = frame;
            if (!r.body.MoveNext())
                routines.Remove(r);
            else
                r.resumeAt = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        /// <summary>Sends OnTriggerEnter2D to both objects when two circles begin to overlap.</summary>
        private static void Contacts()
        {
            List<CircleCollider2D> colliders = Find<CircleCollider2D>();
            foreach (CircleCollider2D a in colliders)
            {
                foreach (CircleCollider2D b in colliders.Where(b => b != a))
                {
                    Vector3 d = a.transform.position - b.transform.position;
                    if (d.x * d.x + d.y * d.y > (a.radius + b.radius) * (a.radius + b.radius))
                        touching.Remove((a, b));
                    else if (touching.Add((a, b)))
                        a.gameObject.components.ToList().ForEach(c => Send(c, "OnTriggerEnter2D", b));
                }
            }
        }
    }
}
