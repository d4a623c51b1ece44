// Stand-in for UnityEngine.GameObject: components, activation, tags and layers, lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_Asset;          // part of a loaded prefab (never active, no messages)
        internal bool m_DontDestroy;
        internal bool m_Placeholder;    // made for a field no file wired (a lookup of named descendants passes it by)
        internal int m_Layer;
        internal string m_Tag = "Untagged";

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            m_Name = name;
            m_Asset = asset;
            // Every object gets a RectTransform here, where Unity's new GameObject gets a plain
            // Transform.
            Attach(new RectTransform());
            if (!asset) Engine.s_Objects.Add(this);
        }

        internal Component Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !m_Asset && !m_Destroyed && ActiveChain;
        // Active itself and all parents (what the component searches look at, prefab assets too).
        internal bool ActiveChain => m_Active && (transform.m_Parent is null || transform.m_Parent.m_GameObject.ActiveChain);
        /// <summary>
        /// Any string is accepted as a tag here, while Unity rejects a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public int layer { get => m_Layer; set => m_Layer = value; }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => AddComponent(type, true);

        // fill: the placeholders of unset serialized fields (a prefab file fills them after its own values).
        internal Component AddComponent(Type type, bool fill)
        {
            var c = Attach((Component)Activator.CreateInstance(type, true));
            if (fill) Serialized.Fill(c);
            if (c is Behaviour b) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.Find(type.IsInstanceOfType);

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.ActiveChain) return;
            foreach (var c in go.m_Components) if (c is T t) found.Add(t);
            foreach (var child in go.transform.m_Children) Collect(child.m_GameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.m_Parent)
                if (t.m_GameObject.ActiveChain && t.m_GameObject.GetComponent(typeof(T)) is T found) return found;
            return default;
        }

        /// <summary>
        /// A name that no component answers is passed over silently here; Unity's default options
        /// log a "has no receiver" error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour m && !m.m_Destroyed) Engine.Send(m, methodName, value);
        }

        /// <summary>
        /// An undefined tag just finds nothing here, unlike Unity, which throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.s_Objects.Find(g => g.m_Tag == tag && g.activeInHierarchy);
    }
}
