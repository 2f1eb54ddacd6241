// Stand-in for the Unity engine: the frame loop, scene loading, time and box physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's player loop: each frame is 0.02 s scaled by Time.timeScale. The host registers the
    /// scenes by build index, loads one and runs the frames.
    /// </summary>
    public static class Engine
    {
        public static List<Action> scenes = new List<Action>();
        // While set, new objects are prefabs: out of the scene, never called, found or collided.
        public static bool prefabs;
        internal static int frameCount;
        internal static double now;
        internal static bool loading;
        internal static int? sceneToLoad;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static List<Routine> routines = new List<Routine>();
        static float fixedSteps;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public object wait;
            public int frame;
            public double until;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
            {
                method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, name)] = method;
            }
            return method;
        }

        /// <summary>
        /// Calls the named message on the component if its type has it, converting a typed value
        /// to the parameter's type; false when it has no such method.
        /// </summary>
        internal static bool Send(Component c, string name, object value = null)
        {
            var method = Method(c.GetType(), name);
            if (method == null)
            {
                return false;
            }
            var parameters = method.GetParameters();
            if (parameters.Length == 1 && value is string text && parameters[0].ParameterType != typeof(string))
            {
                value = Convert.ChangeType(text, parameters[0].ParameterType, CultureInfo.InvariantCulture);
            }
            try
            {
                method.Invoke(c, parameters.Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
            }
            return true;
        }

        internal static Component[] Live()
        {
            return components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)).ToArray();
        }

        static void Call(string message)
        {
            foreach (var c in Live())
            {
                if (!(c is Behaviour b) || b.started)
                {
                    Send(c, message);
                }
            }
        }

        public static void Load(int index)
        {
            sceneToLoad = null;
            foreach (var go in objects.ToArray())
            {
                Kill(go);
            }
            objects.Clear();
            components.Clear();
            routines.Clear();
            destroys.Clear();
            Physics.touching.Clear();
            loading = true;
            scenes[index]();
            loading = false;
            foreach (var c in components.ToArray())
            {
                // Unity skips Awake on inactive objects until they are activated. Here Awake goes
                // to every component, active or not, once the whole scene is built.
                Send(c, "Awake");
            }
        }

        public static void Frame()
        {
            frameCount++;
            foreach (var c in Live())
            {
                if (c is Behaviour b && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Unity times frames by the real clock. Here each frame is 0.02 s of game time and
            // runs one fixed step per whole unit of accumulated timeScale. With timeScale 0.5, for
            // example, FixedUpdate runs every second frame, and with 0 it never runs.
            for (fixedSteps += Time.timeScale; fixedSteps >= 1; fixedSteps--)
            {
                Time.deltaTime = 0.02f;
                Call("FixedUpdate");
                Physics.Step();
                ResumeAll(r => r.wait is WaitForFixedUpdate);
            }
            Time.deltaTime = 0.02f * Time.timeScale;
            now += Time.deltaTime;
            Call("Update");
            ResumeAll(r => r.wait is WaitForSeconds ? now >= r.until - 1e-4 : r.wait == null && r.frame < frameCount);
            Call("LateUpdate");
            // OnGUI runs once per frame here, whereas Unity can call it several times a frame,
            // once per GUI event.
            Call("OnGUI");
            foreach (var d in destroys.Where(d => d.at <= now + 1e-4).ToArray())
            {
                destroys.Remove(d);
                Kill(d.obj);
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(o => o.destroyed);
            if (sceneToLoad != null)
            {
                Load(sceneToLoad.Value);
            }
        }

        static void Kill(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                {
                    Kill(child.gameObject);
                }
                foreach (var c in go.components.ToArray())
                {
                    Kill(c);
                }
                go.transform.SetParent(null);
                go.transform.destroyed = true;
            }
            else if (obj is Component c)
            {
                Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            if (r.owner.destroyed || !r.steps.MoveNext())
            {
                return;
            }
            r.wait = r.steps.Current;
            r.frame = frameCount;
            if (r.wait is WaitForSeconds w)
            {
                r.until = now + w.seconds;
            }
            routines.Add(r);
        }

        static void ResumeAll(Func<Routine, bool> due)
        {
            foreach (var r in routines.Where(due).ToArray())
            {
                Resume(r);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    /// <summary>
    /// A box: center and size around its object's position, rotation left aside.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        internal Vector3 min
        {
            get { return transform.position + center - size * 0.5f; }
        }

        internal Vector3 max
        {
            get { return transform.position + center + size * 0.5f; }
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
    }

    public static class LayerMask
    {
        public static string[] names = new string[32];

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(n => Array.IndexOf(names, n)).Where(i => i >= 0).Sum(i => 1 << i);
        }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders()
        {
            return Engine.Live().OfType<Collider>().ToArray();
        }

        // How deep two boxes overlap on each axis; they overlap when all three are positive.
        static Vector3 Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            return new Vector3(Math.Min(aMax.x, bMax.x) - Math.Max(aMin.x, bMin.x),
                Math.Min(aMax.y, bMax.y) - Math.Max(aMin.y, bMin.y),
                Math.Min(aMax.z, bMax.z) - Math.Max(aMin.z, bMin.z));
        }

        static bool Overlaps(Vector3 o)
        {
            return o.x > 0 && o.y > 0 && o.z > 0;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Distance(c, position) <= radius).ToArray();
        }

        static float Distance(Collider c, Vector3 p)
        {
            Vector3 min = c.min, max = c.max;
            var closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (p - closest).magnitude;
        }

        /// <summary>
        /// Moves each rigidbody by its velocity, pushes it out of the solid boxes it overlaps along
        /// the shallowest axis, then sends the trigger messages.
        /// </summary>
        internal static void Step()
        {
            var colliders = Colliders().Select(c => (c, body: c.attachedRigidbody)).ToArray();
            foreach (var body in Engine.Live().OfType<Rigidbody>())
            {
                if (body.useGravity)
                {
                    body.velocity.y -= 9.81f * Time.deltaTime;
                }
                body.transform.position += body.velocity * Time.deltaTime;
                foreach (var (a, _) in colliders.Where(x => x.c.gameObject == body.gameObject && !x.c.isTrigger))
                {
                    foreach (var (b, _) in colliders.Where(x => x.body != body && !x.c.isTrigger))
                    {
                        var o = Overlap(a, b);
                        if (!Overlaps(o))
                        {
                            continue;
                        }
                        // A solid contact only pushes the body out along the shallowest axis and
                        // zeroes its velocity on that axis. Unlike Unity, no OnCollision messages
                        // are sent.
                        int axis = o.x < o.y ? (o.x < o.z ? 0 : 2) : (o.y < o.z ? 1 : 2);
                        var push = new Vector3();
                        push[axis] = a.min[axis] + a.max[axis] < b.min[axis] + b.max[axis] ? -o[axis] : o[axis];
                        body.transform.position += push;
                        body.velocity[axis] = 0;
                    }
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            foreach (var (a, body) in colliders.Where(x => x.body != null))
            {
                foreach (var (b, other) in colliders)
                {
                    if (other != body && (a.isTrigger || b.isTrigger) && Overlaps(Overlap(a, b)))
                    {
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var pair in now.Except(touching).ToArray())
            {
                Message(pair, "OnTriggerEnter");
            }
            foreach (var pair in touching.Except(now).Where(p => p.Item1 && p.Item2).ToArray())
            {
                Message(pair, "OnTriggerExit");
            }
            touching = now;
        }

        static void Message((Collider a, Collider b) pair, string message)
        {
            pair.a.gameObject.Broadcast(message, pair.b);
            pair.b.gameObject.Broadcast(message, pair.a);
        }
    }
}
