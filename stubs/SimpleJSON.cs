// Stands in for SimpleJSON, the JSON reader the game's scripts use; System.Text.Json does the parsing.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        /// <summary>
        /// A missing index or key gives this shared empty node, which does not compare equal to
        /// null, so the string conversion yields "" where real SimpleJSON's placeholder node
        /// compares equal to null and yields null.
        /// </summary>
        static readonly JSONNode missing = new JSONNode(default(JsonElement));
        readonly JsonElement element;

        JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public static JSONNode Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }

        public JSONNode this[int i]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array && i >= 0 && i < element.GetArrayLength())
                    return new JSONNode(element[i]);
                return missing;
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement value;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value))
                    return new JSONNode(value);
                return missing;
            }
        }

        public bool HasKey(string key)
        {
            JsonElement value;
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value);
        }

        public int Count
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array) return element.GetArrayLength();
                if (element.ValueKind != JsonValueKind.Object) return 0;
                int n = 0;
                foreach (JsonProperty p in element.EnumerateObject()) n++;
                return n;
            }
        }

        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return "";
                }
            }
        }

        public float AsFloat
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (float)d : 0f;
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

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }
    }
}
