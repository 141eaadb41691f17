// Stands in for Swashbuckle's Operation (the package is not served): one operation of the Swagger 2.0 document; the
// member names are those of the document.
using System.Collections.Generic;

namespace Swashbuckle.Swagger
{
    public class Operation
    {
        public IList<string> tags;

        public string summary;

        public string operationId;

        public IList<string> consumes;

        public IList<string> produces;

        public IList<Parameter> parameters;

        public IDictionary<string, Response> responses;

        public bool? deprecated;

        /// <summary>The security requirements: scheme name to the scopes it needs.</summary>
        public IList<IDictionary<string, IEnumerable<string>>> security;
    }
}
