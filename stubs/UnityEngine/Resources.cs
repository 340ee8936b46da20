// Stand-in for Unity's Resources and JsonUtility (the Unity engine can't be had here). Resources
// reads the Resources folder beside the program: TextAsset from .json or .txt, Sprite from .png, a
// ScriptableObject from .json filled as JsonUtility does, where a field of an Object type holds the
// Resources path of that asset. A loaded asset is kept, so loading it again gives the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Load turns a Resources path and a type into a file by trying that type's extensions in
    /// order, then builds the asset, names it after the last part of the path and caches it under
    /// the path and type; LoadAll passes each matching file below a folder through Load, in ordinal
    /// order. JsonUtility's resolver picks fields by Unity's rules and loads each Object-typed
    /// field through Load.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T) Load(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => Extensions(typeof(T)).Contains(Path.GetExtension(f)))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(Path.ChangeExtension(Path.GetRelativePath(Root, f), null)))
                .ToArray();
        }

        internal static Object Load(string path, Type type)
        {
            path = path.Replace('\\', '/');
            if (_loaded.TryGetValue((path, type), out var asset))
            {
                return asset;
            }
            var file = Extensions(type).Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
            if (file == null)
            {
                return null;
            }
            if (type == typeof(Sprite))
            {
                asset = new Sprite();
            }
            else if (type == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllText(file));
            }
            else
            {
                asset = (Object) JsonUtility.FromJson(File.ReadAllText(file), type);
            }
            asset.name = Path.GetFileName(path);
            return _loaded[(path, type)] = asset;
        }

        private static string[] Extensions(Type type)
        {
            return type == typeof(Sprite) ? new[] {".png"} : type == typeof(TextAsset) ? new[] {".json", ".txt"} : new[] {".json"};
        }
    }

    /// <summary>
    /// Public fields and [SerializeField] private ones; bad JSON throws ArgumentException.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings {ContractResolver = new FieldResolver()};

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, _settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T) FromJson(json, typeof(T));
        }

        internal static object FromJson(string json, Type type)
        {
            try
            {
                return JsonConvert.DeserializeObject(json, type, _settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (var type = objectType; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
                {
                    fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                if (typeof(Object).IsAssignableFrom(property.PropertyType))
                {
                    property.Converter = new AssetPathConverter();
                }
                return property;
            }
        }

        private class AssetPathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return true;
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.Value is string path ? Resources.Load(path, objectType) : null;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // An asset field is written as the asset's name, where Unity's JsonUtility writes
                // an instance ID.
                writer.WriteValue((value as Object)?.name);
            }
        }
    }
}
