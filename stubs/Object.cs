// Stand-in for the Unity engine: objects, components, the hierarchy and coroutines, with only the
// members that the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's object model: objects made in a scene join Engine's lists, components
    /// hang off a GameObject, transforms keep world positions and a child list, and Instantiate
    /// clones a whole hierarchy.
    /// </summary>
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        public string name;

        internal static bool Alive(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        // A destroyed object equals null and is false, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.destroys.Add((obj, Engine.now + t));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject original works here; any other, such as a component, fails the
            // cast, while Unity also clones a component's object and returns the copy of it.
            var go = ((GameObject)(Object)original).Clone(null);
            go.transform.position = position;
            go.transform.rotation = rotation;
            return (T)(Object)go;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public new string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.components.OfType<T>().ToArray();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the named coroutine to its first yield at once; the frame loop resumes it.
        public void StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null);
            Engine.Resume(new Engine.Routine { owner = this, steps = routine });
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal bool inScene;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            inScene = !Engine.prefabs;
            if (inScene)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (inScene)
            {
                Engine.components.Add(c);
                if (!Engine.loading)
                {
                    Engine.Send(c, "Awake");
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Components on inactive children are included, unlike Unity, which leaves them out unless
        /// includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal GameObject Clone(Transform parent)
        {
            var go = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            go.transform.position = transform.position;
            go.transform.rotation = transform.rotation;
            go.transform.SetParent(parent);
            foreach (var c in components)
            {
                go.Add((Component)c.Copy());
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Clone(go.transform);
            }
            return go;
        }

        // Calls the message on every script of the object; false when none has it.
        internal bool Broadcast(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                received |= Engine.Send(c, methodName, value);
            }
            return received;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!Broadcast(methodName, value))
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        static IEnumerable<GameObject> Active()
        {
            return Engine.objects.Where(o => Alive(o) && o.activeInHierarchy);
        }

        /// <summary>
        /// Matches the plain name only; Unity also reads a name containing slashes as a path down
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Active().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Active().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Active().Where(o => o.tag == tag).ToArray();
        }
    }

    /// <summary>
    /// Keeps world positions; moving a transform moves its children with it.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 worldPosition;
        public Quaternion rotation;
        public Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return worldPosition; }
            set { Move(value - worldPosition); }
        }

        void Move(Vector3 delta)
        {
            worldPosition += delta;
            foreach (var child in children)
            {
                child.Move(delta);
            }
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Transform FindChild(string childName)
        {
            return children.Find(c => c.gameObject.name == childName);
        }

        /// <summary>
        /// Adds the offset along world axes; Unity's Translate moves along the transform's own axes
        /// by default.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            position += new Vector3(x, y, z);
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate
    {
    }

    public class WaitForEndOfFrame
    {
    }

    public class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
