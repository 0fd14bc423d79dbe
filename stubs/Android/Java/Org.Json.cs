// Stand-in for Org.Json.JSONObject (Mono.Android): a JSON object over Json.NET.
using System;
using Newtonsoft.Json.Linq;

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
        readonly JObject json;

        public JSONObject()
        {
            json = new JObject();
        }

        public JSONObject(string json)
        {
            this.json = JObject.Parse(json);
        }

        public bool Has(string name)
        {
            return json[name] != null;
        }

        public string GetString(string name)
        {
            var token = json[name];
            if (token == null)
                throw new Java.Lang.Exception("No value for " + name);
            return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
        }

        public override string ToString()
        {
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
