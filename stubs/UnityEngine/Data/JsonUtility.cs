// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON of an object's serialized fields
// (public fields and [SerializeField] private ones, [Serializable] nested types, arrays, lists).
// Newtonsoft.Json does the reading and writing; the rules below make it follow Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        /// <summary>
        /// The type goes straight to Newtonsoft, so an array or primitive type is read as such.
        /// Unity's FromJson rejects any type that is not an object type.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try { return JsonConvert.DeserializeObject(json, type, Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        // Unity's serializer: fields only (no properties), engine object references skipped, no
        // nulls written (a null string is "", a null array/list is [], a null nested object is a
        // default one), objects without a parameterless constructor still created.
        sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                var chain = new List<Type>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(JsonUtility).Assembly) break;
                    chain.Insert(0, t);
                }
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerializedField(f)) list.Add(f);
                return list;
            }

            static bool IsSerializedField(FieldInfo f)
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
                if (f.IsDefined(typeof(CompilerGeneratedAttribute), false)) return false;
                if (!f.IsPublic && !f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField")) return false;
                return IsSerializableType(f.FieldType);
            }

            internal static bool IsSerializableType(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
                if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(t)) return false;
                if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
                if (t.IsValueType && t.Namespace == "UnityEngine" && t.Assembly == typeof(JsonUtility).Assembly) return true;
                return t.IsDefined(typeof(SerializableAttribute), false);
            }

            static bool IsSerializableElement(Type t)
            {
                return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                var type = ((FieldInfo)member).FieldType;
                if (type.IsClass)
                    p.ValueProvider = new NoNullValueProvider(p.ValueProvider, type);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    c.OverrideCreator = null;
                    c.CreatorParameters.Clear();
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }

        // Writes "" / [] / a default object where the field holds null; reads pass through.
        sealed class NoNullValueProvider : IValueProvider
        {
            readonly IValueProvider inner; readonly Type type;
            public NoNullValueProvider(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) { inner.SetValue(target, value); }
            public object GetValue(object target)
            {
                var v = inner.GetValue(target);
                if (v != null) return v;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(type, true);
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
