// Unity engine stand-in (not Unity): assets read from plain JSON files, JsonUtility's field mapping
// and PlayerPrefs kept in a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>A GameObject prefab, or an asset of T with the file's values; null when there is no such file.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(EngineHost.ResourcesFolder, path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            string json = File.ReadAllText(file);
            string name = Path.GetFileName(path);
            if (typeof(T) == typeof(GameObject))
            {
                return (T)(Object)new GameObject(name, false, false) { prefabSource = json };
            }
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            JsonUtility.FromJsonOverwrite(json, asset);
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// Unloads nothing and returns nothing, where Unity frees unreferenced assets and returns
        /// an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                Write(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            T obj = (T)Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            Apply(objectToOverwrite, doc.RootElement);
        }

        /// <summary>
        /// Takes every public instance field, readonly and NonSerialized ones included, which
        /// Unity's serializer skips; private fields count only with SerializeField, as in Unity.
        /// </summary>
        private static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));

        /// <summary>Sets the serialized fields, or else the settable properties, named in the JSON object.</summary>
        internal static void Apply(object target, JsonElement json)
        {
            Type type = target.GetType();
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo field = Fields(type).FirstOrDefault(f => f.Name == p.Name);
                if (field != null)
                {
                    field.SetValue(target, Read(p.Value, field.FieldType, field.GetValue(target)));
                    continue;
                }
                // Falls back to a public settable property of that name, which Unity's JsonUtility
                // never fills, since it maps fields only.
                PropertyInfo prop = type.GetProperty(p.Name);
                if (prop != null && prop.CanWrite)
                {
                    prop.SetValue(target, Read(p.Value, prop.PropertyType, prop.GetValue(target)));
                }
            }
        }

        private static object Read(JsonElement json, Type type, object existing)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
            }
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(json.GetDouble(), type);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement e in json.EnumerateArray())
                {
                    list.Add(Read(e, item, null));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object obj = existing ?? Activator.CreateInstance(type, true);
            Apply(obj, json);
            return obj;
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case string s:
                    writer.WriteStringValue(s);
                    break;
                case bool b:
                    writer.WriteBooleanValue(b);
                    break;
                case Enum e:
                    writer.WriteNumberValue(Convert.ToInt32(e));
                    break;
                case IList list:
                    writer.WriteStartArray();
                    foreach (object item in list)
                    {
                        Write(writer, item);
                    }
                    writer.WriteEndArray();
                    break;
                default:
                    if (value.GetType().IsPrimitive)
                    {
                        writer.WriteNumberValue(Convert.ToDouble(value));
                        break;
                    }
                    writer.WriteStartObject();
                    foreach (FieldInfo f in Fields(value.GetType()))
                    {
                        writer.WritePropertyName(f.Name);
                        Write(writer, f.GetValue(value));
                    }
                    writer.WriteEndObject();
                    break;
            }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;
        private static string loadedFrom;

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != EngineHost.PrefsFile)
                {
                    loadedFrom = EngineHost.PrefsFile;
                    prefs = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out string value) ? value : defaultValue;

        /// <summary>Writes the file at once, so the value outlasts the run.</summary>
        public static void SetString(string key, string value)
        {
            // The file is rewritten on each set, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            Prefs[key] = value;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(prefs));
        }
    }

    /// <summary>Builds an object tree from a prefab: name, layer, active, components by type name with their values, children.</summary>
    internal static class Assets
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject BuildPrefab(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            EngineHost.building++;
            try
            {
                return Build(doc.RootElement, null);
            }
            finally
            {
                EngineHost.building--;
            }
        }

        private static GameObject Build(JsonElement node, Transform parent)
        {
            bool hasComponents = node.TryGetProperty("components", out JsonElement components);
            bool rect = hasComponents && components.TryGetProperty("RectTransform", out _);
            GameObject go = new GameObject(node.GetProperty("name").GetString(), rect, true);
            if (parent != null)
            {
                go.transform.parent = parent;
            }
            if (node.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.GetInt32();
            }
            if (node.TryGetProperty("active", out JsonElement active))
            {
                go.SetActive(active.GetBoolean());
            }
            if (hasComponents)
            {
                foreach (JsonProperty c in components.EnumerateObject())
                {
                    Type type = FindType(c.Name);
                    Component component = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                    JsonUtility.Apply(component, c.Value);
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform);
                }
            }
            return go;
        }

        private static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Component).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                    .SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                types[name] = type;
            }
            return type;
        }
    }
}
