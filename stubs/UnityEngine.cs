// Stand-in for the Unity engine, which no registry serves: only the members these scripts call, and
// the player loop that runs them (EngineLoop), driven by the host in example/ and by the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = (object)a == null || a.destroyed, bIsNull = (object)b == null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unity puts off the actual destruction until after the current Update loop and calls
        /// OnDisable and OnDestroy, while here the object and its subtree are marked destroyed at
        /// once and no message is sent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                if ((object)obj != null) obj.destroyed = true;
                return;
            }
            go.destroyed = true;
            EngineLoop.objects.Remove(go);
            foreach (Component component in go.components) component.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original, parent, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Copy(original, null, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Copy(original, parent, position, rotation);
        }

        // Copies the object's tree with its components, then points every copied field that
        // referred into the original tree at its copy.
        static T Copy<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, copies);
            copy.name = source.name + "(Clone)";
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = field.GetValue(component) as Object;
                        if ((object)value != null && copies.ContainsKey(value)) field.SetValue(component, copies[value]);
                    }
                }
            }
            copy.transform.parent = parent;
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            EngineLoop.Wake(copy);
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                // Unity copies only serialized fields when it instantiates, while this memberwise
                // clone copies every field, private and unserialized ones too.
                Component clone = (Component)component.MemberwiseClone();
                clone.awoken = clone.started = false;
                clone.owner = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copies).transform.parent = copy.transform;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; }
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform { owner = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        /// <summary>
        /// Unity sends OnEnable and OnDisable when activity changes, while this stub sends neither
        /// and calls only Awake, on components not yet awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) EngineLoop.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { owner = this };
            components.Add(component);
            if (activeInHierarchy) EngineLoop.Awake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        // As in Unity, only components on objects active in the hierarchy are found.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null) break;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// This is a plain field, so moving a parent does not move its children, unlike Unity,
        /// where position is in world space and follows the parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public Quaternion localRotation
        {
            get { return parent == null ? rotation : Quaternion.Inverse(parent.rotation) * rotation; }
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(Tuple.Create(this, methodName, Time.time + time));
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // Unity returns the first enabled camera tagged MainCamera, while this stub takes the
            // first Camera component of any object, whatever its tag or state.
            get { return EngineLoop.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public class Animator : Behaviour
    {
        // The last trigger set, so that a run can read what the animation was told to play.
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Font : Object { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored here, while Unity's AddComponent also adds the component
        /// this attribute names if it is missing.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed string for every run, where Unity gives an identifier for the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
    }

    public enum SystemLanguage { Arabic, English }

    public static class Application
    {
        public static SystemLanguage systemLanguage = DeviceLanguage();

        public static SystemLanguage DeviceLanguage()
        {
            string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
            // Only Arabic or English is chosen, from the LANG variable, while Unity reports the
            // operating system's language from many more values.
            return lang.StartsWith("ar") ? SystemLanguage.Arabic : SystemLanguage.English;
        }

        // Stands for the browser: prints the address that it would open.
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    // Stands for the mouse: the axes that the host sets for one frame.
    public static class Input
    {
        internal static float mouseX, mouseY;
        public static float GetAxis(string axisName)
        {
            // Any other axis name gives 0 here, where Unity throws for an axis not set up in the
            // input manager.
            return axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;
        }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        // Unity's order: z first, then x, then y, in degrees.
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
        }

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                double sinX = Math.Max(-1.0, Math.Min(1.0, -2.0 * (y * z - w * x)));
                double ex = Math.Asin(sinX);
                double ey = Math.Atan2(2.0 * (x * z + w * y), 1.0 - 2.0 * (x * x + y * y));
                double ez = Math.Atan2(2.0 * (x * y + w * z), 1.0 - 2.0 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double radians)
        {
            double degrees = radians * 180.0 / Math.PI;
            return (float)(degrees < 0 ? degrees + 360.0 : degrees);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1f : 1f;
            Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
    }

    // Public fields only, as Unity's; fields that point at engine objects are left out.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!typeof(Object).IsAssignableFrom(field.FieldType)) fields[field.Name] = field.GetValue(obj);
            return JsonSerializer.Serialize(fields, options);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    FieldInfo field = objectToOverwrite.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null) field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, options));
                }
            }
        }
    }

    /// <summary>
    /// The host's side of the stand-in: runs frames as Unity's player loop does (Start before a
    /// behaviour's first Update, Update for enabled behaviours on objects active in the hierarchy,
    /// then the Invokes that are due), and ends play.
    /// </summary>
    public static class EngineLoop
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();

        public static void Frame(float deltaTime, float mouseX = 0f, float mouseY = 0f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.mouseX = mouseX;
            Input.mouseY = mouseY;
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.started || !IsRunning(behaviour)) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Running())
                if (behaviour.started && IsRunning(behaviour)) Call(behaviour, "Update");
            foreach (var due in invokes.Where(i => i.Item3 <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.Item1 != null) Call(due.Item1, due.Item2);
            }
            Input.mouseX = Input.mouseY = 0f;
        }

        // Destroys everything, persistent objects too, so that the next scene starts afresh.
        public static void EndPlay()
        {
            foreach (GameObject go in objects.ToArray()) Object.Destroy(go);
            invokes.Clear();
            Time.time = 0f;
            SceneManagement.SceneManager.loadedScene = 0;
        }

        static List<MonoBehaviour> Running()
        {
            return objects.ToList().SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(IsRunning).ToList();
        }

        static bool IsRunning(MonoBehaviour behaviour)
        {
            return behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component component in go.components.ToArray()) Awake(component);
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void Awake(Component component)
        {
            if (component.awoken || component.destroyed) return;
            component.awoken = true;
            Call(component, "Awake");
        }

        static void Call(Component component, string methodName)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                // The behaviour's exception escapes the whole frame here, where Unity logs it and
                // goes on with the other behaviours.
                try { method.Invoke(component, null); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int loadedScene;

        // Loads at once: every object not marked DontDestroyOnLoad goes.
        public static void LoadScene(int sceneBuildIndex)
        {
            loadedScene = sceneBuildIndex;
            // Unity completes the load in the next frame and then builds the new scene's objects,
            // while here the old roots go at once and nothing new is made.
            foreach (GameObject go in EngineLoop.objects.Where(o => o.transform.parent == null && !o.persistent).ToList())
                Object.Destroy(go);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Font font;
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
        /// <summary>
        /// The color defaults to transparent black here, where Unity's Graphic.color starts white.
        /// </summary>
        public Color color;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value = 1f;
    }

    public class ScrollRect : MonoBehaviour
    {
        public Scrollbar verticalScrollbar;
    }

    public class LayoutElement : MonoBehaviour
    {
        public bool ignoreLayout;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
