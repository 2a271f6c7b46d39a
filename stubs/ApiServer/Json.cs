// Stand-in for the SelsaVel backend: small JSON helpers and the error type every handler throws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    /// <summary>An error answered as <c>{"messages":["..."]}</c> (plus <see cref="Body"/> extras) with a non-2xx status.</summary>
    public class ApiError : Exception
    {
        public int Status { get; }
        public JObject Body { get; }

        public ApiError(int status, string message, JObject extra = null) : base(message)
        {
            Status = status;
            Body = extra ?? new JObject();
            Body["messages"] = new JArray(message);
        }
    }

    static class J
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>A property as a string (numbers too), null when absent or null. Names match case-insensitively.</summary>
        public static string S(JToken o, string name)
        {
            var t = (o as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase);
            if (t == null || t.Type == JTokenType.Null) return null;
            return t is JValue v ? Convert.ToString(v.Value, Inv) : t.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static int I(JToken o, string name, int fallback = 0)
        {
            var s = S(o, name);
            if (int.TryParse(s, NumberStyles.Integer, Inv, out var i)) return i;
            return decimal.TryParse(s, NumberStyles.Number, Inv, out var d) ? (int)d : fallback;
        }

        public static bool B(JToken o, string name)
        {
            var s = S(o, name);
            return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static List<string> Strings(JToken o, string name)
        {
            var t = (o as JObject)?.GetValue(name, StringComparison.OrdinalIgnoreCase) as JArray;
            return t == null ? new List<string>() : t.Where(x => x.Type != JTokenType.Null)
                .Select(x => x.ToString().Trim()).Where(x => x.Length > 0).ToList();
        }

        public static string Digits(string s) => s == null ? "" : new string(s.Where(char.IsDigit).ToArray());
        public static bool Empty(string s) => string.IsNullOrWhiteSpace(s);
        public static bool Has(string text, string part) => text != null && part != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        public static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        public static decimal Dec(string s) => decimal.TryParse(s, NumberStyles.Number, Inv, out var d) ? d : 0m;
        public static string Money(decimal d) => d.ToString("0.00", Inv);

        public static JObject Msg(string message) => new JObject { ["messages"] = new JArray(message) };

        /// <summary>A copy of <paramref name="o"/> holding only the given properties (null when missing).</summary>
        public static JObject Pick(JToken o, params string[] names)
        {
            var r = new JObject();
            foreach (var n in names) r[n] = o[n]?.DeepClone() ?? JValue.CreateNull();
            return r;
        }
    }
}
