// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform. Objects live in the open scene (Engine.objects) until they are destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Copies the whole object, its components with their values and its children.
        public static GameObject Instantiate(GameObject original)
        {
            return original.Copy(original.name + "(Clone)");
        }

        /// <summary>
        /// Destroys a GameObject at once and does nothing for any other Object, so a component is
        /// never removed; Unity waits until the end of the frame and removes components as well.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyNow();
            }
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            // Each object gets a RectTransform here, where Unity gives a plain Transform to one
            // made with new GameObject.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type type)
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls them as the component is
            // added.
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        // Itself first, then its children depth first; objects set inactive, and what they hold, are left out.
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeSelf)
            {
                Collect(found);
            }
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Collect(found);
                }
            }
        }

        internal GameObject Copy(string copyName)
        {
            GameObject copy = new GameObject(copyName);
            copy.activeSelf = activeSelf;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c != transform)
                {
                    Component cc = c.CopyFor(copy);
                    copy.components.Add(cc);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(child.name).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            transform.SetParent(null, false);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        // A component's name is its GameObject's name.
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component CopyFor(GameObject target)
        {
            // A shallow field copy: references to objects of the original stay on the original,
            // where Unity's Instantiate points them at the matching copies.
            Component c = (Component)MemberwiseClone();
            c.gameObject = target;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        /// <summary>
        /// worldPositionStays is ignored and localPosition never changes, while Unity with true
        /// adjusts it to keep the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        // Walks a copy of the children, so that a loop may destroy them.
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation(this, methodName, Engine.time + time, -1));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation(this, methodName, Engine.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            Engine.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.Cancel(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            if (c.Step())
            {
                Engine.coroutines.Add(c);
            }
            return c;
        }

        internal override Component CopyFor(GameObject target)
        {
            MonoBehaviour c = (MonoBehaviour)base.CopyFor(target);
            c.started = false;
            return c;
        }
    }
}
