// Stand-in for the Unity engine: the host that drives it (the start and the tests use it).
// RegisterScene(scene, scripts...) names the scripts a scene creates, by type name (resolved by
// reflection), each on an object named after it or on the object path before a ':'
// ("logicRoot:logoState"); "path:type.field=value" sets a field as the scene holds it (value: an
// object path, for an object or its component, else the text; a property takes numbers, "x,y,z" for a
// vector); the scene's scripts wake after its
// fields are set. LoadScene(scene) opens it and returns the scripts not found;
// Frame()/Frames(n) run frames; Find(path) looks an object up by its names joined with '/';
// Tree(path) prints objects and the text of their `text` components; Reset() clears objects,
// scenes, time and prefs (tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStep = 0.05f;
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<CInvoke> s_invokes = new List<CInvoke>();
        static readonly List<Object> s_destroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_destroyLater = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, string[]> s_scenes = new Dictionary<string, string[]>();
        static readonly Dictionary<string, string[]> s_prefabs = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> s_inactivePrefabs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static bool s_inFrame;
        static List<MonoBehaviour> s_waking;
        static string s_pendingScene;
        static AsyncOperation s_pendingOp;
        internal static float s_time, s_levelTime;
        internal static int s_frame;
        internal static string s_level = "";

        class CInvoke
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_time;
        }

        public static void RegisterScene(string sceneName, params string[] scriptTypeNames)
        {
            s_scenes[sceneName] = scriptTypeNames;
            s_sceneOnly.Clear();
        }

        // The game's scripts that a scene places and no prefab holds stand only where the scene put them:
        // GetComponent adds none elsewhere (a search for the top bar's gold window gave every window one).
        static readonly Dictionary<Type, bool> s_sceneOnly = new Dictionary<Type, bool>();
        internal static bool SceneOnly(Type t)
        {
            bool only;
            if (!s_sceneOnly.TryGetValue(t, out only))
            {
                Func<IEnumerable<string[]>, bool> holds = lists => lists.Any(l => l.Any(s => ScriptType(s) == t.Name));
                s_sceneOnly[t] = only = t.Assembly.GetName().Name == "ZaldaDor" && holds(s_scenes.Values) && !holds(s_prefabs.Values);
            }
            return only;
        }

        static string ScriptType(string s)
        {
            int colon = s.IndexOf(':'), eq = s.IndexOf('=');
            return eq < 0 ? s.Substring(colon + 1) : s.Substring(colon + 1, s.LastIndexOf('.', eq) - colon - 1);
        }

        // A game script that the prefab an object stands in places (on other objects of it).
        internal static bool PrefabPlaces(GameObject go, Type t)
        {
            Transform p = go.transform;
            while (p != null && p.gameObject.m_prefab == null)
            {
                p = p.m_parent;
            }
            string[] scripts;
            return p != null && t.Assembly.GetName().Name == "ZaldaDor" && s_prefabs.TryGetValue(p.gameObject.m_prefab, out scripts) && scripts.Any(s => ScriptType(s) == t.Name);
        }

        // What a prefab holds, as a scene's scripts, its paths starting with the prefab's name (any case, as resource paths are lowered); each instance gets them.
        public static void RegisterPrefab(string prefabName, params string[] scriptTypeNames)
        {
            s_prefabs[prefabName] = scriptTypeNames;
            s_sceneOnly.Clear();
        }

        // A prefab's own component read on the prefab itself (not a copy) gets the fields the prefab sets on its root, as a
        // list view reads its rows' length from its row prefab.
        internal static void SetPrefabFields(GameObject asset, Type t)
        {
            string[] scripts;
            if (s_prefabs.TryGetValue(asset.name, out scripts))
            {
                Build(scripts.Where(s => s.StartsWith(asset.name + ":" + t.Name + ".", StringComparison.OrdinalIgnoreCase)).ToArray(), p => asset);
            }
        }

        // A prefab saved inactive: its copies wake when the game activates them (after their page init).
        public static void RegisterInactivePrefab(string prefabName, params string[] scriptTypeNames)
        {
            RegisterPrefab(prefabName, scriptTypeNames);
            s_inactivePrefabs.Add(prefabName);
        }

        // Opens a scene now (or at the end of the running frame); returns the scripts it could not find.
        public static List<string> LoadScene(string name)
        {
            s_pendingScene = name;
            // Outside a frame the scene opens at once, and inside one it opens at that frame's
            // end; Unity's SceneManager.LoadScene finishes loading only in the next frame.
            return s_inFrame ? new List<string>() : DoLoad();
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            s_pendingScene = name;
            s_pendingOp = new AsyncOperation();
            return s_pendingOp;
        }

        static List<string> DoLoad()
        {
            string name = s_pendingScene;
            AsyncOperation op = s_pendingOp;
            s_pendingScene = null;
            s_pendingOp = null;
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.m_parent == null && !go.m_keep && !go.m_asset)
                {
                    DestroyNow(go);
                }
            }
            s_level = name;
            s_levelTime = s_time;
            string[] scripts;
            s_scenes.TryGetValue(name, out scripts);
            List<string> missing = Build(scripts, ScenePath);
            if (op != null)
            {
                op.m_done = true;
            }
            foreach (MonoBehaviour b in s_scripts.ToArray())
            {
                // The index passed to OnLevelWasLoaded is the scene's place among the registered
                // scenes, not a build-settings index as in Unity.
                Call(b, "OnLevelWasLoaded", SceneIndex(name));
            }
            return missing;
        }

        // Creates a scene's or a prefab's scripts on the objects at their paths, sets their fields (of the
        // last one of that type), then wakes them.
        static List<string> Build(string[] scripts, Func<string, GameObject> at)
        {
            List<string> missing = new List<string>();
            List<MonoBehaviour> outer = s_waking;
            s_waking = new List<MonoBehaviour>();
            foreach (string s in scripts ?? new string[0])
            {
                int colon = s.IndexOf(':'), eq = s.IndexOf('=');
                string type = ScriptType(s);
                string path = colon < 0 ? type : s.Substring(0, colon);
                if (type == "GameObject")
                {
                    // A child the prefab saves inactive ("PATH:GameObject.activeSelf=false").
                    at(path).m_active = s.Substring(eq + 1) != "false";
                    continue;
                }
                Type t = ResolveType(type);
                if (t == null)
                {
                    // The scene's object stands without its script, as with a missing script in the engine.
                    at(path);
                    if (!missing.Contains(type))
                    {
                        missing.Add(type);
                    }
                    continue;
                }
                GameObject go = at(path);
                if (eq < 0)
                {
                    go.AddComponent(t);
                    continue;
                }
                string value = s.Substring(eq + 1), member = s.Substring(colon + type.Length + 2, eq - colon - type.Length - 2);
                FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null && member == "childCount")
                {
                    // A prefab's numbered children ("Transform.childCount=8": 1..8) and no others.
                    for (int i = 1; i <= int.Parse(value); i++)
                    {
                        at(path + "/" + i);
                    }
                    go.m_sealed = true;
                    continue;
                }
                if (f == null || f.FieldType == typeof(Vector4) || f.FieldType == typeof(float))
                {
                    // A layout value ("Transform.localScale=600,1,1", "UIPanel.clipRange=0,0,900,900", "DMListViewItem.m_ActiveLength=24").
                    PropertyInfo p = t.GetProperty(member);
                    float[] n = value.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    if (f != null)
                    {
                        f.SetValue(go.GetComponent(t), f.FieldType == typeof(float) ? (object)n[0] : new Vector4(n[0], n[1], n[2], n[3]));
                        continue;
                    }
                    p.SetValue(go.GetComponent(t), p.PropertyType == typeof(Vector3) ? new Vector3(n[0], n[1], n[2]) : (object)n[0]);
                    continue;
                }
                // Texts: a text, a list of texts ("a,b"), an enum's name, a yes or no ("true"); else an object's path.
                GameObject v = f.FieldType == typeof(string) || f.FieldType == typeof(string[]) || f.FieldType.IsEnum || f.FieldType == typeof(bool) ? null : at(value);
                Component[] all = go.GetComponents(t);
                f.SetValue(all.Length > 0 ? all[all.Length - 1] : go.GetComponent(t), v == null ? (f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value)
                    : f.FieldType == typeof(string[]) ? value.Split(',') : f.FieldType == typeof(bool) ? bool.Parse(value) : (object)value)
                    : f.FieldType == typeof(GameObject) ? v : (object)v.GetComponent(f.FieldType));
            }
            List<MonoBehaviour> waking = s_waking;
            s_waking = outer;
            foreach (MonoBehaviour b in waking)
            {
                Wake(b);
            }
            return missing;
        }

        internal static int SceneIndex(string name) { return s_scenes.Keys.ToList().IndexOf(name); }

        public static Type ResolveType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            s_inFrame = true;
            try
            {
                foreach (MonoBehaviour b in s_scripts.ToArray())
                {
                    if (!b.m_started && b.isActiveAndEnabled && !b.Dead)
                    {
                        b.m_started = true;
                        Call(b, "Start");
                    }
                }
                // Each frame runs FixedUpdate exactly once, before Update, and time then moves by
                // a fixed FrameStep scaled by Time.timeScale; Unity runs FixedUpdate zero or more
                // times a frame on its own fixed step and measures real frame time.
                Each("FixedUpdate");
                Each("Update");
                foreach (Coroutine c in s_coroutines.ToArray())
                {
                    Step(c);
                }
                foreach (CInvoke i in s_invokes.ToArray())
                {
                    if (i.m_time <= s_time && s_invokes.Remove(i))
                    {
                        if (!i.m_owner.Dead)
                        {
                            Call(i.m_owner, i.m_method);
                        }
                    }
                }
                Each("LateUpdate");
            }
            finally
            {
                s_inFrame = false;
            }
            foreach (KeyValuePair<Object, float> d in s_destroyLater.ToArray())
            {
                if (d.Value <= s_time)
                {
                    s_destroyLater.Remove(d);
                    s_destroy.Add(d.Key);
                }
            }
            Flush();
            if (s_pendingScene != null)
            {
                DoLoad();
            }
            s_frame++;
            s_time += FrameStep * Time.timeScale;
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour b in s_scripts.ToArray())
            {
                if (b.m_started && b.isActiveAndEnabled && !b.Dead)
                {
                    Call(b, method);
                }
            }
        }

        public static GameObject Find(string path) { return FindObject(path, false); }

        internal static GameObject FindObject(string path, bool activeOnly)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in s_objects)
            {
                if (go.name != parts[0] || go.m_asset || go.m_dead || (activeOnly && !go.activeInHierarchy))
                {
                    continue;
                }
                if (parts.Length == 1 && !path.StartsWith("/"))
                {
                    return go;
                }
                if (go.transform.m_parent != null && path.StartsWith("/"))
                {
                    continue;
                }
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    t = t.Child(parts[i]);
                }
                if (t != null && (!activeOnly || t.gameObject.activeInHierarchy))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        internal static IEnumerable<GameObject> Objects() { return s_objects.Where(g => !g.m_asset && !g.m_dead).ToArray(); }

        internal static List<Object> FindAll(Type t, bool activeOnly)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in Objects())
            {
                if (activeOnly && !go.activeInHierarchy)
                {
                    continue;
                }
                if (t.IsInstanceOfType(go))
                {
                    list.Add(go);
                }
                list.AddRange(go.m_comps.Where(c => t.IsInstanceOfType(c) && !c.m_dead));
            }
            return list;
        }

        // The objects under a path (all roots when null), one a line, with the texts of their components.
        public static string Tree(string path)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                foreach (GameObject go in Objects())
                {
                    if (go.transform.m_parent == null)
                    {
                        Print(go.transform, 0, sb);
                    }
                }
            }
            else
            {
                GameObject go = Find(path);
                if (go != null)
                {
                    Print(go.transform, 0, sb);
                }
            }
            return sb.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            if (!t.gameObject.activeSelf)
            {
                sb.Append(" (inactive)");
            }
            foreach (Component c in t.gameObject.m_comps)
            {
                PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.PropertyType == typeof(string) && !c.m_dead)
                {
                    sb.Append(" \"").Append(p.GetValue(c)).Append('"');
                }
            }
            sb.Append('\n');
            foreach (Transform c in t.m_children.ToArray())
            {
                Print(c, depth + 1, sb);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.m_parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_objects.Clear();
            s_scripts.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroy.Clear();
            s_destroyLater.Clear();
            s_scenes.Clear();
            s_prefabs.Clear();
            s_inactivePrefabs.Clear();
            s_sceneOnly.Clear();
            s_pendingScene = null;
            s_pendingOp = null;
            s_time = s_levelTime = 0f;
            s_frame = 0;
            // A tap of the last run is over (its release frame counted on the old frames).
            Input.SetMouseButton(0, false);
            s_level = "";
            Time.timeScale = 1f;
            PlayerPrefs.DeleteAll();
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static void Added(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || c.m_go.m_asset)
            {
                return;
            }
            s_scripts.Add(b);
            if (s_waking != null)
            {
                s_waking.Add(b);
                return;
            }
            Wake(b);
        }

        // As in the engine, a script on an inactive object wakes when the object becomes active.
        static void Wake(MonoBehaviour b)
        {
            if (!b.gameObject.activeInHierarchy)
            {
                return;
            }
            b.m_awoken = true;
            Call(b, "Awake");
            if (b.isActiveAndEnabled)
            {
                Call(b, "OnEnable");
            }
        }

        // A scene object by path: the root of that name, else a new one; its children as Transform.Find.
        static GameObject ScenePath(string path)
        {
            string[] parts = path.Split(new char[] { '/' }, 2);
            GameObject go = s_objects.Find(g => g.name == parts[0] && g.transform.m_parent == null && !g.m_asset && !g.m_dead) ?? new GameObject(parts[0]);
            return parts.Length > 1 ? go.transform.Find(parts[1]).gameObject : go;
        }

        internal static void ActiveChanged(GameObject go, bool on)
        {
            foreach (Component c in go.GetComponentsInChildren<Behaviour>(true))
            {
                Behaviour b = (Behaviour)c;
                Transform t = b.transform;
                while (t != go.transform && t.gameObject.activeSelf)
                {
                    t = t.m_parent;
                }
                if (on && t == go.transform && b is MonoBehaviour && !((MonoBehaviour)b).m_awoken && s_scripts.Contains((MonoBehaviour)b))
                {
                    Wake((MonoBehaviour)b);
                }
                else if (b.enabled && t == go.transform)
                {
                    Call(b, on ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static MethodInfo Method(Type t, string name, bool withArg)
        {
            string key = t.FullName + ":" + name + ":" + withArg;
            MethodInfo found;
            if (!s_methods.TryGetValue(key, out found))
            {
                for (Type k = t; k != null && found == null; k = k.BaseType)
                {
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == name && (n == 0 || n == 1) && (found == null || (n == 1) == withArg))
                        {
                            found = m;
                        }
                    }
                }
                s_methods[key] = found;
            }
            return found;
        }

        // Calls a script's method by name; a method that returns an enumerator runs as a coroutine.
        internal static bool Call(Component c, string method, object value = null)
        {
            MethodInfo m = Method(c.GetType(), method, value != null);
            if (m == null)
            {
                return false;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator && c is MonoBehaviour)
                {
                    StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static bool Send(GameObject go, string method, object value)
        {
            bool got = false;
            foreach (Component c in go.m_comps.ToArray())
            {
                if (c is MonoBehaviour && !c.m_dead)
                {
                    got |= Call(c, method, value);
                }
            }
            return got;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            object w = c.m_wait;
            if (w is WaitForSeconds)
            {
                return s_time >= c.m_until;
            }
            if (w is WWW)
            {
                return ((WWW)w).isDone;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).m_done;
            }
            // Any other yielded value, WaitForEndOfFrame included, just waits for the next frame's
            // step; in Unity WaitForEndOfFrame resumes later in the same frame.
            return true;
        }

        static void Step(Coroutine c)
        {
            if (c.m_done || c.m_frame == s_frame || !Ready(c))
            {
                return;
            }
            if (ReferenceEquals(c.m_owner, null) || c.m_owner.Dead)
            {
                c.m_done = true;
                s_coroutines.Remove(c);
                return;
            }
            c.m_frame = s_frame;
            c.m_wait = null;
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.m_stack.Clear();
                    c.m_stack.Push(top);
                }
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        c.m_done = true;
                        s_coroutines.Remove(c);
                    }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator)
                {
                    c.m_stack.Push((IEnumerator)cur);
                    continue;
                }
                if (cur is WaitForSeconds)
                {
                    c.m_until = s_time + ((WaitForSeconds)cur).m_Seconds;
                }
                c.m_wait = cur;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            s_invokes.Add(new CInvoke { m_owner = owner, m_method = method, m_time = s_time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.m_owner == owner && i.m_method == method);
        }

        internal static void Destroy(Object o, float t)
        {
            if (ReferenceEquals(o, null))
            {
                return;
            }
            if (t > 0f)
            {
                s_destroyLater.Add(new KeyValuePair<Object, float>(o, s_time + t));
                return;
            }
            s_destroy.Add(o);
            // Outside a running frame a destroy happens at once, unlike Unity, where
            // Object.Destroy always waits until after the current Update loop; inside a frame it
            // waits for the flush at that frame's end.
            if (!s_inFrame)
            {
                Flush();
            }
        }

        static void Flush()
        {
            while (s_destroy.Count > 0)
            {
                Object o = s_destroy[0];
                s_destroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_dead)
            {
                return;
            }
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                foreach (Transform c in go.transform.m_children.ToArray())
                {
                    DestroyNow(c.gameObject);
                }
                foreach (Component c in go.m_comps.ToArray())
                {
                    if (!(c is Transform))
                    {
                        DestroyNow(c);
                    }
                }
                go.m_dead = true;
                go.transform.m_dead = true;
                if (go.transform.m_parent != null)
                {
                    go.transform.m_parent.m_children.Remove(go.transform);
                }
                s_objects.Remove(go);
            }
            else if (comp != null && !(comp is Transform))
            {
                MonoBehaviour b = comp as MonoBehaviour;
                if (b != null && s_scripts.Contains(b))
                {
                    if (b.isActiveAndEnabled)
                    {
                        Call(b, "OnDisable");
                    }
                    // OnDestroy runs here for any registered script, even one whose object never
                    // became active and that never woke; Unity calls OnDestroy only on objects
                    // that were active before.
                    Call(b, "OnDestroy");
                    s_scripts.Remove(b);
                    s_coroutines.RemoveAll(c => c.m_owner == b);
                    s_invokes.RemoveAll(i => i.m_owner == b);
                }
                comp.m_dead = true;
                comp.m_go.m_comps.Remove(comp);
            }
            else
            {
                o.m_dead = true;
            }
        }

        // Instantiate: a copy of an object with its children and components (script fields copied).
        internal static Object Clone(Object original)
        {
            if (original is Component)
            {
                Component c = (Component)original;
                GameObject copy = (GameObject)Clone(c.gameObject);
                return copy.m_comps[c.gameObject.m_comps.IndexOf(c)];
            }
            GameObject go = original as GameObject;
            if (go == null)
            {
                return (Object)typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            }
            GameObject r = CloneTree(go, null);
            string[] scripts;
            if (go.m_asset && s_prefabs.TryGetValue(go.name, out scripts))
            {
                r.m_active = !s_inactivePrefabs.Contains(go.name);
                // A path outside the prefab names an object of the scene the copy opens in (a page's button that tells the UI camera).
                Build(scripts, p => p.Length == go.name.Length ? r : p.StartsWith(go.name + "/", StringComparison.OrdinalIgnoreCase)
                    ? r.transform.Find(p.Substring(go.name.Length + 1)).gameObject : ScenePath(p));
                r.m_prefab = go.name;
            }
            r.name = go.name + "(Clone)";
            return r;
        }

        static GameObject CloneTree(GameObject go, Transform parent)
        {
            GameObject r = new GameObject(go.name, false);
            r.m_active = go.m_active;
            r.layer = go.layer;
            r.tag = go.tag;
            Transform t = r.transform, s = go.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            foreach (Transform c in s.m_children.ToArray())
            {
                CloneTree(c.gameObject, t);
            }
            foreach (Component c in go.m_comps.ToArray())
            {
                if (c is Transform)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = r;
                for (Type k = c.GetType(); k != typeof(MonoBehaviour) && k != typeof(Component) && k != null; k = k.BaseType)
                {
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Delegates are not serialized, so a copy gets none (a listener's onClick stays the original's alone).
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            // Every instance field is copied as it stands, private and
                            // unserialized ones included, and a reference to an object inside the
                            // original still points at the original; Unity's Instantiate copies
                            // serialized fields and remaps references within the copied hierarchy
                            // to the copy.
                            f.SetValue(n, f.GetValue(c));
                        }
                    }
                }
                r.m_comps.Add(n);
            }
            foreach (Component c in r.m_comps.ToArray())
            {
                Added(c);
            }
            return r;
        }

        // The data folder: $ZALDADOR_DATA, else `data/` beside ZaldaDor.sln above the program or the working folder.
        public static string DataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    s_dataPath = Environment.GetEnvironmentVariable("ZALDADOR_DATA");
                    foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    {
                        for (DirectoryInfo d = new DirectoryInfo(start); s_dataPath == null && d != null; d = d.Parent)
                        {
                            if (File.Exists(Path.Combine(d.FullName, "ZaldaDor.sln")))
                            {
                                s_dataPath = Path.Combine(d.FullName, "data");
                            }
                        }
                    }
                }
                return s_dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
            }
        }
        static string s_dataPath;

        // A data file for an asset path, with or without its extension (case does not matter).
        internal static string DataFile(string path)
        {
            string dir = DataPath;
            string full = Path.Combine(dir, path);
            if (File.Exists(full))
            {
                return full;
            }
            string want = path.Replace('\\', '/').TrimStart('/').ToLowerInvariant();
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string f in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = Path.GetRelativePath(dir, f).Replace('\\', '/').ToLowerInvariant();
                int dot = rel.LastIndexOf('.');
                if (rel == want || (dot > rel.LastIndexOf('/') && rel.Substring(0, dot) == want))
                {
                    return f;
                }
            }
            return null;
        }

        // Any asset load: text from data/, blank art, or a blank prefab named after the path.
        internal static Object LoadAsset(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            type = type ?? typeof(Object);
            string name = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
            if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))
            {
                string file = DataFile(path);
                if (file != null)
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }
            if (type == typeof(Object) && ("/" + path.Replace('\\', '/')).ToLowerInvariant().Contains("/anim/"))
            {
                // A clip of an anim folder: a blank clip, as art is.
                return new AnimationClip { name = name };
            }
            if (type == typeof(Object) && (path.Replace('\\', '/').ToLowerInvariant().StartsWith("texture/") || name.ToLowerInvariant() == "icon"))
            {
                // An icon or texture folder holds pictures.
                type = typeof(Texture2D);
            }
            if (type == typeof(Object) && System.Text.RegularExpressions.Regex.IsMatch(path.Replace('\\', '/').ToLowerInvariant(), "^(midi|sound)/"))
            {
                // The Midi and Sound folders hold sounds.
                type = typeof(AudioClip);
            }
            // Every load of such a path makes a new blank object, and a path that names nothing
            // still gives one; Unity's Resources.Load returns null for a missing asset and the
            // same object on repeated loads.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // Loads ignore case, as the engine's do; a registered prefab keeps its own name.
                GameObject go = new GameObject(s_prefabs.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)) ?? name, true);
                return type == typeof(Object) || type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
            }
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            if (o is AudioClip && path.Replace('\\', '/').ToLowerInvariant().StartsWith("sound/"))
            {
                // A blank song plays a second, so its end comes in a later frame.
                ((AudioClip)o).length = 1f;
            }
            return o;
        }
    }
}
