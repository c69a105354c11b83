// Stand-in for the SimpleJSON library: a small JSON reader/writer (JSONNode, JSONObject, JSONArray, JSON.Parse)
// with the members the scripts call. A missing key reads as a node equal to null that creates itself in its
// parent when something is assigned into it; ToString() gives compact JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        // ---- what kind of node this is

        public virtual bool IsObject { get { return false; } }
        internal virtual bool IsArray { get { return false; } }
        // True for a JSON null and for a missing key.
        internal virtual bool IsNull { get { return false; } }

        // ---- children (leaf nodes have none)

        // Reading a key that is not there gives a missing node (== null); assigning into it creates it.
        public virtual JSONNode this[string key]
        {
            // On a leaf, SimpleJSON's own indexers return C# null, so chaining another index such
            // as leaf["a"]["b"] throws NullReferenceException there. Here it gives another missing
            // node that still equals null.
            get { return new JSONMissing(this, key); }
            set { }
        }

        // By position: an array's element, an object's value in key order.
        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(this, index.ToString(CultureInfo.InvariantCulture)); }
        }

        public virtual int Count { get { return 0; } }

        public virtual void Add(JSONNode item) { }

        public virtual JSONNode Remove(string key) { return null; }

        // Objects yield their key/value pairs; arrays yield pairs whose Key is the position ("0", "1", ...).
        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        // ---- values

        // The text of a leaf: a string's own text, a number or bool as written in JSON; "" for objects,
        // arrays, null and missing nodes.
        internal virtual string Value { get { return ""; } }

        internal virtual double AsDouble
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0;
            }
        }

        public virtual int AsInt { get { return (int)AsDouble; } }

        internal virtual bool AsBool
        {
            get
            {
                string v = Value;
                bool b;
                if (bool.TryParse(v, out b))
                    return b;
                // Numeric text is an extra step here, so "0" and "0.0" read false. SimpleJSON's
                // own AsBool reads any non-empty text that is not true or false as true, "0"
                // included.
                double d;
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d != 0;
                return !string.IsNullOrEmpty(v);
            }
        }

        // ---- JSON text

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        // Anything outside printable ASCII is escaped, so the text's length is its byte length.
                        if (c < ' ' || c > '~')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static JSONNode Parse(string text)
        {
            return JSONParser.Parse(text);
        }

        // ---- conversions

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)new JSONNull() : new JSONString(s); }
        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }

        public static implicit operator JSONNode(int i) { return new JSONNumber(i); }
        public static implicit operator int(JSONNode n) { return n == null ? 0 : n.AsInt; }

        public static implicit operator JSONNode(float f) { return new JSONNumber(f); }
        public static implicit operator float(JSONNode n) { return n == null ? 0 : (float)n.AsDouble; }

        public static implicit operator JSONNode(double d) { return new JSONNumber(d); }
        public static implicit operator double(JSONNode n) { return n == null ? 0 : n.AsDouble; }

        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator bool(JSONNode n) { return n == null ? false : n.AsBool; }

        // ---- equality: a JSON null or a missing node equals null; leaves compare by value
        // (against another leaf, a string or a number); objects and arrays by reference.

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            bool bNull = b == null || (b is JSONNode && ((JSONNode)b).IsNull);
            if (aNull || bNull)
                return aNull && bNull;
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            if (IsObject || IsArray || IsNull || obj == null)
                return false;
            JSONNode other = obj as JSONNode;
            // Leaves match across kinds here: the string "5" equals the number 5, and a number
            // equals the text "5". SimpleJSON's own Equals compares a string only with text and a
            // number only with numbers, so both of those comparisons are false there.
            if (other is not null)
                return !other.IsObject && !other.IsArray && !other.IsNull && Value == other.Value;
            if (obj is string)
                return Value == (string)obj;
            if (obj is bool)
                return Value == ((bool)obj ? "true" : "false");
            if (obj is int || obj is long || obj is float || obj is double)
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                    && d == Convert.ToDouble(obj, CultureInfo.InvariantCulture);
            }
            return false;
        }

        public override int GetHashCode()
        {
            if (IsObject || IsArray || IsNull)
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
            return Value.GetHashCode();
        }
    }

    public class JSONObject : JSONNode
    {
        // Keys keep the order they were added in, so ToString() writes them in that order.
        private List<string> order = new List<string>();
        private Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override bool IsObject { get { return true; } }

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode n;
                if (key != null && items.TryGetValue(key, out n))
                    return n;
                return new JSONMissing(this, key);
            }
            set
            {
                // A null key is ignored here, and the getter above returns a missing node for it.
                // SimpleJSON's own object passes the key to its Dictionary, which throws
                // ArgumentNullException.
                if (key == null)
                    return;
                if (!items.ContainsKey(key))
                    order.Add(key);
                items[key] = Stored(value);
            }
        }

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= order.Count)
                    return new JSONMissing(this, index.ToString(CultureInfo.InvariantCulture));
                return items[order[index]];
            }
        }

        public override int Count { get { return order.Count; } }

        public override JSONNode Remove(string key)
        {
            JSONNode n;
            if (key == null || !items.TryGetValue(key, out n))
                return null;
            items.Remove(key);
            order.Remove(key);
            return n;
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            // Over a copy of the keys, so a loop body may add or remove keys of this object.
            foreach (string k in new List<string>(order))
            {
                // SimpleJSON's own JSONObject enumerates its dictionary directly, so adding or
                // removing a key inside such a loop throws InvalidOperationException there.
                JSONNode n;
                if (items.TryGetValue(k, out n))
                    yield return new KeyValuePair<string, JSONNode>(k, n);
            }
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, order[i]);
                sb.Append(':');
                items[order[i]].Write(sb);
            }
            sb.Append('}');
        }

        // C# null or a missing node is kept as a JSON null; a missing node that has since been created, as what it made.
        internal static JSONNode Stored(JSONNode n)
        {
            if (n is JSONMissing)
                n = ((JSONMissing)n).Made;
            if (ReferenceEquals(n, null))
                return new JSONNull();
            return n;
        }
    }

    public class JSONArray : JSONNode
    {
        private List<JSONNode> list = new List<JSONNode>();

        internal override bool IsArray { get { return true; } }

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= list.Count)
                    return new JSONMissing(this, index.ToString(CultureInfo.InvariantCulture));
                return list[index];
            }
        }

        // A key that is a position reads/writes that element; assigning any other key appends.
        public override JSONNode this[string key]
        {
            get
            {
                int i;
                // SimpleJSON's own JSONArray ignores a string key. Reading with any key gives a
                // lazy node, and assigning always appends, so arr["0"] = x adds an element there
                // instead of replacing the first one.
                if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return this[i];
                return new JSONMissing(this, key);
            }
            set
            {
                int i;
                if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) && i >= 0 && i < list.Count)
                    list[i] = JSONObject.Stored(value);
                else
                    list.Add(JSONObject.Stored(value));
            }
        }

        public override int Count { get { return list.Count; } }

        public override void Add(JSONNode item) { list.Add(JSONObject.Stored(item)); }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            // SimpleJSON's own arrays give string.Empty as each Key rather than the position, and
            // they enumerate the live list instead of a copy.
            List<JSONNode> copy = new List<JSONNode>(list);
            for (int i = 0; i < copy.Count; i++)
                yield return new KeyValuePair<string, JSONNode>(i.ToString(CultureInfo.InvariantCulture), copy[i]);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    internal class JSONString : JSONNode
    {
        private string data;

        public JSONString(string s) { data = s ?? ""; }

        internal override string Value { get { return data; } }

        internal override void Write(StringBuilder sb) { WriteString(sb, data); }
    }

    internal class JSONNumber : JSONNode
    {
        private double data;

        public JSONNumber(double d) { data = d; }

        // Whole numbers are written without a fraction; others in the shortest form that reads back the same.
        internal override string Value
        {
            get
            {
                if (data == Math.Floor(data) && Math.Abs(data) < 1e15)
                    return ((long)data).ToString(CultureInfo.InvariantCulture);
                return data.ToString("R", CultureInfo.InvariantCulture);
            }
        }

        internal override double AsDouble { get { return data; } }

        internal override bool AsBool { get { return data != 0; } }

        internal override void Write(StringBuilder sb)
        {
            if (double.IsNaN(data) || double.IsInfinity(data))
                sb.Append("null");
            else
                sb.Append(Value);
        }
    }

    internal class JSONBool : JSONNode
    {
        private bool data;

        public JSONBool(bool b) { data = b; }

        internal override string Value { get { return data ? "true" : "false"; } }

        internal override bool AsBool { get { return data; } }

        internal override void Write(StringBuilder sb) { sb.Append(Value); }
    }

    internal class JSONNull : JSONNode
    {
        internal override bool IsNull { get { return true; } }

        internal override void Write(StringBuilder sb) { sb.Append("null"); }
    }

    // What reading a missing key gives: equal to null, converts to null/0/false, and when a key is
    // assigned into it (or Add is called) it first puts itself into its parent as a new object (or array).
    // Reading never creates anything.
    internal class JSONMissing : JSONNode
    {
        private JSONNode parent;
        private string key;
        private JSONNode made;

        public JSONMissing(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        private JSONNode Make(JSONNode node)
        {
            if (made is null)
            {
                made = node;
                parent[key] = node;
            }
            return made;
        }

        internal override bool IsNull { get { return made is null; } }

        internal JSONNode Made { get { return made; } }

        public override bool IsObject { get { return made is not null && made.IsObject; } }

        internal override bool IsArray { get { return made is not null && made.IsArray; } }

        public override JSONNode this[string k]
        {
            get { return made is not null ? made[k] : new JSONMissing(this, k); }
            set { Make(new JSONObject())[k] = value; }
        }

        public override JSONNode this[int index]
        {
            get { return made is not null ? made[index] : new JSONMissing(this, index.ToString(CultureInfo.InvariantCulture)); }
        }

        public override int Count { get { return made is not null ? made.Count : 0; } }

        public override void Add(JSONNode item) { Make(new JSONArray()).Add(item); }

        public override JSONNode Remove(string k) { return made is not null ? made.Remove(k) : null; }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            return made is not null ? made.GetEnumerator() : base.GetEnumerator();
        }

        public override bool Equals(object obj) { return made is not null ? made.Equals(obj) : ReferenceEquals(this, obj); }

        public override int GetHashCode() { return made is not null ? made.GetHashCode() : base.GetHashCode(); }

        internal override void Write(StringBuilder sb)
        {
            if (made is not null)
                made.Write(sb);
            else
                sb.Append("null");
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONParser.Parse(text);
        }
    }

    internal class JSONParser
    {
        private string s;
        private int p;

        // Empty text gives null. A top-level text that is not JSON at all (a bare word) is read as a string.
        internal static JSONNode Parse(string text)
        {
            if (text == null || text.Trim().Length == 0)
                return null;
            string t = text.Trim();
            char c = t[0];
            if (c != '{' && c != '[' && c != '"' && c != '-' && !char.IsDigit(c)
                && t != "true" && t != "false" && t != "null")
                return new JSONString(t);
            JSONParser parser = new JSONParser();
            parser.s = text;
            JSONNode n = parser.ReadValue();
            parser.SkipSpace();
            if (parser.p < text.Length)
                throw parser.Error("unexpected text after the value");
            return n;
        }

        private Exception Error(string what)
        {
            return new FormatException("JSON parse error at " + p + ": " + what);
        }

        private void SkipSpace()
        {
            while (p < s.Length && char.IsWhiteSpace(s[p]))
                p++;
        }

        private char Next()
        {
            SkipSpace();
            if (p >= s.Length)
                throw Error("unexpected end");
            return s[p];
        }

        private void Expect(char c)
        {
            if (Next() != c)
                throw Error("expected '" + c + "'");
            p++;
        }

        private JSONNode ReadValue()
        {
            char c = Next();
            if (c == '{')
            {
                JSONObject o = new JSONObject();
                p++;
                if (Next() == '}') { p++; return o; }
                while (true)
                {
                    if (Next() != '"')
                        throw Error("expected a key");
                    string key = ReadString();
                    Expect(':');
                    o[key] = ReadValue();
                    char d = Next();
                    p++;
                    if (d == '}') return o;
                    if (d != ',') throw Error("expected ',' or '}'");
                }
            }
            if (c == '[')
            {
                JSONArray a = new JSONArray();
                p++;
                if (Next() == ']') { p++; return a; }
                while (true)
                {
                    a.Add(ReadValue());
                    char d = Next();
                    p++;
                    if (d == ']') return a;
                    if (d != ',') throw Error("expected ',' or ']'");
                }
            }
            if (c == '"')
                return new JSONString(ReadString());
            if (Word("true")) return new JSONBool(true);
            if (Word("false")) return new JSONBool(false);
            if (Word("null")) return new JSONNull();
            int start = p;
            while (p < s.Length && "+-.eE0123456789".IndexOf(s[p]) >= 0)
                p++;
            double number;
            if (p == start || !double.TryParse(s.Substring(start, p - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                throw Error("unexpected character");
            return new JSONNumber(number);
        }

        private bool Word(string w)
        {
            if (string.CompareOrdinal(s, p, w, 0, w.Length) != 0)
                return false;
            p += w.Length;
            return true;
        }

        // Reads a quoted string starting at the opening quote, undoing escapes.
        private string ReadString()
        {
            p++;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                if (p >= s.Length)
                    throw Error("unterminated string");
                char c = s[p++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (p >= s.Length)
                    throw Error("unterminated string");
                char e = s[p++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        int code;
                        if (p + 4 > s.Length || !int.TryParse(s.Substring(p, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            throw Error("bad \\u escape");
                        sb.Append((char)code);
                        p += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }
    }
}
