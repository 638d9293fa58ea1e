// Stand-in for UnityEngine.GameObject: components, activity, tags, layers, scene membership, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unity's SendMessageOptions also has DontRequireReceiver. This stub has only RequireReceiver,
    /// so every SendMessage here logs an error when no component takes the message.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal int sceneHandle;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = SceneManager.CreationHandle;
            EngineLoop.gameObjects.Add(this);
            AddComponentRaw(typeof(Transform));
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any nonempty tag, and null or empty becomes "Untagged". Unity throws a
        /// UnityException when the tag is not defined in its tag manager.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string t) => tagValue == t;
        public Scene scene => new Scene(transform.root.gameObject.sceneHandle);

        #region Activity
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => Alive(this) && activeSelfValue && (transform.parent == null ? sceneHandle != SceneManager.AssetHandle : transform.parent.gameObject.activeInHierarchy);
        /// <summary>Part of a prefab made by EngineLoop.CreatePrefab: outside every scene, never woken, not found.</summary>
        internal bool isAsset => transform.root.gameObject.sceneHandle == SceneManager.AssetHandle;
        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            activeSelfValue = value;
            EngineLoop.Refresh(this);
        }
        #endregion

        #region Components
        /// <summary>Creates and attaches a component without engine messages.</summary>
        internal Component AddComponentRaw(Type type)
        {
            if (type == typeof(RectTransform) && components.Count > 0 && components[0].GetType() == typeof(Transform))
            {
                var old = (Transform)components[0];
                var rt = new RectTransform { gameObject = this };
                rt.TakeOver(old);
                components[0] = rt;
                old.destroyed = true;
                return rt;
            }
            if (components.Count > 0 && typeof(Transform).IsAssignableFrom(type) && type.IsInstanceOfType(components[0])) return components[0];
            var c = (Component)New(type);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) EngineLoop.Register(b);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = AddComponentRaw(componentType);
            EngineLoop.Refresh(this, c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => Alive(c) && type.IsInstanceOfType(c)).ToArray();

        IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var d in child.gameObject.Descendants(includeInactive)) yield return d;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public Component GetComponentInParent(Type type, bool includeInactive) => GetComponentsInParent(type, includeInactive).FirstOrDefault();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => Ancestors(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        #endregion

        #region Messages
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && Alive(mb) && Messages.Has(mb, methodName, value)) { any = true; Messages.Send(mb, methodName, value); }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        #endregion

        #region Find
        /// <summary>Finds an active object by name, or by a path "a/b/c" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/'), first = path.Split('/')[0];
            foreach (var go in EngineLoop.gameObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (!path.Contains('/')) { if (go.name == path) return go; continue; }
                if (go.transform.parent != null || go.name != first) continue;
                var t = go.transform.Find(path.Substring(first.Length + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        #endregion

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            EngineLoop.Deactivate(this);
            for (int i = components.Count - 1; i >= 1; i--) components[i].DestroyNow();
            transform.SetParentRaw(null);
            components[0].destroyed = true;
            destroyed = true;
            EngineLoop.gameObjects.Remove(this);
        }
    }
}
