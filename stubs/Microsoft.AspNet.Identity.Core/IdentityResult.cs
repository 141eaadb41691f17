// Stand-in for ASP.NET Identity's IdentityResult (Microsoft.AspNet.Identity.Core is not served):
// the outcome of an identity operation, with its error messages.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AspNet.Identity
{
    public class IdentityResult
    {
        private static readonly IdentityResult _success = new IdentityResult(true);

        public IdentityResult(params string[] errors) : this((IEnumerable<string>)errors)
        {
        }

        public IdentityResult(IEnumerable<string> errors)
        {
            Errors = (errors ?? Enumerable.Empty<string>()).ToList();
            Succeeded = false;
        }

        protected IdentityResult(bool success)
        {
            Errors = new string[0];
            Succeeded = success;
        }

        public bool Succeeded { get; private set; }

        public IEnumerable<string> Errors { get; private set; }

        public static IdentityResult Success
        {
            get { return _success; }
        }

        public static IdentityResult Failed(params string[] errors)
        {
            return new IdentityResult(errors);
        }
    }
}
