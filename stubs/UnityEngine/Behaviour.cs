// Stands in for Unity's Behaviour: a component that can be enabled and disabled.
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.m_awoken)
                    EngineLoop.CallMessage(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }
}
