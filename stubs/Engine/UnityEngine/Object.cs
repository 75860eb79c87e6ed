// Stand-in for UnityEngine: Object (name, a destroyed object equals null, Destroy, DestroyImmediate,
// DontDestroyOnLoad, Instantiate with reference remapping, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Destroy takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !EngineHost.destroyQueue.Contains(obj)) EngineHost.destroyQueue.Add(obj);
        }
        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (!IsNull(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject;
            if ((object)go == null && obj is Component) go = ((Component)obj).gameObject;
            if (!IsNull(go)) go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) { return Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        static Object Clone(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // This is a plain field-for-field copy, so arrays, lists and other reference
                // fields stay shared with the original, while Unity builds the copy from the
                // object's serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CloneTree(go, map);
            clone.name = go.name + "(Clone)";
            Cloner.EnterScene(clone);
            return map[original];
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    // Copies an object tree outside the scene, with references inside the tree pointing at the copies.
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject copy;
            GameObject.assetDepth++;
            try { copy = Copy(src, null, map); }
            finally { GameObject.assetDepth--; }
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
            return copy;
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(s.name);
            map[s] = g;
            map[s.transform] = g.transform;
            g.SetActiveRaw(s.activeSelf);
            g.tag = s.tag;
            g.layer = s.layer;
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (Component c in s.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
            }
            foreach (Transform child in s.transform.children) Copy(child.gameObject, g.transform, map);
            return g;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Fields of the component's own classes (not the engine base classes); delegates and dictionaries stay as built.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            // Every instance field is copied here, public or private, while Unity's Instantiate
            // copies only serialized fields, so there a private field without SerializeField keeps
            // the value the new object was built with.
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map, depth));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            Object o = v as Object;
            if ((object)o != null) { Object r; return map.TryGetValue(o, out r) ? r : o; }
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map, depth), i);
                return a;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) l.Add(Remap(e, map, depth));
                return l;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && depth < 7 && !(v is Delegate))
            {
                object c = memberwise.Invoke(v, null);
                CopyFields(v, c, map, depth + 1);
                return c;
            }
            return v;
        }

        // Puts a tree built outside the scene into it: Awake and OnEnable for the active parts.
        internal static void EnterScene(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject g in all)
            {
                g.inScene = true;
                EngineHost.objects.Add(g);
                foreach (Component c in g.components) if (c is MonoBehaviour) EngineHost.behaviours.Add((MonoBehaviour)c);
            }
            if (root.activeInHierarchy) root.Activate();
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform c in g.transform.children) Collect(c.gameObject, all);
        }
    }
}
