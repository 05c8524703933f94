// Stand-in for the NiceJson DOM as it is named in namespace PMNiceJson: a thin view over the one
// DOM written in GSSNiceJson, with the members this namespace's caller uses.
namespace PMNiceJson
{
    public class JsonNode
    {
        private readonly GSSNiceJson.JsonNode _node;

        private JsonNode(GSSNiceJson.JsonNode node)
        {
            _node = node;
        }

        public static JsonNode ParseJsonString(string json)
        {
            return new JsonNode(GSSNiceJson.JsonNode.ParseJsonString(json));
        }

        public JsonNode this[string key]
        {
            get { return new JsonNode(_node[key]); }
        }

        public JsonNode this[int index]
        {
            get { return new JsonNode(_node[index]); }
        }

        public bool ContainsKey(string key)
        {
            return _node.ContainsKey(key);
        }

        public string ToJsonPrettyPrintString()
        {
            return _node.ToJsonPrettyPrintString();
        }

        public static explicit operator int(JsonNode node)
        {
            return (int)node._node;
        }
    }
}
