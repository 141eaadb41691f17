// Stands in for Swashbuckle's Parameter (the package is not served): a parameter of an operation.
using Newtonsoft.Json;

namespace Swashbuckle.Swagger
{
    public class Parameter
    {
        public string name;

        /// <summary>"path", "query" or "body".</summary>
        [JsonProperty("in")]
        public string @in;

        public bool required;

        public string type;

        public string format;

        public Schema items;

        /// <summary>The body's schema.</summary>
        public Schema schema;
    }
}
