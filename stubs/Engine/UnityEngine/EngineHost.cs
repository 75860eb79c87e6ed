// Stand-in for UnityEngine: the player loop (EngineHost): engine state, scenes from the scene table, frames paced to
// real time, message calls, and a text description of the screen. Used by the player and the tests.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ScenesPath = Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static float Speed = 1;
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested;
        public static string CurrentScene { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static string pendingScene;
        internal static AsyncOperation pendingLoad;
        static double lastFrame;

        public static void Init(string dataFolder)
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            lock (nextFrame) nextFrame.Clear();
            Application.persistentDataPath = Path.GetFullPath(Path.Combine(dataFolder, "persistent"));
            Application.temporaryCachePath = Path.GetFullPath(Path.Combine(dataFolder, "cache"));
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            Time.Reset();
            Application.targetFrameRate = 30;
            lastFrame = 0;
            PlayerPrefs.Load();
            Resources.cache.Clear();
            Input.escape = Input.escapePending = false;
            QuitRequested = false;
            CurrentScene = null;
            pendingScene = null;
            pendingLoad = null;
        }

        // Destroys every root not kept by DontDestroyOnLoad and builds <ScenesPath>/<name>.prefab.
        public static void LoadScene(string name)
        {
            string file = Path.Combine(ScenesPath, name + ".prefab");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table.");
                return;
            }
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && (object)g.transform.parentT == null && !g.keep) g.DestroyNow();
            CurrentScene = name;
            Output.WriteLine("[scene] " + name);
            Cloner.EnterScene(Resources.Build(File.ReadAllLines(file), name));
        }

        public static void Frame()
        {
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            // The step handed to the clock is always 1/fps (0.0333 s at 30 fps), however long the
            // frame really took, where Unity measures each frame.
            Time.Advance(1f / fps);
            Input.escape = Input.escapePending;
            Input.escapePending = false;
            Action[] actions;
            lock (nextFrame) { actions = nextFrame.ToArray(); nextFrame.Clear(); }
            foreach (Action a in actions)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            // Frame calls only Start, Update and LateUpdate, with no FixedUpdate or GUI pass as
            // Unity has.
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in all) if (mb.live && mb.started && !mb.destroyed) Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in all) if (mb.live && mb.started && !mb.destroyed) Call(mb, "LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object[] doomed = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in doomed) o.DestroyNow();
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                AsyncOperation op = pendingLoad;
                pendingScene = null;
                pendingLoad = null;
                LoadScene(s);
                // The queued load is done by the end of the current Frame call and isDone turns
                // true at once, where Unity's LoadSceneAsync spreads loading over frames.
                if (op != null) op.done = true;
            }
            Pace(fps);
        }

        static void Pace(int fps)
        {
            double now = Time.clock.Elapsed.TotalSeconds;
            // A frame's real duration is 1/fps divided by Speed, with Speed held to at least
            // 0.001: at 30 fps and Speed 2, frames are paced 1/60 s apart, and a frame that ran
            // late is not made up, since lastFrame moves to now.
            double next = lastFrame + 1.0 / fps / Math.Max(Speed, 0.001f);
            if (next > now) Thread.Sleep(TimeSpan.FromSeconds(next - now));
            lastFrame = Math.Max(next, now);
        }

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 0.0001f) Frame();
        }

        public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
        {
            float end = Time.unscaledTime + timeoutSeconds;
            while (!cond())
            {
                if (Time.unscaledTime >= end) return false;
                Frame();
            }
            return true;
        }

        public static void Send(string objectName, string method, string arg)
        {
            GameObject go = Tappable(objectName);
            if (go != null) go.SendMessage(method, arg);
        }

        // A finger's press (true) or release (false): NGUI's OnPress message.
        public static void Press(string objectName, bool pressed)
        {
            GameObject go = Tappable(objectName);
            if (go != null) go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        }

        // A finger put down on an object, moved by (dx, dy) screen pixels over a few frames and lifted: NGUI's OnPress(true),
        // OnDrag each frame with that frame's move, OnDragEnd and OnPress(false); a touch that moved is no click.
        public static void Drag(string objectName, float dx, float dy)
        {
            GameObject go = Tappable(objectName);
            if (go == null) return;
            const int steps = 5;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            for (int i = 0; i < steps; i++)
            {
                Frame();
                go.SendMessage("OnDrag", new Vector2(dx / steps, dy / steps), SendMessageOptions.DontRequireReceiver);
            }
            Frame();
            go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        // What a finger can touch: an active object on the screen whose collider, if it has one, is enabled.
        static GameObject Tappable(string objectName)
        {
            // "Name#2" is the second such object of that name (e.g. the second choice of a selection).
            int hash = objectName.LastIndexOf('#'), n;
            if (!(hash > 0 && int.TryParse(objectName.Substring(hash + 1), out n))) { n = 1; hash = objectName.Length; }
            List<GameObject> all = GameObject.FindAll(objectName.Substring(0, hash)).ToList();
            GameObject go = all.FindAll(g => !OffScreen(g)).ElementAtOrDefault(n - 1);
            Collider collider = go == null ? null : go.GetComponent<Collider>();
            string why = go == null ? (all.Count >= n ? "off the screen: " : "no active object named ") : collider != null && !collider.enabled ? "collider disabled: " : null;
            if (why != null) Output.WriteLine("[send] " + why + objectName);
            return why == null ? go : null;
        }

        // Unity's OnApplicationPause to every live object, as when the app goes to the background (true) and back (false).
        public static void Pause(bool paused)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy) g.SendMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
        }

        public static void Back() { Input.escapePending = true; }

        public static void RunOnNextFrame(Action action) { lock (nextFrame) nextFrame.Add(action); }

        // Calls a lifecycle message (public or private, no parameters); an IEnumerator result runs as a coroutine.
        internal static void Call(MonoBehaviour mb, string method)
        {
            Dictionary<string, MethodInfo> byName;
            Type type = mb.GetType();
            if (!messages.TryGetValue(type, out byName)) messages[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!byName.TryGetValue(method, out m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                byName[method] = m;
            }
            if (m != null) Invoke(mb, m, null);
        }

        internal static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                IEnumerator routine = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
                if (routine != null && !mb.destroyed) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // The scene, the clipboard's text, open popups, then each active label, sprite, texture and playing sound (muted while the listener's volume is 0), prefixed with its object path.
        public static string DescribeScreen()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("scene: ").Append(CurrentScene).Append('\n');
            if (!string.IsNullOrEmpty(global::NGUITools.clipboard)) sb.Append("clipboard: ").Append(global::NGUITools.clipboard).Append('\n');
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                Transform p = g.transform.parentT;
                bool root = g.name.Contains("PopupRoot") || g.name.Contains("PopupUIRoot");
                if (!root && (((object)p != null && p.name.Contains("PopupRoot")) || (g.name.EndsWith("(Clone)") && IsPopup(g))))
                    sb.Append("popup: ").Append(PathOf(g.transform)).Append('\n');
            }
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && (object)g.transform.parentT == null) Describe(g, sb);
            return sb.ToString();
        }

        static void Describe(GameObject g, StringBuilder sb)
        {
            // Off the screen (e.g. a pool of unused glyphs parked far away) is not shown.
            if (!g.activeInHierarchy || OffScreen(g)) return;
            foreach (Component c in g.components)
            {
                if (c is Behaviour && !((Behaviour)c).enabled) continue;
                string what = null;
                if (Is(c, "UILabel") && !string.IsNullOrEmpty(Read(c, "text") as string)) what = "label \"" + ((string)Read(c, "text")).Replace("\n", "\\n") + "\"";
                else if (Is(c, "UISprite") && !string.IsNullOrEmpty(Read(c, "spriteName") as string))
                    what = "sprite " + Read(c, "spriteName") + ((float)Read(c, "fillAmount") < 1f ? " fill " + ((float)Read(c, "fillAmount")).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "");
                else if (Is(c, "UITexture") && Read(c, "mainTexture") is Object) what = "texture " + ((Object)Read(c, "mainTexture")).name;
                else if (Is(c, "UIPopupList") && Read(c, "items") is System.Collections.Generic.List<string>)
                    what = "list \"" + Read(c, "value") + "\" of " + string.Join("|", (System.Collections.Generic.List<string>)Read(c, "items"));
                else if (c is AudioSource && ((AudioSource)c).isPlaying && ((AudioSource)c).clip != null) what = "sound " + ((AudioSource)c).clip.name + (AudioListener.volume <= 0f ? " (muted)" : "");
                if (what == null) continue;
                string prefix = PathOf(g.transform) + ": label \"";
                // The story's text is one label a glyph: consecutive glyphs of one layer make one line.
                if (what.Length == 9 && what.StartsWith("label ") && sb.ToString().EndsWith("\"\n") && LastLine(sb).StartsWith(prefix))
                    sb.Length -= 2;
                else sb.Append(PathOf(g.transform)).Append(": ").Append(what.StartsWith("label ") ? "label \"" : what);
                if (what.StartsWith("label ")) sb.Append(what, 7, what.Length - 8).Append('"');
                sb.Append('\n');
            }
            foreach (Transform t in g.transform.children.ToArray()) Describe(t.gameObject, sb);
        }

        static bool OffScreen(GameObject g) { return Math.Abs(g.transform.position.x) >= 2000 || Math.Abs(g.transform.position.y) >= 2000; }

        static string LastLine(StringBuilder sb)
        {
            string text = sb.ToString(0, sb.Length - 1);
            return text.Substring(text.LastIndexOf('\n') + 1);
        }

        static bool IsPopup(GameObject g)
        {
            foreach (Component c in g.components)
                if (c.GetType().Name.EndsWith("Popup") || c.GetType().Name.EndsWith("Operation") || Is(c, "UIWindow")) return true;
            return false;
        }

        static bool Is(Component c, string typeName)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true;
            return false;
        }

        static object Read(Component c, string member)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null) return p.GetValue(c);
                FieldInfo f = t.GetField(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(c);
            }
            return null;
        }

        internal static string PathOf(Transform t)
        {
            return (object)t.parentT == null ? t.name : PathOf(t.parentT) + "/" + t.name;
        }
    }
}
