// Stand-in for the parts of the CodeTitans JSON library that the component uses and src/CodeTitans
// lacks (no registry serves the library): JSonReader.ReadAsJSonObject over Newtonsoft.Json's parsed
// tree, the IJSonObject it returns, and TokenDataString. Only Names, this[string] and StringValue
// work; the rest of IJSonObject, which nothing here calls, throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CodeTitans.JSon
{
    public class JSonReader
    {
        /// <summary>
        /// Parses the string; throws on text that is not JSON.
        /// </summary>
        public IJSonObject ReadAsJSonObject(string Input)
        {
            using (JsonTextReader Reader = new JsonTextReader(new StringReader(Input)))
            {
                Reader.DateParseHandling = DateParseHandling.None;
                return new JSonTokenObject(JToken.ReadFrom(Reader));
            }
        }
    }

    /// <summary>
    /// An IJSonObject over a parsed token; a missing member is a JSonTokenObject over null.
    /// </summary>
    internal sealed class JSonTokenObject : IJSonObject
    {
        private readonly JToken _Token;

        public JSonTokenObject(JToken Token)
        {
            _Token = Token;
        }

        public string StringValue
        {
            get
            {
                JValue Value = _Token as JValue;
                return Value == null || Value.Value == null ? null : Convert.ToString(Value.Value, CultureInfo.InvariantCulture);
            }
        }

        public IJSonObject this[string name]
        {
            get { return new JSonTokenObject(((JObject)_Token)[name]); }
        }

        public ICollection<string> Names
        {
            get { return ((IDictionary<string, JToken>)_Token).Keys; }
        }

        public int Int32Value { get { throw new NotSupportedException(); } }
        public uint UInt32Value { get { throw new NotSupportedException(); } }
        public long Int64Value { get { throw new NotSupportedException(); } }
        public ulong UInt64Value { get { throw new NotSupportedException(); } }
        public float SingleValue { get { throw new NotSupportedException(); } }
        public double DoubleValue { get { throw new NotSupportedException(); } }
        public DateTime DateTimeValue { get { throw new NotSupportedException(); } }
        public TimeSpan TimeSpanValue { get { throw new NotSupportedException(); } }
        public bool BooleanValue { get { throw new NotSupportedException(); } }
        public Guid GuidValue { get { throw new NotSupportedException(); } }
        public bool IsNull { get { throw new NotSupportedException(); } }
        public bool IsTrue { get { throw new NotSupportedException(); } }
        public bool IsFalse { get { throw new NotSupportedException(); } }
        public bool IsEnumerable { get { throw new NotSupportedException(); } }
        public object ObjectValue { get { throw new NotSupportedException(); } }
        public int Length { get { throw new NotSupportedException(); } }
        public IJSonObject this[int index] { get { throw new NotSupportedException(); } }
        public IEnumerable<IJSonObject> ArrayItems { get { throw new NotSupportedException(); } }
        public int Count { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, IJSonObject defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, string defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, string defaultValue, bool asJSonSerializedObject] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, int defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, long defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, float defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, double defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, DateTime defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, TimeSpan defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, Guid defaultValue] { get { throw new NotSupportedException(); } }
        public IJSonObject this[string name, bool defaultValue] { get { throw new NotSupportedException(); } }
        public IEnumerable<KeyValuePair<string, IJSonObject>> ObjectItems { get { throw new NotSupportedException(); } }
        public object ToValue(Type type) { throw new NotSupportedException(); }
        public T ToObjectValue<T>() { throw new NotSupportedException(); }
        public bool Contains(string name) { throw new NotSupportedException(); }
    }
}

namespace CodeTitans.JSon.ReaderHelpers
{
    /// <summary>
    /// The keyword type that IObjectFactory names; nothing here creates one.
    /// </summary>
    internal sealed class TokenDataString
    {
    }
}
