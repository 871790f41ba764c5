// Stands in for Unity's UnityEngine.Object: names, instance ids, null-equality of destroyed objects,
// Destroy at the end of the frame, Instantiate of whole GameObject trees with their fields, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;

        [NonSerialized] internal readonly int m_instanceId = ++s_nextId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.m_name : m_name; }
            set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marking the root keeps a child's whole tree across loads here, while Unity applies
            // DontDestroyOnLoad only to root objects and warns for others.
            if (go != null)
                go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    list.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c))
                        list.Add(c);
            }
            return list.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            CopyFields(map);
            EngineLoop.Activate(clone);
            return map[original];
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            CopyFields(map);
            EngineLoop.Activate(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true);
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform;
            t.m_localPosition = source.transform.m_localPosition;
            t.m_localRotation = source.transform.m_localRotation;
            t.m_localScale = source.transform.m_localScale;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
                CloneTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform)
                    continue;
                for (Type type = pair.Key.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsCopied(field))
                        {
                            object value = CopyValue(field.GetValue(pair.Key), map, 0, out bool skip);
                            if (!skip)
                                field.SetValue(pair.Value, value);
                        }
            }
        }

        // Unity copies public and [SerializeField] fields of scripts; the stand-ins' own state is copied whole.
        static bool IsCopied(FieldInfo field)
        {
            if (field.IsNotSerialized || field.IsInitOnly || field.IsLiteral)
                return false;
            string assembly = field.DeclaringType.Assembly.GetName().Name;
            // Private fields declared in a class of the Plugins assembly are copied too, though
            // Unity copies a script's private field only when it is marked SerializeField.
            return field.IsPublic || assembly == "UnityEngine" || assembly == "Plugins" || field.IsDefined(typeof(SerializeField), true);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth, out bool skip)
        {
            skip = false;
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            if (value is Delegate || depth > 4)
            {
                skip = true;
                return null;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, out _), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0]))
                {
                    skip = true;
                    return null;
                }
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map, depth + 1, out _));
                return copy;
            }
            if (type.IsSerializable && !(value is IEnumerable))
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        object v = CopyValue(field.GetValue(value), map, depth + 1, out bool s);
                        if (!s)
                            field.SetValue(copy, v);
                    }
                return copy;
            }
            skip = true;
            return null;
        }
    }
}
