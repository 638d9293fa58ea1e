// Stand-in for UnityEngine.JsonUtility over Newtonsoft.Json: the fields the engine serializes (public or [SerializeField],
// not [NonSerialized], no properties), of the types it serializes; references to UnityEngine.Object are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                bool engineStruct = type.IsValueType && type.Namespace == "UnityEngine";
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((engineStruct || Object.IsSerialized(f)) && Serializable(f.FieldType) && members.All(m => m.Name != f.Name)) members.Add(f);
                return members;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                var ft = ((FieldInfo)member).FieldType;
                if (ft == typeof(string)) p.ValueProvider = new NonNull(p.ValueProvider, () => "");
                else if (ft.IsArray) p.ValueProvider = new NonNull(p.ValueProvider, () => Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsList(ft)) p.ValueProvider = new NonNull(p.ValueProvider, () => Activator.CreateInstance(ft));
                return p;
            }

            static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            static bool Serializable(Type t) => Object.Supported(t, false);
        }

        class NonNull : IValueProvider
        {
            readonly IValueProvider inner; readonly Func<object> empty;
            public NonNull(IValueProvider inner, Func<object> empty) { this.inner = inner; this.empty = empty; }
            public object GetValue(object target) => inner.GetValue(target) ?? empty();
            public void SetValue(object target, object value) => inner.SetValue(target, value ?? empty());
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            FloatParseHandling = FloatParseHandling.Double,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            // Unity's ToJson throws an ArgumentException for engine types other than MonoBehaviour
            // and ScriptableObject. This stub has no such check and serializes them like any other
            // object.
            if (obj == null) return "";
            var t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsEnum || t.IsArray || obj is System.Collections.IList) return "{}";
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(settings).Serialize(w, obj);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            // Unity also throws this ArgumentException for abstract types. Here an abstract type
            // gets past this check and throws from the instance creation below instead.
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = type.IsValueType ? Activator.CreateInstance(type) : CreateDefault(type);
            using (var r = new StringReader(json)) JsonSerializer.Create(settings).Populate(r, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            using (var r = new StringReader(json)) JsonSerializer.Create(settings).Populate(r, objectToOverwrite);
        }

        static object CreateDefault(Type type) => type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
    }
}
