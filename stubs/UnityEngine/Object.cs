// Stand-in for UnityEngine.Object: identity that reads as null once destroyed, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        // Unity's comparison: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.m_Destroyed;
            if (b is null) return a.m_Destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => (other is null || other is Object) && this == (Object)other;
        public override int GetHashCode() => base.GetHashCode();
        public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, (position, rotation));

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            // The root of a child object is marked silently here; Unity warns that
            // DontDestroyOnLoad works only for root objects.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (!(go is null)) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            var found = Find(type, true);
            return found.Count > 0 ? found[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T), false).ConvertAll(o => (T)o).ToArray();

        // Objects of the type on active scene objects (GameObjects themselves or their components).
        static List<Object> Find(Type type, bool first)
        {
            var found = new List<Object>();
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c)) found.Add(c);
                if (first && found.Count > 0) break;
            }
            return found;
        }

        // Copies a GameObject hierarchy (or a component's one); references inside point at the copies.
        static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, map, parent);
            foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            copy.m_Name = src.m_Name + "(Clone)";
            var t = copy.transform;
            if (pose.HasValue) { t.position = pose.Value.Item1; t.rotation = pose.Value.Item2; }
            else if (parent is null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            Register(copy);
            if (copy.activeInHierarchy) Engine.ActivationChanged(copy, true);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, Transform parent)
        {
            var d = new GameObject(s.m_Name, true) { m_Active = s.m_Active, m_Layer = s.m_Layer, m_Tag = s.m_Tag, m_Placeholder = s.m_Placeholder };
            var st = s.transform;
            var dt = d.transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            ((RectTransform)dt).sizeDelta = ((RectTransform)st).sizeDelta;
            if (!(parent is null)) dt.SetParentRaw(parent);
            map[s] = d;
            map[st] = dt;
            for (int i = 1; i < s.m_Components.Count; i++)
            {
                var c = s.m_Components[i];
                var n = d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                map[c] = n;
            }
            foreach (var child in st.m_Children) CopyTree(child.m_GameObject, map, dt);
            return d;
        }

        static void Register(GameObject go)
        {
            go.m_Asset = false;
            Engine.s_Objects.Add(go);
            foreach (var child in go.transform.m_Children) Register(child.m_GameObject);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized.CopiedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives the clone an
            // empty array, or a new instance for a null field of a serializable class.
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (Serialized.IsList(t, out _))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) r.Add(CopyValue(e, map));
                return r;
            }
            if (!Serialized.IsSerializableClass(t)) return v;
            var copy = Serialized.New(t);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
