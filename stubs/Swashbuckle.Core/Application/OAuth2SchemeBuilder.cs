// Stands in for Swashbuckle's OAuth2SchemeBuilder (the package is not served): an OAuth2 security definition.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Swashbuckle.Application
{
    public class OAuth2SchemeBuilder
    {
        private string _description;
        private string _flow;
        private string _tokenUrl;
        private readonly IDictionary<string, string> _scopes = new Dictionary<string, string>();

        public OAuth2SchemeBuilder Description(string description)
        {
            _description = description;
            return this;
        }

        /// <summary>"application" for the client credentials grant.</summary>
        public OAuth2SchemeBuilder Flow(string flow)
        {
            _flow = flow;
            return this;
        }

        public OAuth2SchemeBuilder TokenUrl(string tokenUrl)
        {
            _tokenUrl = tokenUrl;
            return this;
        }

        public OAuth2SchemeBuilder Scopes(Action<IDictionary<string, string>> configure)
        {
            configure(_scopes);
            return this;
        }

        internal JObject Build()
        {
            return new JObject
            {
                ["type"] = "oauth2",
                ["description"] = _description,
                ["flow"] = _flow,
                ["tokenUrl"] = _tokenUrl,
                ["scopes"] = JObject.FromObject(_scopes)
            };
        }
    }
}
