// Stands in for the Unity engine: vectors, maths, time, animation, sound, UI text, scenes and touch events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 down { get { return new Vector2(0, -1); } }
        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }
        /// <summary>
        /// A zero vector gives NaN here, unlike Unity, which returns zero.
        /// </summary>
        public Vector2 normalized { get { return this / magnitude; } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 left { get { return new Vector3(-1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1); } }
        public static Vector3 down { get { return new Vector3(0, -1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public struct Color
    {
        /// <summary>
        /// Gives all-zero components here, unlike Unity's opaque red (1, 0, 0, 1).
        /// </summary>
        public static Color red { get { return new Color(); } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 and not scaled by timeScale, unlike Unity's measured, scaled frame time.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    // 不绘制任何东西
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();

        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public bool GetBool(int id) { return parameters.TryGetValue(id, out var value) && value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public void SetTrigger(string name) { SetBool(name, true); }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying turns true even on a disabled source and never turns false, unlike Unity,
        /// which won't play a disabled source and clears isPlaying when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Bounds bounds;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        private static int activeIndex;

        public static Scene GetActiveScene() { return new Scene { buildIndex = activeIndex }; }

        // 销毁当前场景的全部物体，换成该序号的场景
        public static void LoadScene(int sceneBuildIndex)
        {
            // Objects are removed at once here, whereas Unity finishes the load during the next
            // frame.
            foreach (var go in GameObject.all.ToArray())
            {
                go.Remove();
            }
            Object.pending.Clear();
            MonoBehaviour.invokes.Clear();
            activeIndex = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
