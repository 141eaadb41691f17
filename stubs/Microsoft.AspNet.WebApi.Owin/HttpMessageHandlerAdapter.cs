// Stands in for Microsoft.AspNet.WebApi.Owin's HttpMessageHandlerAdapter (the package is not served): turns the OWIN
// request into an HttpRequestMessage, lets Web API answer it as the request's principal, and writes the answer back.
// A request that matches no Web API route goes on down the pipeline.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace System.Web.Http.Owin
{
    public class HttpMessageHandlerAdapter
    {
        private readonly AppFunc _next;
        private readonly HttpMessageInvoker _invoker;

        public HttpMessageHandlerAdapter(AppFunc next, HttpMessageHandler handler)
        {
            _next = next;
            _invoker = new HttpMessageInvoker(handler, false);
        }

        public async Task Invoke(IDictionary<string, object> environment)
        {
            var context = new OwinContext(environment);
            var owinRequest = context.Request;
            var request = new HttpRequestMessage(new HttpMethod(owinRequest.Method), owinRequest.Uri)
            {
                Content = new StreamContent(owinRequest.Body)
            };
            foreach (var header in owinRequest.Headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            request.SetRequestContext(new OwinHttpRequestContext(context, request));
            request.Properties["MS_OwinEnvironment"] = environment;

            var callerPrincipal = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = owinRequest.User;
            HttpResponseMessage response;
            try
            {
                var cancelled = environment.TryGetValue("owin.CallCancelled", out var token) ? (CancellationToken)token : CancellationToken.None;
                response = await _invoker.SendAsync(request, cancelled);
            }
            finally
            {
                Thread.CurrentPrincipal = callerPrincipal;
            }

            using (request)
            using (response)
            {
                if (response.StatusCode == HttpStatusCode.NotFound && request.Properties.ContainsKey("MS_NoRouteMatched"))
                {
                    await _next(environment);
                    return;
                }

                var owinResponse = context.Response;
                owinResponse.StatusCode = (int)response.StatusCode;
                owinResponse.ReasonPhrase = response.ReasonPhrase;
                foreach (var header in response.Headers)
                    owinResponse.Headers[header.Key] = header.Value.ToArray();
                if (response.Content != null)
                {
                    foreach (var header in response.Content.Headers)
                        owinResponse.Headers[header.Key] = header.Value.ToArray();
                    await response.Content.CopyToAsync(owinResponse.Body);
                }
            }
        }
    }
}
