// Stands in for Unity's GameObject: a named node of the scene with its components, active state, Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_isAsset;
        [NonSerialized] internal bool m_inPrefab; // made by a prefab builder while a scene was being built
        [NonSerialized] internal bool m_dontDestroyOnLoad;
        [NonSerialized] readonly Transform m_transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool clone)
        {
            this.name = name;
            m_isAsset = EngineLoop.BuildingAsset > 0;
            m_inPrefab = EngineLoop.BuildingAsset > 1;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            EngineLoop.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_isAsset)
                    return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.gameObject.m_activeSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was && !activeInHierarchy)
                EngineLoop.Deactivate(this);
            else if (!was && activeInHierarchy)
                EngineLoop.Activate(this);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (activeInHierarchy)
                EngineLoop.Awaken(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && c.GetType().Name == type)
                    return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                    list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list) where T : Component
        {
            if (!includeInactive && !go.m_activeSelf)
                return;
            foreach (Component c in go.m_components)
                if (!c.m_destroyed && c is T t)
                    list.Add(t);
            foreach (Transform child in go.m_transform.m_children)
                Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    received |= EngineLoop.CallMessage(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in EngineLoop.SceneObjects())
                {
                    if (go.transform.m_parent != null || go.name != rootName)
                        continue;
                    if (slash < 0)
                        return go.activeInHierarchy ? go : null;
                    Transform found = go.transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                        return found.gameObject;
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.SceneObjects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            BoxCollider box = go.AddComponent<BoxCollider>();
            if (type == PrimitiveType.Plane)
                box.size = new Vector3(10f, 0f, 10f);
            return go;
        }
    }

    public enum PrimitiveType
    {
        Plane = 4
    }

    public enum SendMessageOptions
    {
        RequireReceiver
    }
}
