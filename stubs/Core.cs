// Stand-in for the Unity engine's object model, frame loop, time, input, logging and script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// The ID here is an identity hash code. Unity's instance IDs are unique among live
        /// objects, but in this stub two objects can share one.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
        public override int GetHashCode() { return GetInstanceID(); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// This stub ignores the delay t and destroys the object at the end of the current frame.
        /// Unity waits t seconds before destroying it.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj && !Loop.pendingDestroy.Contains(obj)) Loop.pendingDestroy.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null, false); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original, null, false);
            Transform t = clone is GameObject g ? g.transform : ((Component)(Object)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Cloner.CloneTree(source, parent, worldPositionStays);
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.GetComponent(original.GetType());
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }


        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Loop.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && c) found.Add(c);
            }
            return found.ToArray();
        }

        internal object NewInstance() { return Activator.CreateInstance(GetType(), true); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        int layerIndex;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            this.components.Add(t);
            transform = t;
            Loop.objects.Add(this);
            foreach (Type c in components) AddComponent(c);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// This stub accepts any string as a tag. Unity throws when a tag that is not defined in
        /// its tag list is assigned.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        public int layer { get { return layerIndex; } set { layerIndex = value; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag) { return tagName == tag; }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) Loop.Deactivate(this);
            active = value;
            if (value && activeInHierarchy) Loop.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (need != null && !need.IsAbstract && GetComponent(need) == null) AddComponent(need);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Serializer.Fill(c, 0);
            components.Add(c);
            Loop.Attached(c);
            if (activeInHierarchy) Loop.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => c is T && c).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive, true);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive, bool self)
        {
            if (!self && !includeInactive && !go.activeSelf) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, found, includeInactive, false);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Split(new[] { '/' }, 2);
                GameObject root = Loop.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                Transform found = root ? root.transform.Find(parts[1]) : null;
                return found && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return Loop.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Loop.objects.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour m)
                {
                    if (value && m.awoken) Loop.Send(m, "OnEnable");
                    else if (!value) Loop.Send(m, "OnDisable");
                }
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return co;
            }
            Loop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Loop.coroutines) if (co.owner == this && ReferenceEquals(co.routine, routine)) co.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Loop.coroutines) if (co.owner == this) co.done = true;
        }


        public void Invoke(string methodName, float time)
        {
            Loop.invokes.Add(new Loop.PendingInvoke { owner = this, method = methodName, at = Time.time + time });
        }

        public bool IsInvoking(string methodName) { return Loop.invokes.Any(i => i.owner == this && i.method == methodName); }
        public void CancelInvoke(string methodName) { Loop.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal float waitUntil;
        internal Coroutine waitFor;
        internal int steppedFrame = -1;

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitFor = null;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Loop.Error(e); more = false; }
            if (!more) { done = true; return; }
            object current = routine.Current;
            if (current is WaitForSeconds w) waitUntil = Time.time + w.seconds;
            else if (current is Coroutine c) waitFor = c;
            else if (current is IEnumerator nested) waitFor = owner.StartCoroutine(nested);
        }

        internal bool Ready()
        {
            if (done || steppedFrame == Time.frameCount) return false;
            if (waitFor != null) return waitFor.done;
            return Time.time >= waitUntil;
        }
    }

    /// <summary>Fills a new component's serialized fields as the engine's serializer does.</summary>
    static class Serializer
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable;
        }

        internal static void Fill(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t, true);
                    Fill(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }
    }

    /// <summary>Clones a hierarchy: new objects, serialized fields copied, references inside the hierarchy remapped.</summary>
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject source, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObjects(source, map);
            Loop.awakeSuspended++;
            try
            {
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                }
            }
            finally { Loop.awakeSuspended--; }
            root.name = source.name + "(Clone)";
            bool wasActive = root.activeSelf;
            root.SetActiveQuiet(false);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            else { root.transform.position = source.transform.position; root.transform.rotation = source.transform.rotation; }
            if (wasActive) root.SetActive(true);
            return root;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActiveQuiet(source.activeSelf);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || !c) continue;
                var clone = (Component)c.NewInstance();
                clone.gameObject = copy;
                copy.components.Add(clone);
                Loop.Attached(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serializer.SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
            for (Type t = from.GetType(); t.Assembly == typeof(Object).Assembly && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // The engine's own components keep all their values in a copy.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).SetEnabledQuiet(b.enabled);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsArray)
            {
                var src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
                return dst;
            }
            if (value is IList list && t.IsGenericType)
            {
                var dst = (IList)Activator.CreateInstance(t);
                foreach (object item in list) dst.Add(CopyValue(item, map));
                return dst;
            }
            if (Serializer.IsSerializableClass(t) || (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace != "UnityEngine"))
            {
                object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Serializer.SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        /// <summary>
        /// This stub multiplies parent and local scales axis by axis and ignores rotation, and
        /// TransformPoint builds on this. With non-uniform scale under a rotated parent, the
        /// results can differ from Unity's full transform matrix; with uniform scales they are the
        /// same.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }


        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>
        /// This stub has no check that stops a transform from becoming a child of itself or of one
        /// of its own descendants. Unity refuses such a parent.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Div(scale.x, p.x), Div(scale.y, p.y), Div(scale.z, p.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) Loop.Deactivate(gameObject);
            else if (!wasActive && isActive) Loop.Activate(gameObject);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }


        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRot = localRot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
    }

    public enum Space { World, Self }

    public static class Time
    {
        /// <summary>
        /// Every frame advances Time.time by this fixed step, and the host may assign these fields.
        /// In Unity, deltaTime is measured for each frame and cannot be assigned.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
        public static int frameCount;
    }

    public static class Application
    {
        /// <summary>
        /// This is always true in the stub. Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Here Quit only prints and sets Loop.quit. Unity ends the player and ignores the call in
        /// the editor.
        /// </summary>
        public static void Quit() { Loop.Print("application: quit"); Loop.quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Loop.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Loop.Print("warning: " + message); }
        public static void LogError(object message) { Loop.errors++; Loop.Print("error: " + message); }
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> previous = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host side: the keys held during the next frame.</summary>
        public static void SetHeld(IEnumerable<KeyCode> keys) { held = new HashSet<KeyCode>(keys); }

        /// <summary>Host side: sets up an axis and its value.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame() { previous = new HashSet<KeyCode>(held); }

        internal static void Reset()
        {
            held.Clear();
            previous.Clear();
            axes.Clear();
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && previous.Contains(key); }

        /// <summary>
        /// This stub returns the value exactly as the host set it, with no smoothing. Unity's input
        /// manager moves keyboard axes toward their target over several frames, by the axis
        /// sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (!axes.TryGetValue(axisName, out float value))
            {
                throw new ArgumentException("Input Axis " + axisName + " is not setup.\n To change the input settings use: Edit -> Settings -> Input");
            }
            return value;
        }

    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// This stub lacks Unity's constructor that takes three types, so m_Type2 is never set
        /// here.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }

    /// <summary>
    /// Host side of the stand-in: the scene registry and the frame loop in the engine's order.
    /// </summary>
    public static class Loop
    {
        internal struct PendingInvoke { public MonoBehaviour owner; public string method; public float at; }

        public static bool quit;
        public static bool echo = true;
        public static int errors;
        public static readonly List<string> lines = new List<string>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int awakeSuspended;
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        public static void Print(string line)
        {
            lines.Add(line);
            if (echo) Console.WriteLine(line);
        }

        internal static void Error(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            errors++;
            string where = (e.StackTrace ?? "").Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.Length > 0) ?? "";
            Print("error: " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        /// <summary>Destroys the whole scene and resets time, input, random and devices.</summary>
        public static void Reset(int seed = 1)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m && m.enabled && m.awoken && m.gameObject.activeInHierarchy) Send(m, "OnDisable");
            }
            foreach (MonoBehaviour m in behaviours.ToArray()) if (m && m.awoken) Send(m, "OnDestroy");
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Physics.ResetContacts();
            Input.Reset();
            SteamVR_Controller.ResetAll();
            Random.InitState(seed);
            Time.time = 0;
            Time.frameCount = 0;
            quit = false;
            errors = 0;
            lines.Clear();
        }

        /// <summary>Runs one frame: Starts, FixedUpdate, physics, Update, coroutines and Invokes, nav agents,
        /// LateUpdate, then the camera messages.</summary>
        public static void Frame()
        {
            if (Time.frameCount > 0) Time.time += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            // Here FixedUpdate runs exactly once per frame, and physics steps once after it. Unity
            // runs it once for each whole fixed step in the elapsed time, which can be several
            // times or none in a frame.
            Broadcast("FixedUpdate");
            Physics.Step();
            Broadcast("Update");
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready() && co.owner && co.owner.gameObject.activeInHierarchy) co.Step();
            }
            coroutines.RemoveAll(c => c.done || !c.owner);
            foreach (PendingInvoke inv in invokes.OrderBy(i => i.at).ToArray())
            {
                if (inv.at > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner) Send(inv.owner, inv.method);
            }
            NavMeshAgent.StepAll();
            Broadcast("LateUpdate");
            // Nothing is drawn here. Each enabled camera's scripts receive only these three
            // messages, while Unity also sends others such as OnRenderImage.
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            {
                if (!cam.enabled) continue;
                foreach (string msg in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
                {
                    foreach (MonoBehaviour m in cam.GetComponents<MonoBehaviour>()) if (m.enabled) Send(m, msg);
                }
            }
            foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
            SteamVR_Controller.EndFrame();
        }

        static void RunStarts()
        {
            bool ran = true;
            while (ran)
            {
                ran = false;
                foreach (MonoBehaviour m in pendingStart.ToArray())
                {
                    if (!m) { pendingStart.Remove(m); continue; }
                    if (!m.enabled || !m.awoken || !m.gameObject.activeInHierarchy) continue;
                    pendingStart.Remove(m);
                    m.started = true;
                    Send(m, "Start");
                    ran = true;
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in behaviours.ToArray())
            {
                if (m && m.started && m.enabled && m.gameObject.activeInHierarchy) Send(m, message);
            }
        }

        /// <summary>Sends a message to every enabled behaviour of an active object.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) if (m.enabled) Send(m, message, arg);
        }

        internal static void Send(MonoBehaviour m, string message, object arg = null)
        {
            MethodInfo method = Find(m.GetType(), message);
            if (method == null) return;
            try
            {
                object result = method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) m.StartCoroutine(routine);
            }
            catch (Exception e) { Error(e); }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod);
            }
            messageCache[(type, name)] = found;
            return found;
        }

        internal static void Attached(Component c)
        {
            if (c is MonoBehaviour m)
            {
                behaviours.Add(m);
                pendingStart.Add(m);
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour m) || m.awoken || awakeSuspended > 0) return;
            m.awoken = true;
            Send(m, "Awake");
            if (m && m.enabled && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour m) || !m) continue;
                if (!m.awoken) Wake(m);
                else if (m.enabled) Send(m, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour m) || !m) continue;
                foreach (Coroutine co in coroutines) if (co.owner == m) co.done = true;
                if (m.enabled && m.awoken) Send(m, "OnDisable");
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Component c) DestroyComponent(c, true);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool single)
        {
            if (c is MonoBehaviour m)
            {
                if (single && m.enabled && m.awoken && m.gameObject.activeInHierarchy) Send(m, "OnDisable");
                if (m.awoken) Send(m, "OnDestroy");
                behaviours.Remove(m);
                coroutines.RemoveAll(co => co.owner == m);
                invokes.RemoveAll(i => i.owner == m);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }
    }

    static class GameObjectExtensions
    {
        internal static void SetActiveQuiet(this GameObject go, bool value)
        {
            typeof(GameObject).GetField("active", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(go, value);
        }

        internal static void SetEnabledQuiet(this Behaviour b, bool value)
        {
            typeof(Behaviour).GetField("isEnabled", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(b, value);
        }
    }
}
