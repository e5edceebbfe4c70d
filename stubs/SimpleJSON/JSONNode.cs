// Stands in for the parts of the SimpleJSON library that the project lacks beside
// src/Assets/SimpleJSON/JSONData.cs (JSONData, JSONLazyCreator, JSON): JSONNode, JSONArray, JSONClass,
// JSONBinaryTag and a small JSON reader of our own. Values are kept as text, as JSONData keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Imitates SimpleJSON's node tree for reading. Parse builds arrays, objects and text values,
    /// and the As getters convert that text with the invariant culture, giving zero for text that
    /// is not a number.
    /// </summary>
    public enum JSONBinaryTag { Array = 1, Class, Value, IntValue, DoubleValue, BoolValue, FloatValue }

    public class JSONNode
    {
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        public virtual string Value { get { return ""; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Serialize(BinaryWriter aWriter) { }
        /// <summary>
        /// In this stub, arrays and objects do not override ToString or Serialize, so they give the
        /// fixed text "JSONNode" and write nothing, where SimpleJSON writes the node out as JSON
        /// text or binary.
        /// </summary>
        public override string ToString() { return "JSONNode"; }
        public virtual string ToString(string aPrefix) { return "JSONNode"; }

        public virtual int AsInt
        {
            get { int v; return int.TryParse(Value, NumberStyles.Integer, inv, out v) ? v : 0; }
            set { Value = value.ToString(inv); }
        }
        public virtual float AsFloat
        {
            get { float v; return float.TryParse(Value, NumberStyles.Float, inv, out v) ? v : 0f; }
            set { Value = value.ToString(inv); }
        }
        public virtual double AsDouble
        {
            get { double v; return double.TryParse(Value, NumberStyles.Float, inv, out v) ? v : 0.0; }
            set { Value = value.ToString(inv); }
        }
        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
            set { Value = value ? "true" : "false"; }
        }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public static string Escape(string aText)
        {
            var sb = new StringBuilder();
            foreach (char c in aText ?? "")
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        // Reads JSON text: objects, arrays, strings (with escapes), numbers, true, false, null.
        // Numbers and the words are kept as their text. Blank text gives null; bad text throws.
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            int pos = 0;
            JSONNode node = ReadValue(aJSON, ref pos);
            SkipSpace(aJSON, ref pos);
            if (pos < aJSON.Length)
                throw Bad(aJSON, pos);
            return node;
        }

        static Exception Bad(string s, int pos)
        {
            return new FormatException("JSON: unexpected " + (pos < s.Length ? "'" + s[pos] + "'" : "end") + " at " + pos);
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }

        static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c)
                throw Bad(s, pos);
            pos++;
        }

        static JSONNode ReadValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
                throw Bad(s, pos);
            char c = s[pos];
            if (c == '{')
            {
                var obj = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"')
                        throw Bad(s, pos);
                    string key = ReadString(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj.Add(key, ReadValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ReadValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"')
                return new JSONData(ReadString(s, ref pos));
            int start = pos;
            while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.'))
                pos++;
            string word = s.Substring(start, pos - start);
            double number;
            if (word == "true" || word == "false" || word == "null"
                || (word.Length > 0 && double.TryParse(word, NumberStyles.Float, inv, out number)))
                return new JSONData(word);
            throw Bad(s, start);
        }

        static string ReadString(string s, ref int pos)
        {
            var sb = new StringBuilder();
            pos++;
            while (pos < s.Length && s[pos] != '"')
            {
                char c = s[pos++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (pos >= s.Length)
                    break;
                c = s[pos++];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length)
                            throw Bad(s, pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }
            if (pos >= s.Length)
                throw Bad(s, pos);
            pos++;
            return sb.ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override int Count { get { return m_List.Count; } }

        public override JSONNode this[int aIndex]
        {
            // Only the getter is overridden here, so assigning through this indexer falls to the
            // base setter and does nothing, while SimpleJSON's array setter replaces the element
            // in range or appends one.
            get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : new JSONLazyCreator(this); }
        }

        public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }
    }

    public class JSONClass : JSONNode
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override int Count { get { return m_Dict.Count; } }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                // Only the getter is overridden here, so obj["key"] = value does nothing in this
                // stub, while SimpleJSON's object setter adds or replaces the entry.
                return m_Dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator(this, aKey);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_Dict[aKey] = aItem;
        }
    }
}
