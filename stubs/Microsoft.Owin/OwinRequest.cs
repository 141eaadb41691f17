// Stands in for Microsoft.Owin's OwinRequest (the Microsoft.Owin package is not served): the request side of the
// OWIN environment, under the keys of the OWIN specification.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Owin
{
    public class OwinRequest
    {
        private readonly IDictionary<string, object> _environment;

        public OwinRequest(IDictionary<string, object> environment)
        {
            _environment = environment;
        }

        public string Method => Get<string>("owin.RequestMethod");

        public string Scheme => Get<string>("owin.RequestScheme");

        public string PathBase
        {
            get => Get<string>("owin.RequestPathBase") ?? string.Empty;
            set => _environment["owin.RequestPathBase"] = value;
        }

        public string Path
        {
            get => Get<string>("owin.RequestPath") ?? string.Empty;
            set => _environment["owin.RequestPath"] = value;
        }

        /// <summary>The query string without its '?'.</summary>
        public string QueryString => Get<string>("owin.RequestQueryString") ?? string.Empty;

        public IDictionary<string, string[]> Headers => Get<IDictionary<string, string[]>>("owin.RequestHeaders");

        public Stream Body => Get<Stream>("owin.RequestBody");

        public string Host => GetHeader("Host");

        public bool IsSecure => string.Equals(Scheme, "https", StringComparison.OrdinalIgnoreCase);

        public bool IsLocal => Get<bool>("server.IsLocal");

        /// <summary>The scheme, host and path base, e.g. "https://localhost:44333/core".</summary>
        public string BaseUri => Scheme + "://" + Host + PathBase;

        public Uri Uri => new Uri(BaseUri + Path + (QueryString.Length > 0 ? "?" + QueryString : string.Empty));

        public IPrincipal User
        {
            get => Get<IPrincipal>("server.User");
            set => _environment["server.User"] = value;
        }

        /// <summary>The header's values joined with ", ", or null.</summary>
        public string GetHeader(string name)
        {
            return Headers != null && Headers.TryGetValue(name, out var values) ? string.Join(", ", values) : null;
        }

        /// <summary>Reads a url-encoded form body, e.g. of a token request.</summary>
        public async Task<IDictionary<string, string>> ReadFormAsync()
        {
            string body;
            using (var reader = new StreamReader(Body, Encoding.UTF8))
                body = await reader.ReadToEndAsync();
            return ParseQuery(body);
        }

        public IDictionary<string, string> ReadQuery()
        {
            return ParseQuery(QueryString);
        }

        private static IDictionary<string, string> ParseQuery(string text)
        {
            return text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .GroupBy(pair => Uri.UnescapeDataString(pair[0].Replace('+', ' ')))
                .ToDictionary(group => group.Key, group => Uri.UnescapeDataString((group.First().Length > 1 ? group.First()[1] : string.Empty).Replace('+', ' ')));
        }

        private T Get<T>(string key)
        {
            return _environment.TryGetValue(key, out var value) && value is T typed ? typed : default(T);
        }
    }
}
