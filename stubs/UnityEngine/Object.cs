// Stands in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        [NonSerialized] internal bool dead, keep;
        [NonSerialized] string objName;
        public virtual string name { get => objName; set => objName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.dead;

        public static void Destroy(Object o) { if (!(o is null)) Engine.doomed.Add(o); }
        /// <summary>
        /// The stub marks the root of whatever hierarchy the object is in, whereas Unity's
        /// DontDestroyOnLoad works only on root objects or components on root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => (o is Component c ? c.gameObject : o as GameObject).transform.root.gameObject.keep = true;
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original);
        public static T FindObjectOfType<T>() where T : class => Engine.Live<T>().FirstOrDefault();
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool self = true;
        public Transform transform => (Transform)comps[0];
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.roots.Add(transform);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (Thread.CurrentThread != Engine.thread) throw new InvalidOperationException("SetActive can only be called from the main thread.");
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.all.Add(c);
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            if (c is Transform rt)
            {
                // a RectTransform takes the place of the plain Transform
                var old = transform;
                rt.CopyFrom(old);
                rt.children = old.children;
                foreach (var ch in rt.children) ch.parentT = rt;
                var list = old.parentT is null ? Engine.roots : old.parentT.children;
                list[list.IndexOf(old)] = rt;
                rt.go = this;
                comps[0] = rt;
                old.dead = true;
                Engine.all.Add(rt);
                return rt;
            }
            if (c is UI.Graphic && !(transform is RectTransform)) AddComponent<RectTransform>();
            Attach(c);
            Engine.FillNulls(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() where T : class => comps.FirstOrDefault(c => !c.dead && c is T) as T;
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            // the object itself is always searched; its children only when active, unless asked
            var r = new List<T>();
            // With includeInactive false, Unity skips the object itself when it is inactive, but
            // this stub still collects its components.
            Collect(r, includeInactive);
            return r.ToArray();
        }
        void Collect<T>(List<T> r, bool inactive) where T : class
        {
            r.AddRange(comps.Where(c => !c.dead).OfType<T>());
            foreach (var ch in transform.children)
                if (inactive || ch.gameObject.activeInHierarchy) ch.gameObject.Collect(r, inactive);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() where T : class => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because " + name + " is inactive"); return null; }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.routines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.routines) if (c.owner == this) c.done = true; }
    }
}
