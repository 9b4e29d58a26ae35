// Stands in for the Unity engine: objects, components, the scene and the frame loop.
// A plain stand-in that lets the game's scripts run; it is not Unity.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal static readonly List<GameObject> pending = new List<GameObject>();

        // 帧末才离开场景
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be queued; a component fails the cast, unlike Unity, whose
            // Destroy also removes components.
            pending.Add((GameObject)obj);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>
        /// The name is not stored in this stub, unlike Unity, where it becomes the object's name.
        /// </summary>
        public GameObject(string name)
        {
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes, unlike Unity, which also runs OnEnable or OnDisable and, on
            // first activation, Awake.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
            {
                (component as MonoBehaviour)?.Call("Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, object value)
        {
            // A method that no script has is skipped silently, unlike Unity's default SendMessage,
            // which logs an error.
            foreach (var script in components.OfType<MonoBehaviour>().ToArray())
            {
                script.Call(methodName, value);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        // 从场景移除，连同子物体
        internal void Remove()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(child => child.gameObject.Remove());
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<(MonoBehaviour script, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            invokes.Add((this, methodName, Engine.time + time));
        }

        internal void Call(string methodName, params object[] args)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        // 世界坐标 = 父物体坐标 + 本地坐标
        public Vector3 position
        {
            // Parent scale and rotation are ignored, unlike Unity, where both shape the world
            // position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    // 宿主的帧循环：每帧 0.02 秒
    public static class Engine
    {
        internal static double time;

        public static void Play(int frames)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                time += Time.deltaTime;
                foreach (var step in new[] { "Start", "FixedUpdate", "Update" })
                {
                    var scripts = GameObject.all.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
                    foreach (var script in scripts)
                    {
                        // Start 只在脚本的第一帧之前调用一次
                        bool wrongStep = step == "Start" ? script.started : !script.started;
                        if (script.destroyed || !script.enabled || !script.gameObject.activeInHierarchy || wrongStep)
                        {
                            continue;
                        }
                        script.started = true;
                        script.Call(step);
                    }
                }
                var due = MonoBehaviour.invokes.Where(i => i.due <= time).ToArray();
                MonoBehaviour.invokes.RemoveAll(i => i.due <= time);
                foreach (var invoke in due.Where(i => !i.script.destroyed))
                {
                    invoke.script.Call(invoke.method);
                }
                Object.pending.ForEach(go => go.Remove());
                Object.pending.Clear();
            }
        }
    }
}
