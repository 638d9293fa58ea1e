using System;
using System.Collections;
using System.Reflection;
using RG.Core.Base;
using UnityEngine;
using UnityEngine.Events;

namespace LanterixPlayer
{
    /// <summary>
    /// The engine's loader: objects get the serialized values a scene or asset file would hold. As the engine does,
    /// every serialized string, array, list, UnityEvent and serializable class holds a value (empty unless set).
    /// </summary>
    public static class Serialized
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>An asset with its serialized values: fill runs before Awake and OnEnable. The studio's assets keep the
        /// same id in every run (their save data is keyed by it), made here from their kind and name.</summary>
        public static T Asset<T>(string name, Action<T> fill = null) where T : ScriptableObject => EngineLoop.CreateAsset<T>(a =>
        {
            a.name = name;
            Defaults(a, 0);
            if (a is RGScriptableObject rg) rg.Set("_guid", rg.GuidPrefix + "_" + name);
            fill?.Invoke(a);
        });

        /// <summary>A component with its serialized values; in a scene builder or a prefab it wakes only later.</summary>
        public static T Add<T>(GameObject go, Action<T> fill = null) where T : Component
        {
            T c = go.AddComponent<T>();
            Defaults(c, 0);
            fill?.Invoke(c);
            return c;
        }

        /// <summary>A child object of parent (or a root object) with that name.</summary>
        public static GameObject Child(string name, Component parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>Sets a serialized field by name (public or private, on the class or a base class).</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Fields);
                if (f != null) { f.SetValue(target, value); return target; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Reads a field by name, as the editor's inspector shows it.</summary>
        public static V Get<V>(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Fields);
                if (f != null) return (V)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        static void Defaults(object target, int depth)
        {
            if (depth > 6) return;
            for (Type t = target.GetType(); t != null && t != typeof(UnityEngine.Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (typeof(IList).IsAssignableFrom(ft) && ft.IsGenericType) value = Activator.CreateInstance(ft);
                    else if (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) value = Activator.CreateInstance(ft, true);
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft)
                        && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        Defaults(value, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
        }
    }
}
