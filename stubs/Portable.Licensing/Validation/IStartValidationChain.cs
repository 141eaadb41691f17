// Stand-in for Portable.Licensing's IStartValidationChain (the package is not served): where the
// checks of a licence are added.
using System;

namespace Portable.Licensing.Validation
{
    public interface IStartValidationChain
    {
        /// <summary>
        /// Adds a check; the failure is reported when the check returns false.
        /// </summary>
        IValidationChain AssertThat(Func<License, bool> predicate, IValidationFailure failure);
    }
}
