// Stand-in for UnityEngine: Component, Behaviour, MonoBehaviour (lifecycle messages, coroutines), Collider, BoxCollider, Camera.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            go.SendMessage(methodName, value, options);
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform does nothing here, whereas Unity refuses it with an error in
            // the log.
            if (destroyed || this is Transform) return;
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled != value) { isEnabled = value; EnabledChanged(); } }
        }
        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal override void EnabledChanged()
        {
            if ((object)go == null || !go.inScene) return;
            if (enabled) Wake();
            else if (live) { live = false; EngineHost.Call(this, "OnDisable"); }
        }

        // Awake once the object is active, then OnEnable while enabled.
        internal void Wake()
        {
            if (destroyed || !go.inScene || !go.activeInHierarchy) return;
            if (!awoken) { awoken = true; EngineHost.Call(this, "Awake"); }
            if (enabled && !live && !destroyed && go.activeInHierarchy) { live = true; EngineHost.Call(this, "OnEnable"); }
        }

        // The object went inactive: OnDisable, and its coroutines stop.
        internal void Sleep()
        {
            if (live) { live = false; EngineHost.Call(this, "OnDisable"); }
            StopAllCoroutines();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (live) { live = false; EngineHost.Call(this, "OnDisable"); }
            if (awoken) EngineHost.Call(this, "OnDestroy");
            StopAllCoroutines();
            base.DestroyNow();
            EngineHost.behaviours.Remove(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Camera : Behaviour
    {
        public float depth { get; set; }
    }
}
