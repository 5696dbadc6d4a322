// Stand-in for the Boomlagoon JSON library: a JSON object of named values that the game builds and
// reads. Parsing and writing are handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType { String, Number, Object, Boolean, Null }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; private set; }
        public double Number { get; private set; }
        public JsonObject Obj { get; private set; }
        public bool Boolean { get; private set; }

        public static implicit operator JSONValue(string value)
        {
            return value == null ? new JSONValue { Type = JSONValueType.Null } : new JSONValue { Type = JSONValueType.String, Str = value };
        }

        public static implicit operator JSONValue(double value)
        {
            return new JSONValue { Type = JSONValueType.Number, Number = value };
        }

        public static implicit operator JSONValue(bool value)
        {
            return new JSONValue { Type = JSONValueType.Boolean, Boolean = value };
        }

        public static implicit operator JSONValue(JsonObject value)
        {
            return value == null ? new JSONValue { Type = JSONValueType.Null } : new JSONValue { Type = JSONValueType.Object, Obj = value };
        }

        internal static JSONValue From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return element.GetBoolean();
                case JsonValueKind.Object:
                    return JsonObject.From(element);
                // A JSON array also lands here and reads as Null in this stub, while the
                // Boomlagoon library has an Array value type of its own.
                default:
                    return new JSONValue { Type = JSONValueType.Null };
            }
        }

        internal void Write(Utf8JsonWriter writer)
        {
            switch (Type)
            {
                case JSONValueType.String:
                    writer.WriteStringValue(Str);
                    break;
                case JSONValueType.Number:
                    writer.WriteNumberValue(Number);
                    break;
                case JSONValueType.Boolean:
                    writer.WriteBooleanValue(Boolean);
                    break;
                case JSONValueType.Object:
                    Obj.Write(writer);
                    break;
                default:
                    writer.WriteNullValue();
                    break;
            }
        }

        public override string ToString()
        {
            return Type == JSONValueType.String ? Str : Type == JSONValueType.Object ? Obj.ToString() : Type == JSONValueType.Null ? "null" : Type == JSONValueType.Boolean ? (Boolean ? "true" : "false") : Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class JsonObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

        public void Add(string key, JSONValue value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Null when the key is missing or its value is not a string.
        /// </summary>
        public string GetString(string key)
        {
            return values.TryGetValue(key, out JSONValue value) && value.Type == JSONValueType.String ? value.Str : null;
        }

        public JsonObject GetObject(string key)
        {
            return values.TryGetValue(key, out JSONValue value) && value.Type == JSONValueType.Object ? value.Obj : null;
        }

        /// <summary>
        /// Null when the text is not a JSON object.
        /// </summary>
        public static JsonObject Parse(string text)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    return document.RootElement.ValueKind == JsonValueKind.Object ? From(document.RootElement) : null;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        internal static JsonObject From(JsonElement element)
        {
            var result = new JsonObject();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                result.Add(property.Name, JSONValue.From(property.Value));
            }
            return result;
        }

        internal void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONValue> pair in values)
            {
                writer.WritePropertyName(pair.Key);
                pair.Value.Write(writer);
            }
            writer.WriteEndObject();
        }

        public override string ToString()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
