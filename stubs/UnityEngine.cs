// Stand-in for the Unity engine: the plain objects, components and values that the game's scripts
// call, and FrameLoop, which runs the frames in place of the engine's player loop. Nothing renders
// and nothing collides: gravity moves the rigidbodies and that is all the physics there is.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only the object's own components are copied, not its children. Each is shallow-copied
        /// whole, private fields included, so lists and other references stay shared with the
        /// original. Unity copies the child hierarchy and only serialized fields.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : (GameObject)(Object)original;
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.components.Clear();
            Object answer = copy;
            foreach (Component component in source.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is Transform)
                {
                    copy.transform = (Transform)clone;
                    copy.transform.parent = parent;
                }
                if (clone is MeshRenderer)
                {
                    ((MeshRenderer)clone).material = new Material { color = ((MeshRenderer)clone).material.color };
                }
                if (component == (Object)original)
                {
                    answer = clone;
                }
            }
            foreach (Component clone in copy.components)
            {
                (clone as MonoBehaviour)?.Call("Awake");
            }
            return (T)answer;
        }

        public static void Destroy(Object obj)
        {
            // Removes only a GameObject from the world, and at once; a component passed here is
            // not removed. Unity destroys either one at the end of the frame.
            FrameLoop.objects.Remove(obj as GameObject);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            FrameLoop.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes, and no OnEnable or OnDisable is called, unlike Unity.
            _activeSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        /// <summary>
        /// A Transform subclass (RectTransform) takes the place of the plain Transform, as in Unity.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            if (component is Transform)
            {
                components.Remove(transform);
                transform = component as Transform;
            }
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches, while Unity also accepts a path with slashes. Both skip
            // objects that are not active in the hierarchy.
            return FrameLoop.objects.Find(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FrameLoop.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 localPosition
        {
            // Local position is the world position here, with no parent offset, rotation or scale
            // applied, unlike Unity.
            get { return position; }
            set { position = value; }
        }

        public Quaternion localRotation
        {
            get { return rotation; }
            set { rotation = value; }
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            FrameLoop.StartCoroutine(routine);
        }

        /// <summary>
        /// Unity finds the message methods (Awake, Start, Update) by name, private ones included.
        /// </summary>
        internal void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
    }

    /// <summary>
    /// The stand-in's own player loop: the world's objects, the running coroutines and the frames.
    /// </summary>
    public static class FrameLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static List<KeyValuePair<IEnumerator, float>> _routines = new List<KeyValuePair<IEnumerator, float>>();

        /// <summary>
        /// One frame: the clock moves on, then Start, Update, the coroutines and gravity.
        /// </summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject o in objects)
            {
                foreach (Component component in o.components)
                {
                    if (component is MonoBehaviour)
                    {
                        behaviours.Add((MonoBehaviour)component);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Call("Update");
                }
            }
            List<KeyValuePair<IEnumerator, float>> waiting = _routines;
            _routines = new List<KeyValuePair<IEnumerator, float>>();
            foreach (KeyValuePair<IEnumerator, float> routine in waiting)
            {
                if (routine.Value > Time.time)
                {
                    _routines.Add(routine);
                }
                else
                {
                    Resume(routine.Key);
                }
            }
            foreach (GameObject o in objects)
            {
                Rigidbody body = o.GetComponent<Rigidbody>();
                if (body != null && o.activeInHierarchy)
                {
                    body.velocity.y -= 9.81f * Time.deltaTime;
                    o.transform.position += body.velocity * Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Clears the world, the coroutines, the clock, the saved values and the pointer.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            _routines.Clear();
            Time.time = 0;
            PlayerPrefs.values.Clear();
            Input.SetPointer(false, 0);
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            Resume(routine);
        }

        /// <summary>
        /// Runs a coroutine to its next yield; null waits for the next frame.
        /// </summary>
        private static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                float delay = wait != null ? wait.seconds : Time.deltaTime / 2;
                _routines.Add(new KeyValuePair<IEnumerator, float>(routine, Time.time + delay));
            }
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

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime
        {
            // A fixed step from targetFrameRate, 1/60 by default, unlike Unity, where it is the
            // measured time of the last frame.
            get { return 1f / Application.targetFrameRate; }
        }
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Saved values, kept for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }
    }

    /// <summary>
    /// The pointer, fed by the program that runs the frames.
    /// </summary>
    public static class Input
    {
        private static bool _held;
        private static float _deltaX;

        public static void SetPointer(bool held, float deltaX)
        {
            _held = held;
            _deltaX = deltaX;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _held;
        }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? _deltaX : 0;
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is never returned, whereas Unity's float Range can
            // return max.
            return min + (float)_random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)Math.PI / 180;
        public const float Rad2Deg = 180 / (float)Math.PI;

        public static int Abs(int value) { return Math.Abs(value); }
        public static float Abs(float value) { return Math.Abs(value); }
        public static float Sqrt(float value) { return (float)Math.Sqrt(value); }
        public static float Sin(float value) { return (float)Math.Sin(value); }
        public static float Cos(float value) { return (float)Math.Cos(value); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static int RoundToInt(float value) { return (int)Math.Round(value); }
        public static int CeilToInt(float value) { return (int)Math.Ceiling(value); }

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = new Vector3(target.x - current.x, target.y - current.y, target.z - current.z);
            float distance = (float)Math.Sqrt(toTarget.x * toTarget.x + toTarget.y * toTarget.y + toTarget.z * toTarget.z);
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }
    }

    /// <summary>
    /// Keeps the Euler angles it was made from.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// Euler angles come back exactly as given, so -30 stays -30, where Unity returns them
        /// within 0 to 360 (330).
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            float sector = H * 6 % 6;
            int i = (int)sector;
            float f = sector - i;
            float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
            switch (i)
            {
                case 0: return new Color(V, t, p);
                case 1: return new Color(q, V, p);
                case 2: return new Color(p, V, t);
                case 3: return new Color(p, q, V);
                case 4: return new Color(t, p, V);
                default: return new Color(V, p, q);
            }
        }
    }

    public class Material
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class Camera : Component
    {
    }
}
