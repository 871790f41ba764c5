// Stands in for Unity's Transform: position, rotation and scale in a parent-child hierarchy, Find by name or path.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        [NonSerialized] internal Vector3 m_localPosition = Vector3.zero;
        [NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                bool wasActive = gameObject.activeInHierarchy;
                if (m_parent != null)
                    m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null)
                    value.m_children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value == null ? new Vector3(1f, 1f, 1f) : value.lossyScale;
                m_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                bool isActive = gameObject.activeInHierarchy;
                if (wasActive && !isActive)
                    EngineLoop.Deactivate(gameObject);
                else if (!wasActive && isActive)
                    EngineLoop.Activate(gameObject);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                    t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_children)
                    if (child.name == part && !child.m_destroyed)
                    {
                        next = child;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            // The loop walks a copy of the children made when it starts, so a child added, moved
            // away or destroyed during a foreach does not change what is visited. Unity's
            // enumerator reads the live list by index, so there, moving the current child out
            // during the loop skips the child after it.
            return m_children.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        internal Vector3 InverseTransformVector(Vector3 vector)
        {
            return InverseTransformPoint(vector) - InverseTransformPoint(Vector3.zero);
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
        }

        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z));
        }
    }
}
