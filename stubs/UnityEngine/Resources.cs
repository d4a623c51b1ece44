// Stand-in for UnityEngine.Resources: prefab files (JSON) under <output>/Resources, text files, and blank art assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly HashSet<string> s_Loading = new HashSet<string>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static int s_Assemblies;
        static readonly JsonSerializer s_Json = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldResolver() });
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // A prefab is an inactive template (cached); art with no file is a blank named after the path; text is the file's text.
        static Object Load(string path, Type type)
        {
            bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string key = (prefab ? "" : type.FullName) + ":" + path;
            if (!s_Cache.TryGetValue(key, out var asset))
            {
                // Unity returns null when no asset file exists; here any type other than
                // TextAsset, GameObject or a component gets a blank instead, which is then cached,
                // and only abstract types give null.
                asset = type == typeof(TextAsset) ? LoadText(path) : prefab ? LoadPrefab(path) : Serialized.Asset(type, Path.GetFileName(path));
                if (asset is null) return null;
                s_Cache[key] = asset;
            }
            return prefab && type != typeof(GameObject) ? ((GameObject)asset).GetComponent(type) : asset;
        }

        /// <summary>
        /// Unity's UnloadUnusedAssets is public, returns an AsyncOperation and keeps loaded assets
        /// that are still in use; this internal one only empties the cache, so later loads build
        /// new objects.
        /// </summary>
        internal static void UnloadUnusedAssets() => s_Cache.Clear();

        static Object LoadText(string path)
        {
            // Only .json and .txt are tried, .json first; Unity also loads .bytes, .csv, .xml and
            // other text extensions as a TextAsset.
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { m_Name = Path.GetFileName(path) };
            }
            return null;
        }

        static GameObject LoadPrefab(string path)
        {
            var file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file) || !s_Loading.Add(path)) return null;
            try { return Build(JObject.Parse(File.ReadAllText(file)), Path.GetFileName(path), null); }
            finally { s_Loading.Remove(path); }
        }

        static GameObject Build(JObject j, string defaultName, Transform parent)
        {
            var go = new GameObject((string)j["name"] ?? defaultName, true);
            if (!(parent is null)) go.transform.SetParentRaw(parent);
            go.m_Active = (bool?)j["active"] ?? true;
            go.m_Tag = (string)j["tag"] ?? go.m_Tag;
            var layer = j["layer"];
            if (layer != null) go.m_Layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            var parts = new List<(Component c, JObject fields)>();
            foreach (JObject cj in j["components"] ?? new JArray())
            {
                var type = FindType((string)cj["type"]);
                if (type is null)
                {
                    Debug.LogError("Resources: unknown component type " + cj["type"]);
                    continue;
                }
                var c = go.m_Components.Find(x => type.IsInstanceOfType(x) && (x is Transform || !parts.Exists(p => ReferenceEquals(p.c, x))))
                    ?? go.AddComponent(type, false);
                parts.Add((c, cj["fields"] as JObject));
            }
            foreach (JObject child in j["children"] ?? new JArray()) Build(child, "GameObject", go.transform);
            foreach (var (c, fields) in parts)
            {
                if (fields != null) SetFields(c, fields);
                Serialized.Fill(c);
            }
            return go;
        }

        // Serialized fields (through the base classes), else public settable properties.
        static void SetFields(Component c, JObject fields)
        {
            foreach (var p in fields.Properties())
            {
                FieldInfo f = null;
                for (var t = c.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, Members);
                var prop = f == null ? c.GetType().GetProperty(p.Name) : null;
                if (f == null && (prop == null || !prop.CanWrite))
                {
                    Debug.LogError("Resources: no field " + p.Name + " on " + c.GetType().Name);
                    continue;
                }
                var v = Value(c.m_GameObject, p.Name, f?.FieldType ?? prop.PropertyType, p.Value);
                if (f != null) f.SetValue(c, v);
                else prop.SetValue(c, v);
            }
        }

        // Engine objects: {} = placeholder child named after the field, {"name": "X"} = the object X that the file
        // declares, "path" = another prefab or asset.
        static object Value(GameObject go, string name, Type t, JToken v)
        {
            if (v.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.Type == JTokenType.String) return Load((string)v, t);
                return v["name"] == null ? Serialized.Placeholder(go, name, t) : Serialized.Placeholder(go.transform.root.m_GameObject, (string)v["name"], t);
            }
            var e = t.IsArray ? t.GetElementType() : Serialized.IsList(t, out var le) ? le : null;
            if (e != null && typeof(Object).IsAssignableFrom(e) && v is JArray a)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                for (int i = 0; i < a.Count; i++) list.Add(Value(go, name + i, e, a[i]));
                if (!t.IsArray) return list;
                var array = Array.CreateInstance(e, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return v.ToObject(t, s_Json);
        }

        // A component type by full name, else by simple name, in the loaded assemblies.
        static Type FindType(string name)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var a in assemblies)
            {
                var t = a.GetType(name);
                if (t != null) return t;
            }
            if (assemblies.Length != s_Assemblies)
            {
                s_Assemblies = assemblies.Length;
                s_Types.Clear();
                foreach (var a in assemblies)
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                    foreach (var t in types) if (t != null && typeof(Component).IsAssignableFrom(t)) s_Types.TryAdd(t.Name, t);
                }
            }
            return s_Types.TryGetValue(name, out var found) ? found : null;
        }

        // Nested [Serializable] values: Unity's serialized fields (private [SerializeField] too).
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Serialized.IsSerializableClass(t) ? Serialized.Fields(t).Cast<MemberInfo>().ToList() : base.GetSerializableMembers(t);

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                if (member is FieldInfo) p.Writable = true;
                return p;
            }
        }
    }
}
