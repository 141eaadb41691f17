// Stands in for Swashbuckle's swagger-ui (the package is not served): a plain page at swagger/ui/index that lists the
// operations of the Swagger document.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Swashbuckle.Application
{
    public class SwaggerUiHandler : HttpMessageHandler
    {
        private readonly string _version;

        public SwaggerUiHandler(string version)
        {
            _version = version;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.GetRouteData().Values.TryGetValue("assetPath", out var assetPath);
            if (string.IsNullOrEmpty(assetPath as string))
            {
                var redirect = request.CreateResponse(HttpStatusCode.Redirect);
                redirect.Headers.Location = new Uri(request.RequestUri, request.GetRequestContext().VirtualPathRoot.TrimEnd('/') + "/swagger/ui/index");
                return Task.FromResult(redirect);
            }
            if ((string)assetPath != "index")
                return Task.FromResult(request.CreateResponse(HttpStatusCode.NotFound));

            var page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>API</title></head><body>"
                + "<h1 id=\"title\">API</h1><p><a href=\"../docs/" + _version + "\">Swagger document</a></p><table id=\"operations\" border=\"1\"></table>"
                + "<script>fetch('../docs/" + _version + "').then(r => r.json()).then(doc => {"
                + "document.getElementById('title').textContent = doc.info.title + ' ' + doc.info.version;"
                + "const table = document.getElementById('operations');"
                + "for (const [path, operations] of Object.entries(doc.paths)) for (const [method, op] of Object.entries(operations)) {"
                + "const row = table.insertRow(); [method.toUpperCase(), doc.basePath.replace(/\\/$/, '') + path, (op.tags || []).join(', '), op.summary || ''].forEach(text => row.insertCell().textContent = text); } });"
                + "</script></body></html>";
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(page, Encoding.UTF8, "text/html") });
        }
    }
}
