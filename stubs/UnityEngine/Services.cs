// Stand-in for Unity's storage and asset services: PlayerPrefs (a file in the save folder),
// Resources (src/Resources as copied next to the program), ScriptableObject, TextAsset and
// JsonUtility with Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonNode> _values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonNode> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, JsonNode>();
                    if (File.Exists(FilePath))
                        foreach (var p in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                            _values[p.Key] = p.Value == null ? null : JsonNode.Parse(p.Value.ToJsonString());
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is JsonValue j && j.TryGetValue(out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var v) && v is JsonValue j && j.TryGetValue(out float f) ? f : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v is JsonValue j && j.TryGetValue(out string s) ? s : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = JsonValue.Create(value); }
        public static void SetFloat(string key, float value) { Values[key] = JsonValue.Create(value); }
        public static void SetString(string key, string value) { Values[key] = JsonValue.Create(value ?? ""); }

        public static void Save()
        {
            var o = new JsonObject();
            foreach (var p in Values) o[p.Key] = p.Value == null ? null : JsonNode.Parse(p.Value.ToJsonString());
            File.WriteAllText(FilePath, o.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type);
            o.name = type.Name;
            Serialization.FillDefaults(o);
            return o;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
        public byte[] bytes { get; private set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        /// <summary>src/Resources as copied to the program's folder.</summary>
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        static Object Load(string path, Type type)
        {
            var file = Path.Combine(Root, path);
            // Here a ScriptableObject comes from a .json file of its fields, where Unity loads one
            // from a serialized asset.
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
            {
                var o = ScriptableObject.CreateInstance(type);
                Serialization.Fill(o, File.ReadAllText(file + ".json"));
                o.name = Path.GetFileName(path);
                return o;
            }
            // Only .bytes and .txt files become a TextAsset here, while Unity also accepts other
            // text files such as .json, .xml and .csv.
            foreach (var ext in new[] { ".bytes", ".txt" })
                if (File.Exists(file + ext) && type.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + ext));
            return null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            var o = Activator.CreateInstance(typeof(T), true);
            Serialization.Fill(o, json);
            return (T)o;
        }
        public static string ToJson(object obj) { return Serialization.ToNode(obj, 0).ToJsonString(); }
    }

    /// <summary>Unity's serialization rules: public fields and [SerializeField] fields; a [Serializable] class field is never null.</summary>
    static class Serialization
    {
        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static void Fill(object target, string json)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            Fill(target, JsonNode.Parse(json) as JsonObject, 0);
        }

        internal static void FillDefaults(object target) { Fill(target, null, 0); }

        /// <summary>
        /// Null serializable fields are created only down to depth 8 here, while Unity's serializer
        /// stops at 10 levels.
        /// </summary>
        static void Fill(object target, JsonObject json, int depth)
        {
            foreach (var f in Fields(target.GetType()))
            {
                var node = json != null && json.TryGetPropertyValue(f.Name, out var n) ? n : null;
                if (node != null) f.SetValue(target, Read(node, f.FieldType, depth));
                else if (f.GetValue(target) == null && depth < 8)
                {
                    if (IsSerializableClass(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null && !IsList(f.FieldType))
                    {
                        var v = Activator.CreateInstance(f.FieldType);
                        Fill(v, null, depth + 1);
                        f.SetValue(target, v);
                    }
                    else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (IsList(f.FieldType)) f.SetValue(target, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object Read(JsonNode node, Type type, int depth)
        {
            if (type.IsArray || IsList(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (node as JsonArray ?? new JsonArray()).Select(x => x == null ? null : Read(x, element, depth + 1)).ToList();
                if (type.IsArray)
                {
                    var a = Array.CreateInstance(element, items.Count);
                    for (var i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var i in items) list.Add(i);
                return list;
            }
            if (type == typeof(string)) return node is JsonValue sv && sv.TryGetValue(out string s) ? s : node.ToJsonString();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
            if (type == typeof(bool)) return node.GetValueKind() == JsonValueKind.Number ? node.GetValue<long>() != 0 : node.GetValue<bool>();
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (type == typeof(Color) && node is JsonObject c)
                return new Color(Num(c, "r"), Num(c, "g"), Num(c, "b"), c.ContainsKey("a") ? Num(c, "a") : 1f);
            if (typeof(Object).IsAssignableFrom(type)) return null;
            if (node is JsonObject o)
            {
                var v = Activator.CreateInstance(type, true);
                Fill(v, o, depth + 1);
                return v;
            }
            return null;
        }

        static float Num(JsonObject o, string key) { return o[key].GetValue<float>(); }

        internal static JsonNode ToNode(object v, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is string s) return JsonValue.Create(s);
            if (v is bool b) return JsonValue.Create(b);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToDouble(v));
            if (v is IList list)
            {
                var a = new JsonArray();
                foreach (var i in list) a.Add(ToNode(i, depth + 1));
                return a;
            }
            var o = new JsonObject();
            if (depth > 8 || v is Object) return o;
            foreach (var f in Fields(t)) o[f.Name] = ToNode(f.GetValue(v), depth + 1);
            return o;
        }
    }
}
