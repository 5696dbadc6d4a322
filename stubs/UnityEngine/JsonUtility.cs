// Stand-in for the Unity engine's JsonUtility: writes the fields the engine serializes (public or
// [SerializeField], of serializable types) as JSON. Enums are written as numbers and references to
// engine objects as their names, since the stand-in has no asset database.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    WriteObject(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj)
        {
            writer.WriteStartObject();
            var types = new System.Collections.Generic.List<Type>();
            for (Type t = obj.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                types.Insert(0, t);
            }
            foreach (Type type in types)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Object.IsSerialized(field) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        writer.WritePropertyName(field.Name);
                        WriteValue(writer, field.GetValue(obj));
                    }
                }
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.WriteNullValue();
                    break;
                case string s:
                    writer.WriteStringValue(s);
                    break;
                case bool b:
                    writer.WriteBooleanValue(b);
                    break;
                case Enum e:
                    writer.WriteNumberValue(Convert.ToInt64(e));
                    break;
                // Other integer types such as uint, ulong or sbyte fall through to WriteObject and
                // come out as {}; the engine writes them as numbers.
                case int or long or short or byte:
                    writer.WriteNumberValue(Convert.ToInt64(value));
                    break;
                case float or double:
                    writer.WriteNumberValue(Convert.ToDouble(value));
                    break;
                case Object o:
                    writer.WriteStringValue(o.name);
                    break;
                case IEnumerable list:
                    writer.WriteStartArray();
                    foreach (object item in list)
                    {
                        WriteValue(writer, item);
                    }
                    writer.WriteEndArray();
                    break;
                // Any class or struct not matched above is written field by field, even without
                // [Serializable]; the engine writes only serializable types.
                default:
                    WriteObject(writer, value);
                    break;
            }
        }
    }
}
