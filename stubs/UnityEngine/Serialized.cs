// Stand-in for the engine's serialization rules: which fields Unity serializes, what Instantiate copies,
// and the blank placeholders for serialized fields no scene or prefab file wired.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialized
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>();
        // Component types filling their placeholders, innermost last (cycle and depth guard).
        static readonly List<Type> s_Filling = new List<Type>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsBase(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component)
            || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        static IEnumerable<FieldInfo> Declared(Type t)
        {
            for (; !IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(All)) yield return f;
        }

        // Unity's rule: public or [SerializeField], not [NonSerialized], not readonly.
        static bool IsSerialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || IsList(t, out _) || IsSerializableClass(t);

        internal static FieldInfo[] Fields(Type t)
        {
            if (!s_Fields.TryGetValue(t, out var r)) s_Fields[t] = r = Declared(t).Where(f => IsSerialized(f) && Copyable(f.FieldType)).ToArray();
            return r;
        }

        // What Instantiate copies: serialized fields; for the engine's own types every field of a serializable kind.
        internal static FieldInfo[] CopiedFields(Type t)
        {
            if (!s_Copied.TryGetValue(t, out var r))
                s_Copied[t] = r = Declared(t).Where(f => Copyable(f.FieldType)
                    && (f.DeclaringType.Assembly == s_Engine ? !f.IsDefined(typeof(NonSerializedAttribute)) : IsSerialized(f))).ToArray();
            return r;
        }

        internal static bool IsList(Type t, out Type element)
        {
            element = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return element != null;
        }

        internal static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
            && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // Fills the serialized fields left unset on a component of the program (not the engine's own types).
        internal static void Fill(Component c)
        {
            var t = c.GetType();
            if (t.Assembly == s_Engine) return;
            s_Filling.Add(t);
            try { FillObject(c, () => c.gameObject, 0); }
            finally { s_Filling.RemoveAt(s_Filling.Count - 1); }
        }

        // A nested [Serializable] value gets its own child (named after its field, plus the index in a list), so entries
        // don't share placeholders; the child is made only when a placeholder needs it.
        static void FillObject(object o, Func<GameObject> go, int depth)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (f.DeclaringType.Assembly == s_Engine) continue;
                var ft = f.FieldType;
                var v = f.GetValue(o);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (v is null) f.SetValue(o, Placeholder(go(), f.Name, ft));
                }
                else if (ft == typeof(string))
                {
                    if (v is null) f.SetValue(o, "");
                }
                else if (ft.IsArray || IsList(ft, out _))
                {
                    if (v is null) f.SetValue(o, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                    else if (depth < 8)
                    {
                        int i = 0;
                        foreach (var e in (IEnumerable)v)
                        {
                            string name = f.Name + i++;
                            if (e != null && IsSerializableClass(e.GetType())) FillObject(e, () => Child(go(), name), depth + 1);
                        }
                    }
                }
                else if (depth < 8 && IsSerializableClass(ft))
                {
                    if (v is null) f.SetValue(o, v = New(ft));
                    FillObject(v, () => Child(go(), f.Name), depth + 1);
                }
            }
        }

        // The child named after the field (made if missing) with the component, or a blank asset.
        internal static Object Placeholder(GameObject go, string name, Type t)
        {
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Asset(t, name);
            if (s_Filling.Contains(t) || s_Filling.Count > 8 || t.IsAbstract) return null;
            var tr = Child(go, name).transform;
            if (t == typeof(GameObject)) return tr.m_GameObject;
            if (typeof(Transform).IsAssignableFrom(t)) return tr;
            return tr.m_GameObject.GetComponent(t) ?? tr.m_GameObject.AddComponent(t);
        }

        // A direct child, else a descendant that a file declared (nearest first; placeholders' own children are
        // passed by); else a new direct child.
        static GameObject Child(GameObject go, string name)
        {
            var queue = new Queue<Transform>(go.transform.m_Children);
            while (queue.Count > 0)
            {
                var tr = queue.Dequeue();
                if (tr.m_GameObject.m_Name == name) return tr.m_GameObject;
                if (!tr.m_GameObject.m_Placeholder) tr.m_Children.ForEach(queue.Enqueue);
            }
            var made = new GameObject(name, go.m_Asset) { m_Placeholder = true };
            made.transform.SetParentRaw(go.transform);
            return made;
        }

        internal static Object Asset(Type t, string name)
        {
            if (t.IsAbstract) return null;
            var a = (Object)Activator.CreateInstance(t, true);
            a.m_Name = name;
            return a;
        }
    }
}
