// Stand-in for the NiceJson DOM (namespace GSSNiceJson): a JSON tree over .NET's own parser
// (System.Text.Json). Nodes are read-only views of the parsed document, with the indexers and casts
// the game calls. A value of any kind casts to string as its text (a JSON string without quotes),
// and numbers may be written as JSON numbers or as numeric strings.
using System.Globalization;
using System.Text.Json;

namespace GSSNiceJson
{
    public class JsonNode
    {
        private static readonly JsonSerializerOptions PrettyPrint = new JsonSerializerOptions { WriteIndented = true };

        internal JsonElement _element;

        public static JsonNode ParseJsonString(string json)
        {
            return Wrap(JsonSerializer.Deserialize<JsonElement>(json));
        }

        private static JsonNode Wrap(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return new JsonObject { _element = element };
                case JsonValueKind.Array:
                    return new JsonArray { _element = element };
                default:
                    return new JsonNode { _element = element };
            }
        }

        // Null for a missing key or a node that is not an object.
        public JsonNode this[string key]
        {
            get
            {
                JsonElement value;
                return _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out value) ? Wrap(value) : null;
            }
        }

        public JsonNode this[int index]
        {
            get { return Wrap(_element[index]); }
        }

        public bool ContainsKey(string key)
        {
            return this[key] != null;
        }

        public string ToJsonString()
        {
            return JsonSerializer.Serialize(_element);
        }

        public string ToJsonPrettyPrintString()
        {
            return JsonSerializer.Serialize(_element, PrettyPrint);
        }

        private string Text
        {
            get
            {
                switch (_element.ValueKind)
                {
                    case JsonValueKind.String:
                        return _element.GetString();
                    case JsonValueKind.Null:
                        return null;
                    default:
                        return _element.GetRawText();
                }
            }
        }

        public static explicit operator string(JsonNode node)
        {
            return node == null ? null : node.Text;
        }

        public static explicit operator int(JsonNode node)
        {
            return int.Parse(node.Text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public static explicit operator float(JsonNode node)
        {
            return float.Parse(node.Text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public class JsonObject : JsonNode
    {
    }

    public class JsonArray : JsonNode
    {
        public int Count
        {
            get { return _element.GetArrayLength(); }
        }
    }
}
