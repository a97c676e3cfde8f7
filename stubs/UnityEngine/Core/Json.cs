// Stand-in for UnityEngine.JsonUtility (Unity does not run here): fills public fields through System.Text.Json.
using System.Text.Json;

namespace UnityEngine {
    public static class JsonUtility {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        // Throws on malformed text, as Unity's does.
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
