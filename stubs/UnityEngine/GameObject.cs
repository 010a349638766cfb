// Stand-in for Unity's GameObject: a named node with a Transform and components, active flags, tags, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        Transform m_Transform;
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";
        internal bool m_IsAsset;
        internal bool m_InScene;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            Lifecycle.AddToScene(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        // For Instantiate: a node outside the scene whose components get no messages yet.
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            m_Transform = transform;
            Attach(transform);
        }

        internal void CopySettings(GameObject src)
        {
            m_ActiveSelf = src.m_ActiveSelf;
            m_Tag = src.m_Tag;
            layer = src.layer;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            Lifecycle.Attached(c);
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any number is accepted here; Unity accepts only layers 0 to 31 and reports an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => m_Tag;
            // Any string is accepted as a tag here; Unity throws a UnityException when the tag is
            // not defined in the project's tag list.
            set => m_Tag = value;
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            Lifecycle.ChangeActivity(this, () => m_ActiveSelf = value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (m_InScene && activeInHierarchy) Lifecycle.Awaken(c);
            return c;
        }

        // A UI node: the RectTransform takes the plain Transform's place, parent, children and layout.
        void ReplaceTransform(Transform t)
        {
            Transform old = m_Transform;
            t.CopyLayout(old);
            t.m_Parent = old.m_Parent;
            if (!(old.m_Parent is null)) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = t;
                t.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            t.m_GameObject = this;
            m_Components[m_Components.IndexOf(old)] = t;
            m_Transform = t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) list.Add(t);
            return list.ToArray();
        }

        // The object's own component first, whatever its active state; then active children (or all).
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            // Unity returns the object's own component only when the object is active, unless
            // includeInactive is true; here an inactive object still yields its own match.
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in m_Transform.m_Children)
            {
                if (!includeInactive && !child.gameObject.activeSelf) continue;
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        // Calls the method on every MonoBehaviour of this object (not on an inactive object).
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                received |= Lifecycle.SendTo(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // "name" finds any active object of that name; "a/b/c" walks from a root of that name.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in Lifecycle.Roots())
                {
                    if (root.name != parts[0] || !root.activeSelf) continue;
                    Transform t = root.transform;
                    for (int i = 1; i < parts.Length && !(t is null); i++) t = t.FindActiveChild(parts[i]);
                    if (!(t is null)) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject root in Lifecycle.Roots())
            {
                GameObject found = FindDeep(root, name);
                if (!(found is null)) return found;
            }
            return null;
        }

        static GameObject FindDeep(GameObject go, string name)
        {
            if (!go.m_ActiveSelf) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindDeep(child.gameObject, name);
                if (!(found is null)) return found;
            }
            return null;
        }
    }
}
