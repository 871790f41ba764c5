// Stands in for Unity's script attributes.
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// Ignores menuName, which Unity's component menu uses.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
