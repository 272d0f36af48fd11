// Stand-in for SimpleJSON, which no registry serves: JSON.Parse and JSONNode, read through
// System.Text.Json. A missing key or index, and a JSON null, give a node equal to null; a JSON
// null's Value is "null".
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument document = JsonDocument.Parse(text))
                return new JSONNode(document.RootElement.Clone(), true);
        }
    }

    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool exists;

        internal JSONNode(JsonElement element, bool exists)
        {
            this.element = element;
            this.exists = exists;
        }

        bool IsNull { get { return !exists || element.ValueKind == JsonValueKind.Null; } }

        public JSONNode this[string key]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement value))
                    return new JSONNode(value, true);
                return new JSONNode(default, false);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength())
                    return new JSONNode(element[index], true);
                return new JSONNode(default, false);
            }
        }

        public int Count
        {
            get
            {
                if (!exists)
                    return 0;
                if (element.ValueKind == JsonValueKind.Array)
                    return element.GetArrayLength();
                int count = 0;
                if (element.ValueKind == JsonValueKind.Object)
                    foreach (JsonProperty property in element.EnumerateObject())
                        count++;
                return count;
            }
        }

        public string Value
        {
            get
            {
                if (!exists)
                    return "";
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Null: return "null";
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return "";
                }
            }
        }

        public int AsInt
        {
            get
            {
                double number;
                return double.TryParse(Value, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out number) ? (int)number : 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool flag;
                // A Value that is neither true nor false falls back to AsInt, so a string "yes"
                // gives false here, while SimpleJSON gives true for any non-empty Value; "1" gives
                // true in both.
                return bool.TryParse(Value, out flag) ? flag : AsInt != 0;
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null)
                return ReferenceEquals(a, null) || a.IsNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return element.GetHashCode();
        }

        public override string ToString()
        {
            return exists ? element.GetRawText() : "";
        }
    }
}
