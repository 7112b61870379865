// Stand-in for Jayrock.Json (not served by NuGet): the JsonObject members that the list pages
// call, Accumulate and ToString, written here from those callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Jayrock.Json
{
    /// <summary>
    /// JSON object whose ToString() is the JSON text that Response.Write sends.
    /// </summary>
    public class JsonObject
    {
        private readonly List<KeyValuePair<string, object>> members = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Adds a member; a name given again turns its value into an array of all values.
        /// </summary>
        public void Accumulate(string name, object value)
        {
            int i = members.FindIndex(m => m.Key == name);
            if (i < 0) { members.Add(new KeyValuePair<string, object>(name, value)); return; }
            List<object> list = members[i].Value as List<object> ?? new List<object> { members[i].Value };
            list.Add(value);
            members[i] = new KeyValuePair<string, object>(name, list);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            for (int i = 0; i < members.Count; i++)
            {
                if (i > 0) sb.Append(',');
                Write(sb, members[i].Key);
                sb.Append(':');
                Write(sb, members[i].Value);
            }
            return sb.Append('}').ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null || value is DBNull) { sb.Append("null"); return; }
            if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
            if (value is List<object>)
            {
                sb.Append('[');
                List<object> list = (List<object>)value;
                for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); Write(sb, list[i]); }
                sb.Append(']');
                return;
            }
            if (value is int || value is long || value is double || value is decimal || value is float || value is short)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            }
            sb.Append('"');
            foreach (char c in value.ToString())
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            sb.Append('"');
        }
    }
}
