// Stands in for Microsoft.Owin's OwinResponse (the Microsoft.Owin package is not served): the response side of the
// OWIN environment, under the keys of the OWIN specification.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Owin
{
    public class OwinResponse
    {
        private readonly IDictionary<string, object> _environment;

        public OwinResponse(IDictionary<string, object> environment)
        {
            _environment = environment;
        }

        public int StatusCode
        {
            get => _environment.TryGetValue("owin.ResponseStatusCode", out var value) && value is int code ? code : 200;
            set => _environment["owin.ResponseStatusCode"] = value;
        }

        public string ReasonPhrase
        {
            get => _environment.TryGetValue("owin.ResponseReasonPhrase", out var value) ? value as string : null;
            set => _environment["owin.ResponseReasonPhrase"] = value;
        }

        public IDictionary<string, string[]> Headers => (IDictionary<string, string[]>)_environment["owin.ResponseHeaders"];

        public Stream Body => (Stream)_environment["owin.ResponseBody"];

        public string ContentType
        {
            get => Headers.TryGetValue("Content-Type", out var values) ? string.Join(", ", values) : null;
            set => Headers["Content-Type"] = new[] { value };
        }

        public Task WriteAsync(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            return Body.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}
