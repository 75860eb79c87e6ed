// Stand-in for UnityEngine: GameObject (hierarchy, active state, tag, layer, components, Find, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // While above 0, new objects are built outside the scene (prefab assets, clones being made).
        internal static int assetDepth;
        internal bool inScene, keep;
        bool active = true;
        internal readonly List<Component> components = new List<Component>();
        readonly Transform trans;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            Attach(trans);
            if (assetDepth == 0) { inScene = true; EngineHost.objects.Add(this); }
        }

        public Transform transform { get { return trans; } }
        /// <summary>
        /// Any string is kept as a tag here, while Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as a layer here, while Unity allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && ((object)trans.parentT == null || trans.parentT.gameObject.activeInHierarchy); }
        }

        internal void SetActiveRaw(bool value) { active = value; }
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            ActiveChanged(was);
        }

        internal void ActiveChanged(bool was)
        {
            if (!inScene || destroyed) return;
            bool now = activeInHierarchy;
            if (now && !was) Activate();
            else if (was && !now) Deactivate();
        }

        internal void Activate()
        {
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour) ((MonoBehaviour)c).Wake();
            foreach (Transform t in trans.children.ToArray()) if (t.gameObject.activeSelf && activeInHierarchy) t.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour) ((MonoBehaviour)c).Sleep();
            foreach (Transform t in trans.children.ToArray()) if (t.gameObject.activeSelf) t.gameObject.Deactivate();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform t in trans.children.ToArray()) t.gameObject.DestroyNow();
            for (int i = components.Count - 1; i > 0; i--) components[i].DestroyNow();
            destroyed = true;
            trans.destroyed = true;
            trans.SetParent(null, false);
            EngineHost.objects.Remove(this);
        }

        // Find by name, or by path "a/b" ("/a/b" from a root); active objects only.
        public static GameObject Find(string name)
        {
            foreach (GameObject g in FindAll(name)) return g;
            return null;
        }

        // Every match, in order, found as the caller walks them.
        internal static IEnumerable<GameObject> FindAll(string name)
        {
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || go.name != first || !go.activeInHierarchy || (rooted && (object)go.trans.parentT != null)) continue;
                Transform t = slash < 0 ? go.trans : go.trans.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) yield return t.gameObject;
            }
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in rc.types)
                    if (r != null && !r.IsAbstract && GetComponent(r) == null) AddComponent(r);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (inScene && (object)mb != null)
            {
                EngineHost.behaviours.Add(mb);
                mb.Wake();
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform t in g.trans.children) Collect(t.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        // Calls the method (public or not, no parameter or one) on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = FindMessage(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                EngineHost.Invoke((MonoBehaviour)c, m, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static MethodInfo FindMessage(Type type, string methodName, object value)
        {
            MethodInfo none = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                    if (ps.Length == 0 && none == null) none = m;
                }
            return none;
        }
    }
}
