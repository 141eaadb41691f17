// Stand-in for Portable.Licensing's IValidationChain (the package is not served).
using System;

namespace Portable.Licensing.Validation
{
    public interface IValidationChain : IAssertValidation
    {
        /// <summary>
        /// The last check added applies only to licences for which the predicate holds.
        /// </summary>
        IValidationChain When(Func<License, bool> predicate);

        IStartValidationChain And();
    }
}
