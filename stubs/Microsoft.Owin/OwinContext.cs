// Stands in for Microsoft.Owin's OwinContext (the Microsoft.Owin package is not served): typed access to the OWIN
// environment of one request.
using System.Collections.Generic;
using Microsoft.Owin.Security;

namespace Microsoft.Owin
{
    public class OwinContext : IOwinContext
    {
        public OwinContext(IDictionary<string, object> environment)
        {
            Environment = environment;
            Request = new OwinRequest(environment);
            Response = new OwinResponse(environment);
        }

        public IDictionary<string, object> Environment { get; }

        public OwinRequest Request { get; }

        public OwinResponse Response { get; }

        public IAuthenticationManager Authentication => new OwinAuthenticationManager();

        public T Get<T>(string key)
        {
            return Environment.TryGetValue(key, out var value) && value is T typed ? typed : default(T);
        }
    }
}
