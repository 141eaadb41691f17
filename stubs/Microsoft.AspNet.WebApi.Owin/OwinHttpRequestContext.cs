// Stands in for Microsoft.AspNet.WebApi.Owin's OwinHttpRequestContext (the package is not served): Web API's view of
// an OWIN request; its principal is the OWIN request's user and the thread's principal, and error details go to the
// callers the configuration's IncludeErrorDetailPolicy names (by default local ones).
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Web.Http.Controllers;
using System.Web.Http.Routing;
using Microsoft.Owin;

namespace System.Web.Http.Owin
{
    public class OwinHttpRequestContext : HttpRequestContext
    {
        private readonly OwinContext _context;

        public OwinHttpRequestContext(OwinContext context, HttpRequestMessage request)
        {
            _context = context;
            IsLocal = context.Request.IsLocal;
            VirtualPathRoot = string.IsNullOrEmpty(context.Request.PathBase) ? "/" : context.Request.PathBase;
            Url = new UrlHelper(request);
        }

        public override bool IncludeErrorDetail
        {
            get
            {
                switch (Configuration?.IncludeErrorDetailPolicy ?? IncludeErrorDetailPolicy.Default)
                {
                    case IncludeErrorDetailPolicy.Always:
                        return true;
                    case IncludeErrorDetailPolicy.Never:
                        return false;
                    default:
                        return IsLocal;
                }
            }
            set
            {
            }
        }

        public override IPrincipal Principal
        {
            get => _context.Request.User;
            set
            {
                _context.Request.User = value;
                Thread.CurrentPrincipal = value;
            }
        }
    }
}
