/*
 * SimpleJSON leaf value, lazy placeholder and parse entry point. JSONData keeps its value as one
 * string, writes it quoted and escaped, and in binary form picks the first of int, float, double
 * or bool whose conversion reproduces the string exactly. JSONLazyCreator stands in for a missing
 * key or index: it compares equal to null, and reads through it give more placeholders. The first
 * write or As* access through it attaches a new node to the parent, under the remembered key or as
 * an appended item.
 */
using System;
using System.IO;
namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }
        public JSONData(float aData)
        {
            AsFloat = aData;
        }
        public JSONData(double aData)
        {
            AsDouble = aData;
        }
        public JSONData(bool aData)
        {
            AsBool = aData;
        }
        public JSONData(int aData)
        {
            AsInt = aData;
        }

        public override string Value
        {
            get { return m_Data; }
            set
            {
                m_Data = value;
            }
        }

        /// <summary>
        /// Both overloads quote the escaped text whatever constructor built the node; aPrefix is
        /// ignored.
        /// </summary>
        public override string ToString()
        {
            return "\"" + JSONNode.Escape(m_Data) + "\"";
        }
        public override string ToString(string aPrefix)
        {
            return "\"" + JSONNode.Escape(m_Data) + "\"";
        }


        /// <summary>
        /// Each check writes the value into a scratch node through one As* setter and compares the
        /// resulting text with m_Data. Text such as 42 that comes back unchanged from the int
        /// conversion is written as an IntValue tag plus the int. Text that matches none of the
        /// four falls through to a Value tag plus the raw string. Int is tried first, so text that
        /// passes the int check never takes the float or double tags.
        /// </summary>
        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            var tmp = new JSONData(string.Empty);

            tmp.AsInt = AsInt;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.IntValue);
                aWriter.Write(AsInt);
                return;
            }
            tmp.AsFloat = AsFloat;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.FloatValue);
                aWriter.Write(AsFloat);
                return;
            }
            tmp.AsDouble = AsDouble;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.DoubleValue);
                aWriter.Write(AsDouble);
                return;
            }

            tmp.AsBool = AsBool;
            if (tmp.m_Data == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.BoolValue);
                aWriter.Write(AsBool);
                return;
            }
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data);
        }
    } // End of JSONData

    internal class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node = null;
        private string m_Key = null;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
            m_Key = null;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        /// <summary>
        /// With no key the new node is appended, as for array items; with a key it is added under
        /// that key, as for object members.
        /// </summary>
        private void Set(JSONNode aVal)
        {
            if (m_Key == null)
            {
                m_Node.Add(aVal);
            }
            else
            {
                m_Node.Add(m_Key, aVal);
            }
            m_Node = null; // Be GC friendly.
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                return new JSONLazyCreator(this);
            }
            set
            {
                // Assigning through an index on a placeholder wraps the value in a new array and
                // attaches that array to the parent.
                var tmp = new JSONArray();
                tmp.Add(value);
                Set(tmp);
            }
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                // Chains resolve upward: for a placeholder p, p["b"]["c"] = x makes the inner
                // placeholder build {c:x} and pass it to p.Add("b", ...). That wraps it as
                // {b:{c:x}} and attaches the result to p's parent under p's key.
                return new JSONLazyCreator(this, aKey);
            }
            set
            {
                var tmp = new JSONClass();
                tmp.Add(aKey, value);
                Set(tmp);
            }
        }

        public override void Add(JSONNode aItem)
        {
            var tmp = new JSONArray();
            tmp.Add(aItem);
            Set(tmp);
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            var tmp = new JSONClass();
            tmp.Add(aKey, aItem);
            Set(tmp);
        }

        /// <summary>
        /// Comparing with null yields true, so a missing lookup can be tested with == null;
        /// otherwise only the same instance is equal, and Equals follows the same rule.
        /// </summary>
        public static bool operator ==(JSONLazyCreator a, object b)
        {
            if (b == null)
                return true;
            return System.Object.ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONLazyCreator a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return true;
            return System.Object.ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return "";
        }

        public override string ToString(string aPrefix)
        {
            return "";
        }

        public override int AsInt
        {
            // Reading a number or bool from a placeholder attaches a default node (0, 0.0 or
            // false) and returns that default, so a read alone adds the entry to the parent.
            get
            {
                JSONData tmp = new JSONData(0);
                Set(tmp);
                return 0;
            }
            set
            {
                JSONData tmp = new JSONData(value);
                Set(tmp);
            }
        }

        public override float AsFloat
        {
            get
            {
                JSONData tmp = new JSONData(0.0f);
                Set(tmp);
                return 0.0f;
            }
            set
            {
                JSONData tmp = new JSONData(value);
                Set(tmp);
            }
        }

        public override double AsDouble
        {
            get
            {
                JSONData tmp = new JSONData(0.0);
                Set(tmp);
                return 0.0;
            }
            set
            {
                JSONData tmp = new JSONData(value);
                Set(tmp);
            }
        }

        public override bool AsBool
        {
            get
            {
                JSONData tmp = new JSONData(false);
                Set(tmp);
                return false;
            }
            set
            {
                JSONData tmp = new JSONData(value);
                Set(tmp);
            }
        }

        public override JSONArray AsArray
        {
            get
            {
                // Returns the attached container, so items added to it land in the tree.
                JSONArray tmp = new JSONArray();
                Set(tmp);
                return tmp;
            }
        }

        public override JSONClass AsObject
        {
            get
            {
                JSONClass tmp = new JSONClass();
                Set(tmp);
                return tmp;
            }
        }
    } // End of JSONLazyCreator

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
