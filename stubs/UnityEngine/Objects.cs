// Stand-in for Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour): not Unity.
// Only the members that src/ calls, plus what the host example needs to drive them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed Object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Only a GameObject can be cloned here, because the argument is cast to GameObject. Unity
        /// also accepts a component, clones its whole GameObject and returns the matching
        /// component, but a component passed here throws an invalid cast.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Instantiate((GameObject)(Object)original);

        public static void Destroy(Object obj) => Engine.Destroy(obj);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Unity's SetActive also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T t) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddCopy(new T());

        internal Component AddCopy(Component c)
        {
            Attach(c);
            // Only Awake is sent. Unity also calls OnEnable at once when the object is active and
            // the script is enabled.
            Engine.Send(c, "Awake");
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        // Calls the method of that name on every script of the object, as Unity's SendMessage does.
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray())
                Engine.Send(c, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal virtual Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.destroyed = false;
            return owner.AddCopy(copy);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property. In Unity, changing enabled calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.InvokeRepeating(this, methodName, time, repeatRate);

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MonoBehaviour)MemberwiseClone();
            copy.destroyed = false;
            copy.started = false;
            return owner.AddCopy(copy);
        }
    }

    public sealed class Coroutine
    {
    }

    /// <summary>
    /// No rotation: world position = parent's world position + parent's world scale x localPosition.
    /// </summary>
    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        internal Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set => localPosition = parentTransform is null ? value : Vector3.Unscale(value - parentTransform.position, parentTransform.lossyScale);
        }

        // Setting the parent keeps the world position and the world scale.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position, scale = lossyScale;
                SetParentLocal(value);
                position = world;
                localScale = value is null ? scale : Vector3.Unscale(scale, value.lossyScale);
            }
        }

        internal void SetParentLocal(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
    }
}
