// Stand-in for SimpleJSON's JSONNode (the package's source is not part of the project): parsing is
// handed on to System.Text.Json; only the reads the game makes are offered.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON {
    public class JSONNode {
        private readonly JsonNode node;
        private readonly bool missing;

        private JSONNode(JsonNode node, bool missing) {
            this.node = node;
            this.missing = missing;
        }

        public static JSONNode Parse(string aJSON) {
            JsonNode parsed = JsonNode.Parse(aJSON, null, new JsonDocumentOptions {
                AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            return new JSONNode(parsed, false);
        }

        // As in SimpleJSON, a missing key or index gives a node that equals null, so chained reads
        // such as node["a"]["b"] do not throw.
        public JSONNode this[string aKey] {
            get {
                if (node is JsonObject obj && obj.TryGetPropertyValue(aKey, out JsonNode child)) {
                    return new JSONNode(child, false);
                }
                return new JSONNode(null, true);
            }
        }

        public JSONNode this[int aIndex] {
            get {
                if (node is JsonArray arr && aIndex >= 0 && aIndex < arr.Count) {
                    return new JSONNode(arr[aIndex], false);
                }
                return new JSONNode(null, true);
            }
        }

        public int Count {
            get {
                if (node is JsonArray arr) return arr.Count;
                if (node is JsonObject obj) return obj.Count;
                return 0;
            }
        }

        // Strings as they are, numbers and booleans as their JSON text, anything else "".
        public string Value {
            get {
                if (node is JsonValue value) {
                    if (value.TryGetValue(out string s)) return s;
                    return value.ToJsonString();
                }
                return "";
            }
        }

        public int AsInt {
            get {
                int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i);
                return i;
            }
        }

        public float AsFloat {
            get {
                float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f);
                return f;
            }
        }

        public bool AsBool {
            get {
                bool.TryParse(Value, out bool b);
                return b;
            }
        }

        public static implicit operator string(JSONNode d) {
            return d == null ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b) {
            bool aNull = ReferenceEquals(a, null) || a.missing || a.node == null;
            if (b == null) return aNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) {
            return !(a == b);
        }

        public override bool Equals(object obj) {
            return this == obj;
        }

        public override int GetHashCode() {
            return node == null ? 0 : node.GetHashCode();
        }

        public override string ToString() {
            return node == null ? "null" : node.ToJsonString();
        }
    }
}
