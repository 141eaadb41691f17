// Stand-in for ASP.NET Identity's OWIN context extensions (Microsoft.AspNet.Identity.Owin is not
// served): reads the objects that an OWIN host keeps per request, one per type.
using Microsoft.Owin;

namespace Microsoft.AspNet.Identity.Owin
{
    public static class OwinContextExtensions
    {
        /// <summary>
        /// The environment key under which an object of type T is kept.
        /// </summary>
        public static string KeyFor<T>()
        {
            return "AspNet.Identity.Owin:" + typeof(T).AssemblyQualifiedName;
        }

        public static T Get<T>(this IOwinContext context)
        {
            return context.Get<T>(KeyFor<T>());
        }

        public static TManager GetUserManager<TManager>(this IOwinContext context)
        {
            return context.Get<TManager>(KeyFor<TManager>());
        }
    }
}
