/*
 * Turns JSON text into a tree of JSONNode, JSONArray and JSONClass by recursive descent, with one
 * position index passed by ref through every parser. ParseValue skips whitespace, looks at the
 * next character and hands off to the object, array, string, number or literal parser; each
 * consumes exactly its own text and leaves pos just past it. Scalars become a plain JSONNode
 * holding their text, and a JSON null becomes the same empty node a missing key gives, so the two
 * cannot be told apart. Parse then requires that only whitespace follow the top value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// A parsed JSON value. Strings, numbers and booleans keep their text in Value ("true" /
    /// "false" for booleans, the literal text for numbers, "" for null). A key or index that is not
    /// there gives an empty node (Value "", Count 0), so lookups can be chained.
    /// </summary>
    public class JSONNode
    {
        /// <summary>
        /// Starts as "", so nodes made without text (null literals, missing keys or indexes) read
        /// as empty.
        /// </summary>
        private string m_Value = "";

        public JSONNode()
        {
        }

        public JSONNode(string aValue)
        {
            m_Value = aValue;
        }

        public virtual JSONNode this[string aKey]
        {
            // The base indexers return a new empty node on every call, so chained lookups through
            // a scalar never throw.
            get { return new JSONNode(); }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONNode(); }
        }

        public string Value
        {
            get { return m_Value; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            // An empty iterator, so enumerating a scalar's children runs zero times.
            get { yield break; }
        }

        public int AsInt
        {
            get
            {
                int i;
                // Integer text is tried first, then a double truncated toward zero: "3.9" gives 3
                // and "-2.5e1" gives -25; "", "true" and other text give 0.
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return (int)d;
                return 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                // Only text that bool.TryParse reads as true gives true; numbers and "" give
                // false.
                return bool.TryParse(Value, out b) && b;
            }
        }

        public JSONArray AsArray
        {
            // A non-array gets a new empty JSONArray, so a foreach over the result simply does
            // nothing.
            get { return this as JSONArray ?? new JSONArray(); }
        }

        public static JSONNode Parse(string aJSON)
        {
            int pos = 0;
            JSONNode node = ParseValue(aJSON, ref pos);
            SkipWhite(aJSON, ref pos);
            // Text after the value, as in "{} x", throws; the reported position is the first
            // non-space character after the value.
            if (pos != aJSON.Length)
                throw new FormatException("JSON: unexpected text at " + pos);
            return node;
        }

        private static void SkipWhite(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }

        /// <summary>
        /// Throwing here gives truncated input a FormatException at every parser instead of an
        /// index error.
        /// </summary>
        private static char Peek(string s, int pos)
        {
            if (pos >= s.Length)
                throw new FormatException("JSON: unexpected end of text");
            return s[pos];
        }

        private static void Expect(string s, ref int pos, char c)
        {
            SkipWhite(s, ref pos);
            if (Peek(s, pos) != c)
                throw new FormatException("JSON: expected '" + c + "' at " + pos);
            pos++;
        }

        private static JSONNode ParseValue(string s, ref int pos)
        {
            SkipWhite(s, ref pos);
            char c = Peek(s, pos);
            if (c == '{')
                return ParseObject(s, ref pos);
            if (c == '[')
                return ParseArray(s, ref pos);
            if (c == '"')
                return new JSONNode(ParseString(s, ref pos));
            if (c == '-' || char.IsDigit(c))
                return new JSONNode(ParseNumber(s, ref pos));
            // Only the literal's letters are compared, so in "truex" the word "true" is taken and
            // the trailing "x" then fails in the caller or in Parse.
            if (string.CompareOrdinal(s, pos, "true", 0, 4) == 0)
            {
                pos += 4;
                return new JSONNode("true");
            }
            if (string.CompareOrdinal(s, pos, "false", 0, 5) == 0)
            {
                pos += 5;
                return new JSONNode("false");
            }
            if (string.CompareOrdinal(s, pos, "null", 0, 4) == 0)
            {
                pos += 4;
                return new JSONNode();
            }
            throw new FormatException("JSON: unexpected '" + c + "' at " + pos);
        }

        private static JSONNode ParseObject(string s, ref int pos)
        {
            JSONClass obj = new JSONClass();
            // Steps past the '{' that ParseValue has already seen.
            pos++;
            SkipWhite(s, ref pos);
            if (Peek(s, pos) == '}')
            {
                pos++;
                return obj;
            }
            while (true)
            {
                SkipWhite(s, ref pos);
                // Keys must be quoted, so a trailing comma as in {"a":1,} fails here on the '}'.
                if (Peek(s, pos) != '"')
                    throw new FormatException("JSON: expected a key at " + pos);
                string key = ParseString(s, ref pos);
                Expect(s, ref pos, ':');
                obj.Add(key, ParseValue(s, ref pos));
                SkipWhite(s, ref pos);
                // Reads the separator and moves past it in one step, which is why the error
                // reports pos - 1.
                char c = Peek(s, pos++);
                if (c == '}')
                    return obj;
                if (c != ',')
                    throw new FormatException("JSON: expected ',' or '}' at " + (pos - 1));
            }
        }

        private static JSONNode ParseArray(string s, ref int pos)
        {
            JSONArray arr = new JSONArray();
            pos++;
            SkipWhite(s, ref pos);
            // The empty case is handled before the loop; inside it, [1,] fails because ParseValue
            // meets ']'.
            if (Peek(s, pos) == ']')
            {
                pos++;
                return arr;
            }
            while (true)
            {
                arr.Add(ParseValue(s, ref pos));
                SkipWhite(s, ref pos);
                char c = Peek(s, pos++);
                if (c == ']')
                    return arr;
                if (c != ',')
                    throw new FormatException("JSON: expected ',' or ']' at " + (pos - 1));
            }
        }

        private static string ParseString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            // Steps past the opening quote; a missing closing quote ends in Peek's end-of-text
            // exception.
            pos++;
            while (true)
            {
                char c = Peek(s, pos++);
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = Peek(s, pos++);
                switch (e)
                {
                    case '"': sb.Append('"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        // Four characters must remain after the 'u'; int.Parse throws if they are
                        // not hex, and each escape adds one char, so a surrogate pair arrives as
                        // two escapes.
                        if (pos + 4 > s.Length)
                            throw new FormatException("JSON: short \\u escape at " + pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default:
                        throw new FormatException("JSON: bad escape '\\" + e + "' at " + (pos - 1));
                }
            }
        }

        private static string ParseNumber(string s, ref int pos)
        {
            int start = pos;
            // Takes the longest run of digits, signs, dots and exponent letters, then checks the
            // whole run with double.TryParse; "1-2" is a single run and is rejected.
            while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.' || s[pos] == 'e' || s[pos] == 'E'))
                pos++;
            string text = s.Substring(start, pos - start);
            double d;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw new FormatException("JSON: bad number '" + text + "' at " + start);
            // The original text is kept, so "1.50" stays "1.50" in Value.
            return text;
        }
    }

    /// <summary>
    /// A JSON array; missing indexes give an empty node.
    /// </summary>
    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public void Add(JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                // Any index outside 0 to Count - 1, negatives included, gives a new empty node
                // instead of throwing.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONNode();
                return m_List[aIndex];
            }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get { return m_List; }
        }
    }

    /// <summary>
    /// A JSON object; missing keys give an empty node. A repeated key keeps its last value.
    /// </summary>
    public class JSONClass : JSONNode
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public void Add(string aKey, JSONNode aItem)
        {
            // Count then counts distinct keys: {"a":1,"a":2} has Count 1 and ["a"] holds 2.
            m_Dict[aKey] = aItem;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                return m_Dict.TryGetValue(aKey, out node) ? node : new JSONNode();
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }

        public override IEnumerable<JSONNode> Childs
        {
            // A Dictionary's Values are not promised to come in the order the keys appeared in the
            // text.
            get { return m_Dict.Values; }
        }
    }
}
