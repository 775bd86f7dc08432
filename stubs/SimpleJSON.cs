// Stand-in for the SimpleJSON library: JSONNode parsing and lookup, handing on to System.Text.Json.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode node;

        JSONNode(JsonNode node)
        {
            this.node = node;
        }

        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonNode.Parse(aJSON));
        }

        /// <summary>
        /// A missing key, or a node that is not an object, gives a new node around null here, where
        /// SimpleJSON returns a lazy-creator node that compares equal to null.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                JsonNode value = null;
                if (obj != null && aKey != null)
                {
                    obj.TryGetPropertyValue(aKey, out value);
                }
                return new JSONNode(value);
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                JsonArray arr = node as JsonArray;
                return new JSONNode(arr != null && aIndex >= 0 && aIndex < arr.Count ? arr[aIndex] : null);
            }
        }

        public int Count
        {
            get
            {
                if (node is JsonArray arr) return arr.Count;
                if (node is JsonObject obj) return obj.Count;
                return 0;
            }
        }

        public string Value
        {
            get
            {
                JsonValue value = node as JsonValue;
                if (value == null) return "";
                if (value.GetValueKind() == JsonValueKind.String) return value.GetValue<string>();
                return value.ToJsonString();
            }
        }

        public int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        public override string ToString()
        {
            return node == null ? "" : node.ToJsonString();
        }

        public static implicit operator string(JSONNode d)
        {
            return d is null ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, string b) { return (string)a == b; }
        public static bool operator !=(JSONNode a, string b) { return (string)a != b; }
        public static bool operator ==(string a, JSONNode b) { return a == (string)b; }
        public static bool operator !=(string a, JSONNode b) { return a != (string)b; }

        public override bool Equals(object obj)
        {
            if (obj is string s) return Value == s;
            if (obj is JSONNode n) return ReferenceEquals(this, n) || ToString() == n.ToString();
            return false;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
