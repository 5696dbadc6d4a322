// Stand-in for the Unity engine's UnityEngine.Object: names, Instantiate (a copy of the object tree
// with its serialized fields, the way the engine copies a prefab) and Destroy (at the end of the
// frame, or after a delay). A destroyed object compares equal to null, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Only the short type name is used, so a GameObject named Cube gives "Cube
            // (GameObject)"; the engine writes the full name, "Cube (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Anything that is neither a GameObject nor a Component, such as a Material, fails
            // this cast; the engine copies such objects as well.
            GameObject source = original is GameObject go ? go : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            CopyFields(map);
            copy.name = source.name + "(Clone)";
            if (copy.activeInHierarchy)
            {
                Engine.OnActivated(copy, true);
            }
            return map[original];
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.FindObjectOfType<T>();
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, parent, source.activeSelf);
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component c = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(c);
                if (c is MonoBehaviour behaviour)
                {
                    Engine.Add(behaviour);
                }
                if (component is Behaviour b)
                {
                    ((Behaviour)c).enabledField = b.enabledField;
                }
                map[component] = c;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        private static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopySerialized(pair.Key, pair.Value, map, 0);
                }
            }
        }

        private static void CopySerialized(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field))
                    {
                        continue;
                    }
                    object value = CopyValue(field.GetValue(source), field.FieldType, map, depth);
                    if (value != Skip)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static readonly object Skip = new object();

        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField));
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                return o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
            }
            // A struct is kept as a whole, so references inside it still point into the original
            // tree and lists in it stay shared; the engine copies struct fields one by one and
            // remaps such references.
            if (type.IsValueType || type == typeof(string))
            {
                return value;
            }
            if (depth > 7 || typeof(Delegate).IsAssignableFrom(type))
            {
                return Skip;
            }
            // A null array, List or [Serializable] class stays null in the copy; the engine's
            // serializer keeps no null for these and gives an empty array or list or a new
            // instance.
            if (value == null)
            {
                return null;
            }
            if (type.IsArray)
            {
                var array = (Array)value;
                Type element = type.GetElementType();
                Array result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), element, map, depth + 1), i);
                }
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    result.Add(CopyValue(item, element, map, depth + 1));
                }
                return result;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract)
            {
                // The copy takes the value's runtime type, so a subclass survives; the engine
                // copies by the declared field type and drops the subclass's fields.
                object result = Activator.CreateInstance(value.GetType(), true);
                CopySerialized(value, result, map, depth + 1);
                return result;
            }
            return Skip;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
