// Stand-in for Unity: objects, components and behaviours, run by StandIn.Host. Not the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// The rotation is ignored in this stub, unlike Unity, which gives the clone that rotation;
    /// only the position reaches the clone.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static void Destroy(Object obj)
        {
            if (obj != null) Host.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.Root().gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Host.Clone(original as GameObject, null) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Clone(original as GameObject, position) as T;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o && this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                // Setting this false calls no OnDisable in this stub, unlike Unity, which calls it
                // when an active, enabled behaviour is disabled.
                bool wasOff = !isEnabled;
                isEnabled = value;
                if (value && wasOff && this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) Host.Call(mb, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Host.FindMethod(GetType(), methodName);
            // as Unity, refuses an argument that the coroutine does not take
            if (value != null && method.GetParameters().Length == 0) { Host.Print("error " + methodName + " takes no argument"); return null; }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Host.StartRoutine(this, (IEnumerator)Host.Invoke(method, this, args), methodName);
        }

        public void StopCoroutine(string methodName) { Host.routines.RemoveAll(r => r.owner == this && r.name == methodName && r.Stop()); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Host.routines.RemoveAll(r => r.handle == routine && r.Stop()); }
        public void StopAllCoroutines() { Host.routines.RemoveAll(r => r.owner == this && r.Stop()); }

        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Pending(this, methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped in this stub, so AddComponent adds no required component, unlike
        /// Unity, which adds it automatically.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, prefab;
        bool active = true;

        /// <summary>
        /// Any string is taken as a tag in this stub, unlike Unity, which throws when a tag that is
        /// not defined is set.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (prefab || Host.building) return;
            if (value) Host.WakeTree(this);
            else Host.StopTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform t)
            {
                t.CopyFrom(transform);
                components[components.IndexOf(transform)] = t;
                transform = t;
                return c;
            }
            components.Add(c);
            if (c is MonoBehaviour mb && !prefab)
            {
                if (Host.building) Host.toWake.Add(mb);
                else Host.Wake(mb);
            }
            return c;
        }

        /// <summary>
        /// Only whole names match in this stub, unlike Unity, whose Find reads a name containing
        /// slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Host.objects.Find(o => o.name == name && o.activeInHierarchy && !o.prefab && !o.destroyed); }
        public static GameObject FindWithTag(string tag) { return Host.objects.Find(o => o.tag == tag && o.activeInHierarchy && !o.prefab && !o.destroyed); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.objects.FindAll(o => o.tag == tag && o.activeInHierarchy && !o.prefab && !o.destroyed).ToArray(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent { get; private set; }
        public Vector3 localPosition;

        public Vector3 position
        {
            // The world position is only the sum of offsets up the parent chain in this stub, with
            // no parent rotation or scale, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        internal Transform Root() { return parent == null ? this : parent.Root(); }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            if (other.parent != null)
            {
                other.parent.children[other.parent.children.IndexOf(other)] = this;
                parent = other.parent;
            }
            foreach (var child in other.children) { children.Add(child); child.parent = this; }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            // The anchored position is just the local x and y in this stub, with no anchors or
            // pivot, unlike Unity.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
