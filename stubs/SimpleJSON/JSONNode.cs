// Stand-in for SimpleJSON's JSONNode (the package's source is not part of the project): parsing is
// handed on to System.Text.Json; only the reads the game makes are offered.
using System.Text.Json.Nodes;

namespace SimpleJSON {
    public class JSONNode {
        private readonly JsonNode node;

        private JSONNode(JsonNode node) {
            this.node = node;
        }

        public static JSONNode Parse(string aJSON) {
            return new JSONNode(JsonNode.Parse(aJSON));
        }

        // As in SimpleJSON, a missing key or index gives a node that equals null, so chained reads
        // such as node["a"]["b"] do not throw.
        public JSONNode this[string aKey] {
            get { return new JSONNode(node is JsonObject obj && obj.TryGetPropertyValue(aKey, out JsonNode child) ? child : null); }
        }

        public JSONNode this[int aIndex] {
            get { return new JSONNode(node is JsonArray arr && aIndex >= 0 && aIndex < arr.Count ? arr[aIndex] : null); }
        }

        // The length of an array, else 0.
        public int Count {
            get { return node is JsonArray arr ? arr.Count : 0; }
        }

        // A string as it is, other values as their JSON text, a missing node "".
        public string Value {
            get { return node == null ? "" : node.ToString(); }
        }

        public static bool operator ==(JSONNode a, object b) {
            bool aNull = ReferenceEquals(a, null) || a.node == null;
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
    }
}
