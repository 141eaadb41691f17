// Stands in for Swashbuckle's SwaggerDocsConfig (the package is not served): what goes into the Swagger document.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Swashbuckle.Swagger;

namespace Swashbuckle.Application
{
    public class SwaggerDocsConfig
    {
        internal string Version { get; private set; } = "v1";

        internal string Title { get; private set; } = "API";

        internal Func<HttpRequestMessage, string> RootUrlResolver { get; private set; } =
            request => request.RequestUri.GetLeftPart(UriPartial.Authority);

        internal IDictionary<string, OAuth2SchemeBuilder> OAuth2Schemes { get; } = new Dictionary<string, OAuth2SchemeBuilder>();

        internal IList<IOperationFilter> OperationFilters { get; } = new List<IOperationFilter>();

        internal XmlComments Comments { get; } = new XmlComments();

        internal bool EnumsAsStrings { get; private set; }

        internal bool CamelCaseEnums { get; private set; }

        public void SingleApiVersion(string version, string title)
        {
            Version = version;
            Title = title;
        }

        /// <summary>The scheme, host and port the document names, from the request.</summary>
        public void RootUrl(Func<HttpRequestMessage, string> rootUrlResolver)
        {
            RootUrlResolver = rootUrlResolver;
        }

        public OAuth2SchemeBuilder OAuth2(string name)
        {
            var scheme = new OAuth2SchemeBuilder();
            OAuth2Schemes[name] = scheme;
            return scheme;
        }

        public void OperationFilter<TFilter>()
            where TFilter : IOperationFilter, new()
        {
            OperationFilters.Add(new TFilter());
        }

        /// <summary>The summaries of the file describe the operations and types; the file must be there.</summary>
        public void IncludeXmlComments(string filePath)
        {
            Comments.Include(filePath);
        }

        public void DescribeAllEnumsAsStrings(bool camelCase = false)
        {
            EnumsAsStrings = true;
            CamelCaseEnums = camelCase;
        }
    }
}
