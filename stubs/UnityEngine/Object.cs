// Stand-in for Unity's object model: Object, Component, Behaviour, MonoBehaviour, GameObject, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)World.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)World.Clone(original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return World.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            World.Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            World.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
            }
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in World.ActiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed && (!(c is Behaviour b) || b.enabled))
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public override string ToString()
        {
            // Uses the short type name, as in "Player (GameObject)", where Unity prints the full
            // type name, such as UnityEngine.GameObject.
            return name + " (" + GetType().Name + ")";
        }
    }
#pragma warning restore CS0660, CS0661

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledState = true;

        public bool enabled
        {
            get { return enabledState; }
            set { World.SetEnabled(this, value); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return World.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return World.StartCoroutine(this, methodName, null, false);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return World.StartCoroutine(this, methodName, value, true);
        }

        public void Invoke(string methodName, float time)
        {
            World.Invoke(this, methodName, time);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeState = true;
        internal bool isAsset;
        internal bool dontDestroy;
        private readonly Transform rootTransform;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
        /// defined in the project is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here, so GetComponent<RectTransform>() finds one
            // on any object, while Unity gives a plain object only a Transform.
            rootTransform = new RectTransform();
            rootTransform.go = this;
            components.Add(rootTransform);
            if (!asset)
            {
                World.roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return rootTransform; }
        }

        public bool activeSelf
        {
            get { return activeState; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeState || destroyed)
                {
                    return false;
                }
                Transform parent = rootTransform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeState)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeState = value;
            if (was != activeInHierarchy)
            {
                World.Propagate(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = World.AttachComponent(this, type);
            if (activeInHierarchy)
            {
                World.BecameActive(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeState)
            {
                return default(T);
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in rootTransform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return World.Find(name, false);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Vector3 scale = Vector3.one;
        private Quaternion rot = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { World.Reparent(this, value); }
        }

        public void SetParent(Transform p)
        {
            World.Reparent(this, p);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 local = localPos;
            World.Reparent(this, p);
            if (!worldPositionStays)
            {
                localPos = local;
            }
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            // The world position is just the parent's world position plus the local offset,
            // ignoring the parent's rotation and scale, which Unity applies.
            get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
            set { localPos = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Quaternion rotation
        {
            // The rotation is stored as set and never combined with the parent's, whereas Unity's
            // rotation is the world rotation built from the whole chain of parents.
            get { return rot; }
            set { rot = value; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = parentTransform != null ? parentTransform.children : null;
            // A root object keeps its place here, while Unity also reorders root objects within
            // their scene.
            if (siblings == null)
            {
                return;
            }
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>Moves along the object's own axes (rotation of the object itself only).</summary>
        public void Translate(float x, float y, float z)
        {
            position = position + rot * new Vector3(x, y, z);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the child list, so children added or removed during the loop
            // don't change it; Unity walks the live list by index.
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 size = new Vector2(100, 100);

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }
    }
}
