// Stands in for Boomlagoon.JSON (JSONObject, JSONValue), handing on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.JSON
{
    public class JSONValue
    {
        internal readonly JToken token;

        internal JSONValue(JToken token) => this.token = token;

        public JSONValue(string str) => token = new JValue(str);

        public static implicit operator JSONValue(string str) => new JSONValue(str);
    }

    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        readonly JObject json;

        JSONObject(JObject json) => this.json = json;

        public JSONObject() : this(new JObject()) { }

        public void Add(string key, JSONValue value) => json[key] = value.token;

        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() =>
            json.Properties().Select(p => new KeyValuePair<string, JSONValue>(p.Name, new JSONValue(p.Value))).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public double GetNumber(string key) =>
            json[key] is JValue v && (v.Type == JTokenType.Integer || v.Type == JTokenType.Float) ? (double)v : 0;

        public JSONObject GetObject(string key) => json[key] is JObject o ? new JSONObject(o) : null;

        public string GetString(string key) => json[key] is JValue v && v.Type == JTokenType.String ? (string)v : null;

        public static JSONObject Parse(string jsonString)
        {
            try { return new JSONObject(JObject.Load(new JsonTextReader(new StringReader(jsonString)) { DateParseHandling = DateParseHandling.None })); }
            catch (System.Exception) { return null; }
        }

        public override string ToString() => json.ToString(Formatting.None);
    }
}
