// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with only the members the game scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals compares references only, so Equals(null) on a destroyed object is false here,
        /// unlike Unity, where Equals agrees with the == operator and gives true.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Both overloads clone only a GameObject: passing a component throws InvalidCastException
        /// here, unlike Unity, which clones that component's whole object and returns the copied
        /// component.
        /// </summary>
        public static Object Instantiate(Object original) { return Engine.Clone((GameObject)original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Engine.Clone((GameObject)(Object)original); }
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.Root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        internal bool prefab;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, null) { }

        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (parent == null) Engine.roots.Add(this);
            else { transform.parentTransform = parent; parent.children.Add(transform); }
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool InScene { get { return !destroyed && !transform.Root.gameObject.prefab; } }

        public T GetComponent<T>() where T : Component
        {
            foreach (var component in components) if (component is T found && !component.destroyed) return found;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(System.Type type)
        {
            var component = Engine.Create(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Engine.Activate(this);
            return component;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was && !activeInHierarchy) Engine.Deactivate(this);
            else if (!was && activeInHierarchy) Engine.Activate(this);
        }

        /// <summary>
        /// A name containing a slash is compared whole against each object's name here, unlike
        /// Unity, which reads it as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.SceneObjects()) if (go.name == name) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool isEnabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                EnabledChanged();
                if (value && gameObject.activeInHierarchy) Engine.Activate(gameObject);
                else if (!value && live) { live = false; Engine.Send(this, "OnDisable"); }
            }
        }

        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Schedule(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.Cancel(this, methodName); }
    }

    /// <summary>
    /// World position = parent's world position + parent's world scale × local position. Rotation is
    /// kept but does not move children.
    /// </summary>
    public sealed class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        internal Transform Root { get { return parentTransform == null ? this : parentTransform.Root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set { localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform == null) Engine.roots.Remove(gameObject);
            else parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent == null) Engine.roots.Add(gameObject);
            else newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
            }
            if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
            else if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }

        /// <summary>Finds a direct child by name, inactive ones included.</summary>
        public Transform FindChild(string childName)
        {
            foreach (var child in children) if (child.gameObject.name == childName) return child;
            return null;
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? Engine.roots.IndexOf(gameObject) : parentTransform.children.IndexOf(this);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
