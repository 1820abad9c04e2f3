// Stand-in for the engine's serializer: which fields Unity would keep (public or [SerializeField], of a type it can store).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Picks, for each type, the fields that scene and asset JSON may set, caching the list after
    /// the first call and walking from the type up its bases until an engine base or Transform.
    /// Unlike Unity, whose serializer runs in native code on its own asset format, values here are
    /// read through a Newtonsoft serializer, whose converter loads a string as a Resources asset.
    /// </summary>
    internal static class StoredFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();
        private static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

        internal static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldResolver(), Converters = { new AssetConverter() } });

        /// <summary>The fields the engine stores for that type, from the most derived down to the engine's own bases.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (!fieldsByType.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type current = type; current != null && !engineBases.Contains(current) && current != typeof(Transform); current = current.BaseType)
                {
                    list.AddRange(current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
                }
                fields = list.ToArray();
                fieldsByType[type] = fields;
            }
            return fields;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                && IsStorable(field.FieldType);
        }

        internal static bool IsStorable(Type type)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                // A multidimensional array such as int[,] passes this check, unlike Unity, whose
                // serializer does not store multidimensional arrays.
                return ElementType(element) == null && IsStorable(element);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Namespace == "UnityEngine") || (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType);
        }

        /// <summary>The element type of an array or List, else null.</summary>
        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        internal static bool IsPlainClass(Type type)
        {
            return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && ElementType(type) == null && type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>An engine object inside data: a string is the Resources path of an asset; an object is a data asset
        /// written in place.</summary>
        private class AssetConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type == JTokenType.String)
                {
                    return Resources.Load((string)token, objectType);
                }
                if (token.Type != JTokenType.Object)
                {
                    return null;
                }
                Object asset = (Object)Activator.CreateInstance(SceneData.AssetType((JObject)token, objectType), true);
                SceneData.Apply(asset, (JObject)token);
                return asset;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>Newtonsoft contract that reads and writes what the engine stores for data classes and engine values.</summary>
        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsDefined(typeof(SerializableAttribute), false) || objectType.Namespace == "UnityEngine" || typeof(Object).IsAssignableFrom(objectType))
                {
                    return Fields(objectType).Cast<MemberInfo>().ToList();
                }
                return base.GetSerializableMembers(objectType);
            }

            // As the engine does, a data class without a parameterless constructor is made without calling one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && objectType.IsDefined(typeof(SerializableAttribute), false))
                {
                    contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                }
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
