// Stands in for UnityEngine.GameObject: name, tag, layer, active state (OnEnable/OnDisable down the
// hierarchy), components (AddComponent with the serializer's defaults, GetComponent*), tag and name
// lookups of active objects, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_DontDestroy;
        Transform m_Transform;

        /// <summary>
        /// Any string is accepted and compared as a tag in this stub; Unity throws when a tag that
        /// is not defined in its tag manager is set or searched for.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            EngineHost.Register(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was && !activeInHierarchy)
                EngineHost.Deactivated(this);
            else if (!was && activeInHierarchy)
                EngineHost.Activated(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineHost.Register(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serializer.ApplyDefaults(c);
            if (c is MonoBehaviour b)
                EngineHost.Enable(b);
            return c;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>This object and its descendants, depth first; active ones only unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components)
                if (c is T t)
                    found.Add(t);
            foreach (Transform child in go.m_Transform.m_Children)
                Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// Only an exact whole-name match is found here; Unity's Find also takes a path with '/'
        /// that it resolves through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.Objects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.Objects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();

        /// <summary>Calls methodName (any access, no or one parameter) on every script here.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in m_Components.ToArray())
                    if (c is MonoBehaviour b && !b.m_Destroyed)
                        received |= Messages.Send(b, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
