// Stand-in for the Unity engine: objects, game objects, components, transforms and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum HideFlags { HideAndDontSave = 61, DontSave = 52 }

    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name = "";
        internal bool m_dead;

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public HideFlags hideFlags { get; set; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_dead); }
        public override int GetHashCode() { return m_id; }

        internal virtual bool Dead { get { return m_dead; } }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Dead; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object o) { EngineHost.Destroy(o, 0f); }
        public static void Destroy(Object o, float t) { EngineHost.Destroy(o, t); }
        public static void DestroyImmediate(Object o) { EngineHost.DestroyNow(o); }
        /// <summary>
        /// This stub ignores allowDestroyingAssets, so an asset is destroyed here without the error
        /// Unity logs when that flag is false.
        /// </summary>
        public static void DestroyImmediate(Object o, bool allowDestroyingAssets) { EngineHost.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
            if (go != null)
            {
                // Unity only keeps root objects this way; for an object under a parent it logs a
                // warning and keeps nothing. This stub marks the root instead, so the call still
                // keeps a child's whole tree.
                go.transform.root.gameObject.m_keep = true;
            }
        }

        public static Object Instantiate(Object original) { return EngineHost.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }

        public static Object FindObjectOfType(Type t)
        {
            foreach (Object o in EngineHost.FindAll(t, true))
            {
                return o;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type t) { return EngineHost.FindAll(t, true).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.FindAll(typeof(T), true).ConvertAll(o => (T)o).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_comps = new List<Component>();
        internal bool m_active = true;
        internal bool m_keep;
        internal bool m_asset, m_made, m_sealed;
        internal string m_prefab;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_asset = asset;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_comps.Add(m_transform);
            EngineHost.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy)
            {
                EngineHost.ActiveChanged(this, value);
            }
        }

        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform))
            {
                return m_transform;
            }
            Component c = (Component)Activator.CreateInstance(t, true);
            c.m_go = this;
            m_comps.Add(c);
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new Type[] { r.m_Type0, r.m_Type1 })
                {
                    if (need != null && Find(need) == null)
                    {
                        AddComponent(need);
                    }
                }
            }
            EngineHost.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(EngineHost.ResolveType(className)); }

        internal Component Find(Type t)
        {
            foreach (Component c in m_comps)
            {
                if (t.IsInstanceOfType(c) && !c.m_dead)
                {
                    return c;
                }
            }
            return null;
        }

        // A component that the object lacks is added (prefabs are missing), unless it cannot be made,
        // is a script that only a scene places, or one that the prefab it stands in places elsewhere.
        public Component GetComponent(Type t)
        {
            Component c = Find(t);
            // Unity's GetComponent never adds a component: it returns null when the object has
            // none of that type.
            if (c == null && !t.IsAbstract && !t.IsInterface && typeof(Component).IsAssignableFrom(t) && !m_dead && !EngineHost.SceneOnly(t) && !EngineHost.PrefabPlaces(this, t))
            {
                c = AddComponent(t);
                if (m_asset)
                {
                    EngineHost.SetPrefabFields(this, t);
                }
                if (c is Animation)
                {
                    // A prefab's animation holds its clip: a blank one here.
                    ((Animation)c).clip = new AnimationClip { name = name };
                }
            }
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return GetComponent(EngineHost.ResolveType(type)); }
        public T[] GetComponents<T>() { return m_transform.GetComponents<T>(); }
        public Component[] GetComponents(Type t) { return m_transform.GetComponents(t); }
        public T GetComponentInChildren<T>() { return m_transform.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_transform.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t) { return m_transform.GetComponentInChildren(t); }
        public T[] GetComponentsInChildren<T>() { return m_transform.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_transform.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_transform.GetComponentsInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return m_transform.GetComponentInParent<T>(); }

        public void SendMessage(string method) { m_transform.SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { m_transform.SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, SendMessageOptions options) { m_transform.SendMessage(method, null, options); }
        public void SendMessage(string method, object value, SendMessageOptions options) { m_transform.SendMessage(method, value, options); }
        public void SendMessageUpwards(string method) { m_transform.SendMessageUpwards(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string method, object value) { m_transform.SendMessageUpwards(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string method, SendMessageOptions options) { m_transform.SendMessageUpwards(method, null, options); }
        public void SendMessageUpwards(string method, object value, SendMessageOptions options) { m_transform.SendMessageUpwards(method, value, options); }
        public void BroadcastMessage(string method) { m_transform.BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, object value) { m_transform.BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, SendMessageOptions options) { m_transform.BroadcastMessage(method, null, options); }
        public void BroadcastMessage(string method, object value, SendMessageOptions options) { m_transform.BroadcastMessage(method, value, options); }

        public static GameObject Find(string path) { return EngineHost.FindObject(path, true); }
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.Objects())
            {
                // An undefined tag gives null here, unlike Unity, which throws.
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        internal override bool Dead { get { return m_dead || m_go == null || m_go.m_dead; } }

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public override string name { get { return m_go.name; } set { m_go.name = value; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

        public Component GetComponent(Type t) { return m_go.GetComponent(t); }
        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_go.GetComponent(type); }
        public Component[] GetComponents(Type t) { return m_go.m_comps.FindAll(c => t.IsInstanceOfType(c) && !c.m_dead).ToArray(); }
        public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }

        public Component[] GetComponentsInChildren(Type t, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            Collect(transform, t, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(Transform tr, Type t, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !tr.gameObject.activeInHierarchy)
            {
                return;
            }
            list.AddRange(tr.GetComponents(t));
            foreach (Transform c in tr.m_children.ToArray())
            {
                Collect(c, t, includeInactive, list);
            }
        }
        public Component[] GetComponentsInChildren(Type t) { return GetComponentsInChildren(t, false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public Component GetComponentInChildren(Type t)
        {
            Component[] all = GetComponentsInChildren(t, false);
            return all.Length > 0 ? all[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                // Unity's GetComponentInParent skips inactive objects by default, but this loop
                // does not check whether an object is active. Because it calls Find rather than
                // GetComponent, it never adds a component that is missing.
                Component c = t.gameObject.Find(typeof(T));
                if (c != null)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            if (!EngineHost.Send(m_go, method, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + method + " has no receiver!");
            }
        }
        public void SendMessageUpwards(string method, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                got |= EngineHost.Send(t.gameObject, method, value);
            }
            if (!got && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + method + " has no receiver!");
            }
        }
        public void SendMessageUpwards(string method) { SendMessageUpwards(method, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string method, object value) { SendMessageUpwards(method, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string method, SendMessageOptions options) { SendMessageUpwards(method, null, options); }
        public void BroadcastMessage(string method, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                got |= EngineHost.Send(t.gameObject, method, value);
            }
            if (!got && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + method + " has no receiver!");
            }
        }
        public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    bool was = isActiveAndEnabled;
                    m_enabled = value;
                    if (was != isActiveAndEnabled)
                    {
                        EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started, m_awoken;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
        public Coroutine StartCoroutine(string method, object value)
        {
            MethodInfo m = EngineHost.Method(GetType(), method, value != null);
            return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, value != null ? new object[] { value } : null));
        }

        public void Invoke(string method, float time) { EngineHost.AddInvoke(this, method, time); }
        public void CancelInvoke(string method) { EngineHost.CancelInvoke(this, method); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_until;
        internal int m_frame = -1;
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { Vector3 d = Vector3.Normalize(value); rotation = Quaternion.Euler(-Mathf.Asin(d.y) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f); }
        }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null)
            {
                p = m_parent.InverseTransformPoint(p);
            }
            Vector3 v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public void Translate(Vector3 d) { position += TransformDirection(d); }
        public void Rotate(Vector3 euler) { m_localRotation = m_localRotation * Quaternion.Euler(euler); }
        public void LookAt(Vector3 target) { forward = target - position; }
        public void LookAt(Transform target) { LookAt(target.position); }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent))
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
                gameObject.m_asset = p.gameObject.m_asset;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (was != gameObject.activeInHierarchy)
            {
                EngineHost.ActiveChanged(gameObject, !was);
            }
        }
        public Transform GetChild(int i) { return m_children[i]; }

        // A child path that is not there is created (prefabs are missing), but not under a camera:
        // the game puts its windows there itself and looks first whether they stand.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = t.Child(part);
                if (next == null)
                {
                    // None under a camera or an object whose children the prefab names, no "(Clone)" (only Instantiate makes
                    // one), and at most 64 made up under one object, so that a loop looking for numbered children until one is missing ends.
                    if (t.gameObject.m_sealed || part.EndsWith("(Clone)") || t.gameObject.Find(typeof(Camera)) != null || t.m_children.FindAll(c => c.gameObject.m_made).Count >= 64)
                    {
                        return null;
                    }
                    // Unity's Transform.Find returns null for any missing child and never creates
                    // one.
                    next = new GameObject(part, t.gameObject.m_asset).transform;
                    next.gameObject.m_made = true;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        // A child that Find made up gives way to a real one of the same name.
        internal Transform Child(string name)
        {
            Transform made = null;
            foreach (Transform c in m_children)
            {
                if (c.name == name && !c.Dead)
                {
                    if (!c.gameObject.m_made)
                    {
                        return c;
                    }
                    made = made ?? c;
                }
            }
            return made;
        }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }
}
