// Stands in for Unity's Component: the script or part attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_gameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_gameObject.SendMessage(methodName, value);
        }
    }
}
