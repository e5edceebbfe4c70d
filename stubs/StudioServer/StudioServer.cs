// Stands in for the studio's server that GlobalFunction.requestSale and GlobalCoinFunction's price
// requests ask. The answers come from a local JSON file named by the environment variable
// STUDIO_SERVER_FILE, one field for each request, e.g.
//   { "sale": [0, 20, 0], "shopCoin": { "items": [ { "coin": 3500, "price": "0.99" } ] }, "shopPackage": [1.99, 5.99] }
// request(what, onAnswer) answers at once with the JSON text of the field named `what`, as written in
// the file. No setting, no file or no such field: no answer at all, as with no network.
using System;
using System.IO;

public static class StudioServer
{
    public static void request(string what, Action<string> onAnswer)
    {
        string file = Environment.GetEnvironmentVariable("STUDIO_SERVER_FILE");
        if (string.IsNullOrEmpty(file) || !File.Exists(file))
            return;
        string answer = field(File.ReadAllText(file), what);
        if (answer != null)
            onAnswer(answer);
    }

    // The text of the top-level field `name` of a JSON object, or null.
    static string field(string json, string name)
    {
        int pos = json.IndexOf('{') + 1;
        if (pos == 0)
            return null;
        while (true)
        {
            int keyStart = json.IndexOf('"', pos);
            if (keyStart < 0)
                return null;
            pos = skip(json, keyStart);
            string key = json.Substring(keyStart + 1, pos - keyStart - 2);
            pos = json.IndexOf(':', pos) + 1;
            if (pos == 0)
                return null;
            while (pos < json.Length && char.IsWhiteSpace(json[pos]))
                pos++;
            int valueStart = pos;
            pos = skip(json, pos);
            if (key == name)
                return json.Substring(valueStart, pos - valueStart).Trim();
            pos = json.IndexOf(',', pos);
            if (pos < 0)
                return null;
        }
    }

    // The position just after the JSON value that starts at pos.
    static int skip(string json, int pos)
    {
        int depth = 0;
        bool inString = false;
        for (; pos < json.Length; pos++)
        {
            char c = json[pos];
            if (inString)
            {
                if (c == '\\') pos++;
                else if (c == '"') { inString = false; if (depth == 0) return pos + 1; }
            }
            else if (c == '"') inString = true;
            else if (c == '{' || c == '[') depth++;
            else if (c == '}' || c == ']') { depth--; if (depth <= 0) return pos + (depth == 0 ? 1 : 0); }
            else if (c == ',' && depth == 0) return pos;
        }
        return pos;
    }
}
