// Stand-in for the MiniJSON-style JSON encoder/decoder that GARESTTracker calls (its source is not
// part of the project): the work is handed on to System.Text.Json. It is declared in SOLDARIA,
// the tracker's namespace, so it does not shadow SimpleJSON.JSON for files that use SimpleJSON.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SOLDARIA {
    public static class JSON {
        // Objects become Hashtable, arrays ArrayList, numbers double, then string, bool or null.
        public static object JsonDecode(string json, ref bool success) {
            success = false;
            try {
                using (JsonDocument doc = JsonDocument.Parse(json)) {
                    object result = Convert(doc.RootElement);
                    success = true;
                    return result;
                }
            } catch (JsonException) {
                return null;
            }
        }

        // The tracker's requests hold tables, lists, strings, ints and floats.
        public static string JsonEncode(object json) {
            using (MemoryStream stream = new MemoryStream()) {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) {
                    Write(writer, json);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object Convert(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    Hashtable table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
                    return table;
                case JsonValueKind.Array:
                    ArrayList list = new ArrayList();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                    return list;
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        private static void Write(Utf8JsonWriter w, object value) {
            switch (value) {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case int i: w.WriteNumberValue(i); break;
                case float f: w.WriteNumberValue(f); break;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict) {
                        w.WritePropertyName(entry.Key.ToString());
                        Write(w, entry.Value);
                    }
                    w.WriteEndObject();
                    break;
                case IEnumerable items:
                    w.WriteStartArray();
                    foreach (object item in items) Write(w, item);
                    w.WriteEndArray();
                    break;
                default: w.WriteStringValue(value.ToString()); break;
            }
        }
    }
}
