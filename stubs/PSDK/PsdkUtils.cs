// Stand-in for the ad, billing and analytics SDK utilities: logging, plist and JSON reading (handed on to plist-cil and Newtonsoft.Json).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Claunia.PropertyList;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public static class PsdkUtils
    {
        public static string bundleVersion { get { return Application.version; } }

        public static void NativeLog(string message) { Debug.Log(message); }
    }

    public static class Plist
    {
        /// <summary>Dictionaries, arrays and plain values (string, bool, long, double, DateTime, byte[]).</summary>
        public static object readPlistSource(string source)
        {
            return Plain(PropertyListParser.Parse(Encoding.UTF8.GetBytes(source)));
        }

        static object Plain(NSObject o)
        {
            switch (o)
            {
                case NSDictionary d: return d.ToDictionary(kv => kv.Key, kv => Plain(kv.Value));
                case NSArray a: return a.Select(Plain).ToList();
                case NSNumber n: return n.isBoolean() ? n.ToBool() : n.isInteger() ? n.ToLong() : (object)n.ToDouble();
                case NSDate t: return t.Date;
                case NSData b: return b.Bytes;
                default: return o?.ToString();
            }
        }
    }

    public static class Json
    {
        /// <summary>Dictionaries, lists and plain values; null when the text is not JSON.</summary>
        public static object Deserialize(string json)
        {
            try
            {
                return Plain(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Plain(JToken t)
        {
            switch (t)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a: return a.Select(Plain).ToList();
                default: return ((JValue)t).Value;
            }
        }
    }
}
