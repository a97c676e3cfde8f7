// Stand-in for the MiniJSON-style JSON encoder/decoder that GARESTTracker calls (its source is not
// part of the project): the work is handed on to System.Text.Json. It is declared in SOLDARIA,
// the tracker's namespace, so it does not shadow SimpleJSON.JSON for files that use SimpleJSON.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SOLDARIA {
    public static class JSON {
        // Objects become Hashtable, arrays ArrayList, numbers double, then string, bool or null.
        public static object JsonDecode(string json, ref bool success) {
            success = false;
            if (json == null) return null;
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

        public static object JsonDecode(string json) {
            bool success = false;
            return JsonDecode(json, ref success);
        }

        // Returns null when a value cannot be written as JSON.
        public static string JsonEncode(object json) {
            using (MemoryStream stream = new MemoryStream()) {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) {
                    if (!Write(writer, json)) return null;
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

        private static bool Write(Utf8JsonWriter w, object value) {
            switch (value) {
                case null: w.WriteNullValue(); return true;
                case string s: w.WriteStringValue(s); return true;
                case bool b: w.WriteBooleanValue(b); return true;
                case char c: w.WriteStringValue(c.ToString()); return true;
                case int i: w.WriteNumberValue(i); return true;
                case long l: w.WriteNumberValue(l); return true;
                case float f when !float.IsNaN(f) && !float.IsInfinity(f): w.WriteNumberValue(f); return true;
                case IDictionary dict:
                    w.WriteStartObject();
                    foreach (DictionaryEntry entry in dict) {
                        w.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                        if (!Write(w, entry.Value)) return false;
                    }
                    w.WriteEndObject();
                    return true;
                case IEnumerable items:
                    w.WriteStartArray();
                    foreach (object item in items) {
                        if (!Write(w, item)) return false;
                    }
                    w.WriteEndArray();
                    return true;
            }
            if (value is IConvertible && !(value is DateTime) && !(value is Enum)) {
                double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (double.IsNaN(d) || double.IsInfinity(d)) return false;
                w.WriteNumberValue(d);
                return true;
            }
            w.WriteStringValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            return true;
        }
    }
}
