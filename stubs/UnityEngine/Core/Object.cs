// Stand-in for UnityEngine.Object: the null rule for destroyed objects, names, ids, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        int instanceId = --nextId;
        internal bool destroyed, destroyQueued;
        string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public HideFlags hideFlags { get; set; }

        /// <summary>True when the object exists and was not destroyed (the engine's null rule).</summary>
        internal static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// In this stub two distinct destroyed objects compare equal, because both fail Alive. In
        /// Unity, two non-null references are compared by instance id, so two different destroyed
        /// objects stay unequal, and only a destroyed object against a null reference is equal.
        /// </summary>
        public static bool operator ==(Object a, Object b) => !Alive(a) && !Alive(b) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !Alive(this);
        public override int GetHashCode() => instanceId;
        public override string ToString() => Alive(this) ? $"{name} ({GetType().FullName})" : "null";

        #region Destroy
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            if (t > 0f) EngineLoop.DestroyLater(obj, Time.time + t);
            else if (!obj.destroyQueued) { obj.destroyQueued = true; EngineLoop.destroyQueue.Add(obj); }
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// This stub ignores allowDestroyingAssets and destroys any live object. Unity refuses to
        /// destroy an asset unless that argument is true, logging an error instead.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (Alive(obj)) obj.DestroyNow(); }

        /// <summary>Destroys the object now: engine messages, then the null rule applies.</summary>
        internal virtual void DestroyNow() => destroyed = true;

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go) && !go.isAsset) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object => (T)Find(typeof(T), false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T), false).Cast<T>().ToArray();

        static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var go in EngineLoop.gameObjects.ToArray())
            {
                if (!Alive(go) || go.isAsset || !includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (Alive(c) && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (var so in EngineLoop.scriptableObjects.ToArray())
                if (Alive(so) && type.IsInstanceOfType(so)) yield return so;
        }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => Clone(original, null, false, null, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                var srcGo = original as GameObject ?? ((Component)original).gameObject;
                var copy = CloneHierarchy(srcGo, map);
                foreach (var pair in map.ToArray()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                copy.name = srcGo.name + "(Clone)";
                Transform t = copy.transform, st = srcGo.transform;
                t.SetParentRaw(parent);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot; }
                else if (parent == null || worldStays) { t.position = st.position; t.rotation = st.rotation; }
                EngineLoop.Activate(copy);
                return map[original];
            }
            var clone = New(original.GetType());
            map[original] = clone;
            CopyFields(original, clone, map);
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject so) so.Created();
            return clone;
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            foreach (var c in src.components)
            {
                if (!Alive(c)) continue;
                var cc = c is Transform && !(c is RectTransform) ? go.transform : go.AddComponentRaw(c.GetType());
                if (c is Transform st) ((Transform)cc).CopyLocal(st);
                if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabledValue;
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneHierarchy(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        /// <summary>A new object of the type: by its parameterless constructor, else blank with a fresh id.</summary>
        internal static Object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) return (Object)Activator.CreateInstance(t, true);
            var o = (Object)RuntimeHelpers.GetUninitializedObject(t);
            o.instanceId = --nextId; o.objName = "";
            return o;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type t, Type stop)
        {
            for (; t != null && t != stop && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }

        /// <summary>A field the engine serializes: public or [SerializeField], not static, not [NonSerialized].</summary>
        internal static bool IsSerialized(FieldInfo f) => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true));

        static Type EngineBase(Type t)
        {
            for (var b = t; b != null; b = b.BaseType)
                if (b == typeof(MonoBehaviour) || b == typeof(ScriptableObject) || b == typeof(Behaviour) || b == typeof(Transform) || b == typeof(Component)) return b;
            return typeof(Object);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Types the engine serializes: primitives, enums, strings, its own structs, [Serializable] classes and
        /// structs outside System, arrays and lists of those; references to objects when objectRefs is set.</summary>
        internal static bool Supported(Type t, bool objectRefs)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return objectRefs;
            var e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (e != null) return !e.IsArray && !IsList(e) && Supported(e, objectRefs);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsArray) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsSerializable && !(t.Namespace ?? "").StartsWith("System");
        }

        /// <summary>Copies fields as the engine's copy does: the serialized fields of scripts (plain data by value), every
        /// field of the engine's and packages' own types; references to parts of the copied hierarchy are remapped.</summary>
        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            var type = src.GetType();
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in AllFields(type, EngineBase(type)))
            {
                string ns = f.DeclaringType.Namespace ?? "";
                bool engineOwn = ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro");
                if (engineOwn || IsSerialized(f) && Supported(f.FieldType, true)) f.SetValue(dst, CloneValue(f.GetValue(src), map, engineOwn, 0));
            }
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, bool shallow, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 10 || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, shallow, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var e in (System.Collections.IList)v) list.Add(CloneValue(e, map, shallow, depth + 1));
                return list;
            }
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true); // a copy's events start with no runtime listeners
            if (shallow || !Supported(t, true)) return v;
            var copy = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) && Supported(f.FieldType, true)) f.SetValue(copy, CloneValue(f.GetValue(v), map, shallow, depth + 1));
            return copy;
        }
        #endregion
    }

    /// <summary>Stand-in for UnityEngine.ScriptableObject: a data object with Awake/OnEnable/OnDisable/OnDestroy messages.</summary>
    public class ScriptableObject : Object
    {
        public ScriptableObject() { EngineLoop.scriptableObjects.Add(this); }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Created();
            return so;
        }

        internal void Created()
        {
            if (!EngineLoop.scriptableObjects.Exists(o => ReferenceEquals(o, this))) EngineLoop.scriptableObjects.Add(this); // by reference: assets may override Equals
            Messages.Call(this, "Awake");
            Messages.Call(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            Messages.Call(this, "OnDisable");
            Messages.Call(this, "OnDestroy");
            destroyed = true;
            EngineLoop.scriptableObjects.RemoveAll(o => ReferenceEquals(o, this));
        }
    }
}
