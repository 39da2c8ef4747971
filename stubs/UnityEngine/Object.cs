// Stand-in for the Unity engine (namespace UnityEngine): objects, components and transforms, with
// only the members that the project calls. Not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // False when null or destroyed, as in Unity; == and != compare the same way.
        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.destroyed; }
        public static bool operator ==(Object a, Object b) { return !a || !b ? !a == !b : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object obj ? this == obj : !this && other == null; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj)
        {
            // Destruction is immediate here: the object reads as null and leaves its lists at
            // once. Unity destroys it only after the current frame's updates.
            if (!obj) return;
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                Host.objects.Remove(gameObject);
                foreach (Component owned in gameObject.components) owned.destroyed = true;
                gameObject.transform.parent = null;
                foreach (Transform child in gameObject.transform.children.ToList()) Destroy(child.gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public enum PrimitiveType { Cube }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        /// <summary>
        /// Any string is accepted as a tag, and FindWithTag gives null when none matches, while
        /// Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only the flag changes, while Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        // Awake and Start run at the host's next step, so the scene's fields are set first. Public
        // fields of [Serializable] classes and List<> fields left null are filled, as Unity's
        // serializer does.
        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) == null && (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && !type.IsArray && type != typeof(string)
                    || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
            }
            if (component is Behaviour) Host.pending.Add(component);
            return component;
        }

        public static GameObject FindWithTag(string tag)
        {
            return Host.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject primitive = new GameObject(type.ToString());
            primitive.AddComponent<Renderer>();
            primitive.AddComponent<BoxCollider>();
            return primitive;
        }

        // Calls the method of that name on each component; one that returns IEnumerator starts as
        // a coroutine.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToList())
            {
                MethodInfo method = Host.FindMethod(component.GetType(), methodName);
                // A component without the method is skipped silently. Unity's SendMessage, which
                // requires a receiver by default, logs an error when no component has it.
                if (method == null) continue;
                object result = method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return new Coroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Host.FindMethod(GetType(), methodName).Invoke(this, null));
        }

        // The stand-in has no Invoke, so nothing waits to be cancelled.
        public void CancelInvoke(string methodName) { }
    }

    // The parent's position plus its lossy scale times localPosition; rotation is kept, not applied.
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            // The local position is kept, so the world position moves with the new parent, while
            // Unity's parent setter keeps the world position instead.
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                Vector3 offset = parent == null ? value : value - parent.position, scale = parent == null ? Vector3.one : parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Vector3 TransformDirection(Vector3 direction) { return direction; }
    }
}
