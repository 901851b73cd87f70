// Stand-in for the parts of the fastJSON library that the component uses and src/fastJSON lacks
// (no registry serves the library): JSON.ToObject, handed on to Newtonsoft.Json, and the two
// delegate types of Reflection.
using Newtonsoft.Json;

namespace fastJSON
{
    internal static class JSON
    {
        public static T ToObject<T>(string Json)
        {
            return JsonConvert.DeserializeObject<T>(Json);
        }
    }

    internal sealed class Reflection
    {
        public delegate object GenericGetter(object Target);
        public delegate void GenericSetter(object Target, object Value);
    }
}
