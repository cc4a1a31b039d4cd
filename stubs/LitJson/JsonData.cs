// Stand-in for LitJson (JsonData, JsonMapper, JsonType) as the app's copy has it, with its ValueAs* members;
// parsing and writing are handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonData
    {
        JsonType type;
        object value;
        OrderedDictionary<string, JsonData> obj;
        List<JsonData> arr;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public JsonData() { }
        public JsonData(string v) { type = JsonType.String; value = v; }
        public JsonData(int v) { type = JsonType.Int; value = v; }
        public JsonData(long v) { type = JsonType.Long; value = v; }
        public JsonData(double v) { type = JsonType.Double; value = v; }
        public JsonData(bool v) { type = JsonType.Boolean; value = v; }

        public static implicit operator JsonData(string v) { return v == null ? null : new JsonData(v); }
        public static implicit operator JsonData(int v) { return new JsonData(v); }
        public static implicit operator JsonData(long v) { return new JsonData(v); }
        public static implicit operator JsonData(double v) { return new JsonData(v); }
        public static implicit operator JsonData(bool v) { return new JsonData(v); }

        OrderedDictionary<string, JsonData> Obj()
        {
            if (type == JsonType.None) { type = JsonType.Object; obj = new OrderedDictionary<string, JsonData>(); }
            if (type != JsonType.Object) throw new InvalidOperationException("JsonData is not an object");
            return obj;
        }

        List<JsonData> Arr()
        {
            if (type == JsonType.None) { type = JsonType.Array; arr = new List<JsonData>(); }
            if (type != JsonType.Array) throw new InvalidOperationException("JsonData is not an array");
            return arr;
        }

        // An absent key reads as null, as does a key holding JSON null.
        public JsonData this[string key]
        {
            get { JsonData v; return Obj().TryGetValue(key, out v) ? v : null; }
            set { Obj()[key] = value; }
        }

        public JsonData this[int index]
        {
            get { return Arr()[index]; }
            set { Arr()[index] = value; }
        }

        /// <summary>
        /// An uninitialised JsonData counts as 0 here, whereas LitJson throws
        /// InvalidOperationException; a string, number or boolean still throws through Arr.
        /// </summary>
        public int Count
        {
            get
            {
                if (type == JsonType.Object) return obj.Count;
                if (type == JsonType.None) return 0;
                return Arr().Count;
            }
        }

        // The children: an array's items, or an object's values in order.
        public IList<JsonData> ValueAsArray()
        {
            return type == JsonType.Object ? new List<JsonData>(obj.Values) : Arr();
        }

        public int ValueAsInt()
        {
            switch (type)
            {
                case JsonType.Int: return (int)value;
                case JsonType.Long: return (int)(long)value;
                case JsonType.Double: return (int)(double)value;
                case JsonType.Boolean: return (bool)value ? 1 : 0;
                case JsonType.String:
                    int i;
                    if (int.TryParse((string)value, NumberStyles.Integer, Inv, out i)) return i;
                    return (int)double.Parse((string)value, NumberStyles.Float, Inv);
            }
            throw new InvalidCastException("JsonData " + type + " is not a number");
        }

        public string ValueAsString()
        {
            switch (type)
            {
                case JsonType.String: return (string)value;
                case JsonType.Int: case JsonType.Long: return Convert.ToString(value, Inv);
                case JsonType.Double: return ((double)value).ToString("R", Inv);
                case JsonType.Boolean: return (bool)value ? "true" : "false";
            }
            return ToJson();
        }

        public bool ValueAsBoolean()
        {
            switch (type)
            {
                case JsonType.Boolean: return (bool)value;
                case JsonType.String:
                    string s = ((string)value).Trim();
                    return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
                case JsonType.Int: case JsonType.Long: case JsonType.Double: return Convert.ToDouble(value, Inv) != 0;
            }
            throw new InvalidCastException("JsonData " + type + " is not a boolean");
        }

        public override string ToString() { return ValueAsString(); }

        public string ToJson()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, this);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Write(Utf8JsonWriter w, JsonData d)
        {
            if (d == null) { w.WriteNullValue(); return; }
            switch (d.type)
            {
                case JsonType.None:
                case JsonType.Object:
                    w.WriteStartObject();
                    if (d.obj != null)
                        foreach (var kv in d.obj) { w.WritePropertyName(kv.Key); Write(w, kv.Value); }
                    w.WriteEndObject();
                    break;
                case JsonType.Array:
                    w.WriteStartArray();
                    foreach (var c in d.arr) Write(w, c);
                    w.WriteEndArray();
                    break;
                case JsonType.String: w.WriteStringValue((string)d.value); break;
                case JsonType.Int: w.WriteNumberValue((int)d.value); break;
                case JsonType.Long: w.WriteNumberValue((long)d.value); break;
                case JsonType.Double: w.WriteNumberValue((double)d.value); break;
                case JsonType.Boolean: w.WriteBooleanValue((bool)d.value); break;
            }
        }

        internal static JsonData From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonData();
                    o.Obj();
                    foreach (var p in e.EnumerateObject()) o.obj[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonData();
                    a.Arr();
                    foreach (var c in e.EnumerateArray()) a.arr.Add(From(c));
                    return a;
                case JsonValueKind.String: return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    int i; long l;
                    if (e.TryGetInt32(out i)) return new JsonData(i);
                    if (e.TryGetInt64(out l)) return new JsonData(l);
                    return new JsonData(e.GetDouble());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
            }
            return null;
        }
    }

    public static class JsonMapper
    {
        static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true };

        public static JsonData ToObject(string json)
        {
            using (var doc = JsonDocument.Parse(json, ReadOptions))
                return JsonData.From(doc.RootElement);
        }

        public static string ToJson(object o)
        {
            var d = o as JsonData;
            return d != null ? d.ToJson() : JsonSerializer.Serialize(o, WriteOptions);
        }
    }
}
