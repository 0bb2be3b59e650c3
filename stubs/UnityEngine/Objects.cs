// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and the inspector attributes. Plain: just what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b) return !a && !b;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject copy = (original as GameObject ?? (original as Component).gameObject).Copy(null);
            Host.WakeUp(copy);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }

        /// <summary>
        /// Destruction happens at once here, before the call returns, unlike Unity, which delays it
        /// until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) { c.destroyed = true; Host.Disable(c); c.gameObject.components.Remove(c); }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? (target as Component).gameObject).persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        bool selfActive = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform here, unlike Unity, where a plain GameObject
            // gets a Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf { get { return selfActive; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (!Host.loading && activeInHierarchy) Host.Wake(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Host.components.Add(c);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.OfType<T>()
                .Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, layer = layer, selfActive = selfActive };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                Component clone = c.Clone();
                clone.awoken = clone.started = false;
                copy.Attach(clone);
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            bool was = activeInHierarchy;
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            if (was) Host.ActiveChanged(this, false);
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyTree();
            transform.parent = null;
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component Clone() { return (Component)MemberwiseClone(); }
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    if (value) Host.Send(this, "OnEnable");
                    else Host.Disable(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

        internal override void Tick() { Host.Send(this, "Update"); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            // World position is only the sum of the local positions up the chain, unlike Unity,
            // which also applies each parent's rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Only a direct child with exactly that name matches, unlike Unity's Transform.Find, which
        /// also takes a slash-separated path.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(t => t.name == childName); }

        public Transform FindChild(string childName) { return Find(childName); }

        /// <summary>
        /// The axis is ignored: this always turns about the vertical through point and changes only
        /// eulerAngles.y, unlike Unity, which rotates about the given axis.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float rad = -angle * Mathf.Deg2Rad;
            Vector3 d = position - point;
            position = point + new Vector3(d.x * (float)Math.Cos(rad) - d.z * (float)Math.Sin(rad), d.y, d.x * (float)Math.Sin(rad) + d.z * (float)Math.Cos(rad));
            eulerAngles.y = (eulerAngles.y + angle) % 360f;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
