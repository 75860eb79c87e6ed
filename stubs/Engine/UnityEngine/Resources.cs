// Stand-in for UnityEngine: Resources (Load from <output>/Resources) and the reader of prefab, scene and asset descriptions.
//
// Description format, one statement a line ('#' starts a comment line, blank lines are skipped):
//   <path>: <Component> <Component> ...   the object at <path> ('.' = root, 'a/b' = child path, made as needed) and the
//                                         components added to it, in order (a simple or namespace-qualified type name)
//   <path>.<Component>.<member> = <value> sets a field or property of that component (root: '.<Component>.<member>');
//                                         '<member>.<member>' reaches into a nested serializable field; a type named
//                                         twice on an object's line makes two components, the second is '<Component>#2'
//   <path>.active|tag|layer = <value>     the object's own state
// Values: string (rest of the line), numbers, bool, enum names, Color "r,g,b[,a]", Vector2/3/4 "x,y[,z[,w]]",
// arrays and lists "a|b|c", "@path" = that object of this description (or its component of the member's type),
// "res:path" = Resources.Load(path), "null" = a reference left unset. An .asset file names a ScriptableObject type on
// its root line instead.
// Blank placeholders: a null serialized field (public or [SerializeField]) of type GameObject or a concrete Component,
// declared by a described game class and not set to null in the description, gets a child named after the field
// carrying that component; arrays and lists of objects get empty ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        // The fields that a description leaves unset ("= null"), by component: they get no placeholder.
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>> unset = new System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>>();
        /// <summary>
        /// Load finds only files with these extensions, tried in this order, and returns the first
        /// whose object fits the asked type; Unity's Resources.Load reaches any asset kind imported
        /// under a Resources folder.
        /// </summary>
        static readonly string[] extensions = { ".prefab", ".asset", ".txt", ".json", ".bytes", ".csv", ".xml", ".png", ".jpg", ".wav", ".ogg", ".mp3" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            foreach (string ext in extensions)
            {
                string file = IgnoringCase(EngineHost.ResourcesPath, path + ext);
                if (file == null) continue;
                Object o;
                if (!cache.TryGetValue(file, out o))
                {
                    string name = Path.GetFileName(path);
                    o = ext == ".prefab" ? Build(File.ReadAllLines(file), name)
                        : ext == ".asset" ? BuildAsset(File.ReadAllLines(file), name) : FromBytes(name, ext, File.ReadAllBytes(file));
                    cache[file] = o;
                }
                if (o != null && type.IsInstanceOfType(o)) return o;
            }
            return null;
        }

        // Resource paths match whatever the case of their letters, as in Unity.
        static string IgnoringCase(string folder, string path)
        {
            foreach (string part in path.Split('/'))
            {
                if (!Directory.Exists(folder)) return null;
                string next = Path.Combine(folder, part);
                if (!File.Exists(next) && !Directory.Exists(next))
                    next = Array.Find(Directory.GetFileSystemEntries(folder), e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
                if (next == null) return null;
                folder = next;
            }
            return File.Exists(folder) ? folder : null;
        }

        /// <summary>
        /// Returns an operation that is already done and frees nothing, so loaded objects stay in
        /// the cache for the whole run, unlike Unity, which unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

        // Text, image and sound files; null for other kinds.
        internal static Object FromBytes(string name, string ext, byte[] data)
        {
            switch (ext.ToLowerInvariant())
            {
                case ".txt": case ".json": case ".bytes": case ".csv": case ".xml": return new TextAsset(name, data);
                case ".png": case ".jpg": case ".jpeg":
                    Texture2D tex = new Texture2D(0, 0) { name = name };
                    tex.LoadImage(data);
                    return tex;
                case ".wav": case ".ogg": case ".mp3": return AudioClip.FromBytes(name, data);
            }
            return null;
        }

        static IEnumerable<string[]> Statements(string[] lines)
        {
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                int colon = line.IndexOf(':');
                if (eq > 0) yield return new string[] { "=", line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim() };
                else if (colon > 0) yield return new string[] { ":", line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim() };
                else Debug.LogError("Unreadable description line: " + line);
            }
        }

        // A GameObject tree outside the scene (a prefab, or a scene root before it enters the scene).
        internal static GameObject Build(string[] lines, string rootName)
        {
            GameObject.assetDepth++;
            try
            {
                GameObject root = new GameObject(rootName);
                List<Component> described = new List<Component>();
                List<string[]> sets = new List<string[]>();
                foreach (string[] st in Statements(lines))
                {
                    if (st[0] == "=") { sets.Add(st); continue; }
                    GameObject g = Node(root, st[1], true);
                    Dictionary<Type, int> seen = new Dictionary<Type, int>();
                    foreach (string typeName in st[2].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Type t = FindType(typeName);
                        if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                        {
                            Debug.LogError("Unknown component '" + typeName + "' in " + rootName);
                            continue;
                        }
                        // A type named twice on one line is two components of that type.
                        int n;
                        seen[t] = n = seen.TryGetValue(t, out n) ? n + 1 : 0;
                        List<Component> have = Of(g, t);
                        described.Add(t == typeof(Transform) ? g.transform : n < have.Count ? have[n] : g.AddComponent(t));
                    }
                }
                foreach (string[] st in sets) Set(root, null, st[1], st[2], rootName);
                foreach (Component c in described) Placeholders(c);
                return root;
            }
            finally { GameObject.assetDepth--; }
        }

        static ScriptableObject BuildAsset(string[] lines, string name)
        {
            ScriptableObject so = null;
            foreach (string[] st in Statements(lines))
            {
                if (st[0] == ":")
                {
                    Type t = FindType(st[2].Trim());
                    if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) { Debug.LogError("Unknown ScriptableObject '" + st[2] + "' in " + name); return null; }
                    so = ScriptableObject.CreateInstance(t);
                    so.name = name;
                }
                else if (so != null) Set(null, so, st[1], st[2], name);
            }
            return so;
        }

        static List<Component> Of(GameObject g, Type t) { return g.components.FindAll(c => !c.destroyed && t.IsInstanceOfType(c)); }

        static GameObject Node(GameObject root, string path, bool create)
        {
            if (path == "." || path == "") return root;
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if ((object)next == null)
                {
                    if (!create) return null;
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }

        // "<path>.<Component>.<member>[.<member>...] = value" or "<path>.<active|tag|layer> = value".
        static void Set(GameObject root, ScriptableObject asset, string left, string value, string where)
        {
            try
            {
                string path, rest;
                if (left.StartsWith(".")) { path = "."; rest = left.Substring(1); }
                else
                {
                    int dot = left.IndexOf('.', left.LastIndexOf('/') + 1);
                    path = left.Substring(0, dot);
                    rest = left.Substring(dot + 1);
                }
                string[] parts = rest.Split('.');
                if (asset != null) { SetPath(asset, parts, 1, value, null); return; }
                GameObject g = Node(root, path, false);
                if (g == null) throw new ArgumentException("no object " + path);
                if (parts.Length == 1)
                {
                    if (rest == "active") g.SetActiveRaw(bool.Parse(value));
                    else if (rest == "tag") g.tag = value;
                    else if (rest == "layer") g.layer = int.Parse(value);
                    else throw new ArgumentException("unknown state " + rest);
                    return;
                }
                for (int k = parts.Length - 1; k >= 1; k--)
                {
                    // "<Component>#2" is the second component of that type on the object.
                    string typeName = string.Join(".", parts, 0, k);
                    int hash = typeName.IndexOf('#'), nth = hash > 0 ? int.Parse(typeName.Substring(hash + 1)) : 1;
                    Type t = FindType(hash > 0 ? typeName.Substring(0, hash) : typeName);
                    List<Component> have = t == null ? null : Of(g, t);
                    Component c = have == null || have.Count < nth ? null : have[nth - 1];
                    if (c != null) { SetPath(c, parts, k, value, root); return; }
                }
                throw new ArgumentException("no component for " + rest + " on " + path);
            }
            catch (Exception e) { Debug.LogError("Cannot set " + left + " in " + where + ": " + e.Message); }
        }

        // Sets target.parts[i].parts[i+1]...; members on the way are made when null and written back (structs).
        static void SetPath(object target, string[] parts, int i, string value, GameObject root)
        {
            FieldInfo f = null;
            PropertyInfo p = null;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null && f == null && p == null; t = t.BaseType)
            {
                f = t.GetField(parts[i], all);
                p = f == null ? t.GetProperty(parts[i], all) : null;
                if (p != null && !p.CanWrite) p = null;
            }
            if (f == null && p == null) throw new ArgumentException("no member " + parts[i]);
            Type type = f != null ? f.FieldType : p.PropertyType;
            object v;
            if (i == parts.Length - 1 && value == "null" && !type.IsValueType && type != typeof(string))
            {
                v = null;
                unset.GetOrCreateValue(target).Add(parts[i]);
            }
            else if (i == parts.Length - 1) v = Convert(value, type, root);
            else
            {
                v = (f != null ? f.GetValue(target) : p.GetValue(target)) ?? Activator.CreateInstance(type, true);
                SetPath(v, parts, i + 1, value, root);
            }
            if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
        }

        static object Convert(string s, Type t, GameObject root)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsPrimitive) return System.Convert.ChangeType(s, t, inv);
            if (t == typeof(Color) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4))
            {
                float[] f = Array.ConvertAll(s.Split(','), x => float.Parse(x.Trim(), inv));
                float at(int i, float d) { return i < f.Length ? f[i] : d; }
                if (t == typeof(Color)) return new Color(f[0], f[1], f[2], at(3, 1));
                if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (t == typeof(Vector3)) return new Vector3(f[0], f[1], at(2, 0));
                return new Vector4(f[0], f[1], at(2, 0), at(3, 0));
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                string[] parts = s.Length == 0 ? new string[0] : s.Split('|');
                IList list = t.IsArray ? (IList)Array.CreateInstance(e, parts.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < parts.Length; i++)
                {
                    object v = Convert(parts[i].Trim(), e, root);
                    if (t.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            if (s.StartsWith("@") && root != null)
            {
                GameObject g = Node(root, s.Substring(1), false);
                if (g == null) throw new ArgumentException("no object " + s);
                return t.IsInstanceOfType(g) ? (object)g : g.GetComponent(t);
            }
            if (s.StartsWith("res:"))
            {
                Object o = Load(s.Substring(4));
                if (o is GameObject && typeof(Component).IsAssignableFrom(t)) return ((GameObject)o).GetComponent(t);
                if (o != null && t.IsInstanceOfType(o)) return o;
                throw new ArgumentException("no resource " + s.Substring(4) + " of type " + t.Name);
            }
            throw new ArgumentException("cannot convert '" + s + "' to " + t.Name);
        }

        static void Placeholders(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    HashSet<string> left;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(c) != null
                        || (unset.TryGetValue(c, out left) && left.Contains(f.Name))) continue;
                    Type ft = f.FieldType;
                    Type elem = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        GameObject g = Child(c, f.Name);
                        f.SetValue(c, ft == typeof(Transform) ? g.transform : g.GetComponent(ft) ?? g.AddComponent(ft));
                    }
                    else if (elem != null && typeof(Object).IsAssignableFrom(elem))
                        f.SetValue(c, ft.IsArray ? Array.CreateInstance(elem, 0) : Activator.CreateInstance(ft));
                }
        }

        static GameObject Child(Component c, string name)
        {
            Transform t = c.transform.Find(name);
            if ((object)t != null) return t.gameObject;
            GameObject g = new GameObject(name);
            g.transform.SetParent(c.transform, false);
            return g;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static List<Assembly> gameAssemblies;

        // Simple names: global namespace first, then any namespace; full names as they are.
        internal static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            if (gameAssemblies == null)
            {
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                }
                gameAssemblies = new List<Assembly>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a == typeof(Object).Assembly) gameAssemblies.Insert(0, a);
                    else if (Array.Exists(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine")) gameAssemblies.Add(a);
                }
            }
            int best = 3;
            foreach (Assembly a in gameAssemblies)
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type t in all)
                {
                    if (t == null) continue;
                    int rank = t.FullName == name ? 0 : t.Name != name || t.IsNested ? 3 : t.Namespace == null ? 1 : 2;
                    if (rank < best) { best = rank; found = t; }
                }
            }
            types[name] = found;
            return found;
        }
    }
}
