// Stand-in for the Unity engine, not Unity's code: the object model (objects, components,
// transforms), the scene loop and the messages the engine sends, so that the scripts in src/ run
// from the console start in example/. There is no renderer, physics or sound.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model and frame loop: objects and their components, transforms with
    /// parents, and an Engine that runs Awake, Start and Update by reflection, applies deferred
    /// destroys and swaps scene layouts at the end of a frame. It also delivers the mouse, pointer
    /// and click messages that the console start produces.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public enum PrimitiveType { Sphere }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when an undefined tag is set.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Awake waits for the next frame or scene load here, unlike Unity, where adding a
            // component to an active object runs Awake at once.
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Only active objects of the loaded scene, in the order they were created.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString(), typeof(MeshRenderer));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // Adds the parent's position only, ignoring its rotation and scale, unlike Unity's
            // world position, which applies them.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.FromToRotation(Vector3.forward, value); }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>Looks among direct children only.</summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>Bottom-left, top-left, top-right, bottom-right, from position and size.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // The rectangle is centred on position with no rotation or scale, unlike Unity, which
            // uses the pivot and full transform.
            Vector3 p = position;
            float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
            fourCornersArray[0] = p + new Vector3(-w, -h);
            fourCornersArray[1] = p + new Vector3(-w, h);
            fourCornersArray[2] = p + new Vector3(w, h);
            fourCornersArray[3] = p + new Vector3(w, -h);
        }
    }

    /// <summary>
    /// The stand-in's own side of the engine, for the start: scene layouts, the frame loop and the
    /// messages that input would send. Creation order stands for the script execution order.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        static string sceneToLoad;
        public const float frameTime = 0.02f;
        public static string sceneName { get; private set; } = "";
        public static bool quit { get; internal set; }
        /// <summary>The loaded scene's objects, in the order they were created.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void Register(string scene, Action layout) => layouts[scene] = layout;
        internal static void Load(string scene) => sceneToLoad = scene;

        /// <summary>Empties the scene and sets the clock, the time scale and the mouse back.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            sceneToLoad = null;
            quit = false;
            Time.Reset();
            Input.mousePosition = Vector3.zero;
        }

        /// <summary>Runs one frame; returns whether a scene was loaded at its end.</summary>
        public static bool Frame()
        {
            Time.Advance(frameTime);
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
            {
                if (!b.awoken) Wake(b);
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started).ToList())
                if (b.gameObject.activeInHierarchy) Send(b, "Update");

            foreach (GameObject g in destroyed.ToList()) Remove(g);
            destroyed.Clear();
            if (sceneToLoad == null) return false;
            string scene = sceneToLoad;
            sceneToLoad = null;
            if (!layouts.TryGetValue(scene, out Action layout))
            {
                Console.WriteLine("Scene '" + scene + "' is not registered");
                return false;
            }
            objects.Clear();
            sceneName = scene;
            Console.WriteLine("Scene: " + scene);
            layout();
            foreach (MonoBehaviour b in Behaviours().ToList()) Wake(b);
            return true;
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>());

        static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
        }

        static void Remove(GameObject g)
        {
            for (int i = g.transform.childCount - 1; i >= 0; i--) Remove(g.transform.GetChild(i).gameObject);
            g.transform.parent = null;
            objects.Remove(g);
        }

        /// <summary>Calls a message by method name, as Unity does; an exception is printed.</summary>
        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null) Call(() => method.Invoke(b, null));
        }

        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }

        static bool Receives(GameObject g) => g != null && objects.Contains(g) && g.activeInHierarchy;

        /// <summary>OnMouseDown, OnMouseUp, OnMouseEnter or OnMouseExit to the object's behaviours.</summary>
        public static void SendMouseMessage(GameObject g, string message)
        {
            if (!Receives(g)) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, message);
        }

        public static void PointerDown(GameObject g)
        {
            if (!Receives(g)) return;
            foreach (IPointerDownHandler h in g.components.OfType<IPointerDownHandler>().ToList()) Call(() => h.OnPointerDown(new PointerEventData()));
        }

        public static void PointerUp(GameObject g)
        {
            if (!Receives(g)) return;
            foreach (IPointerUpHandler h in g.components.OfType<IPointerUpHandler>().ToList()) Call(() => h.OnPointerUp(new PointerEventData()));
        }

        /// <summary>A Button's onClick, only while it is interactable.</summary>
        public static void Click(GameObject g)
        {
            Button button = g?.GetComponent<Button>();
            if (Receives(g) && button != null && button.interactable) Call(button.onClick.Invoke);
        }
    }
}
