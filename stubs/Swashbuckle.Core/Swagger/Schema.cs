// Stands in for Swashbuckle's Schema (the package is not served): a JSON schema of the document.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Swashbuckle.Swagger
{
    public class Schema
    {
        [JsonProperty("$ref")]
        public string @ref;

        public string description;

        public string type;

        public string format;

        public Schema items;

        public IDictionary<string, Schema> properties;

        public Schema additionalProperties;

        public IList<string> required;

        [JsonProperty("enum")]
        public IList<object> @enum;
    }
}
