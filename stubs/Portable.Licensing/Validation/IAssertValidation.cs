// Stand-in for Portable.Licensing's IAssertValidation (the package is not served).
using System.Collections.Generic;

namespace Portable.Licensing.Validation
{
    public interface IAssertValidation
    {
        /// <summary>
        /// Runs the checks in the order they were added (a check with a When condition only when
        /// it holds) and yields the failure of every one that does not hold; none when the
        /// licence passes them all.
        /// </summary>
        IEnumerable<IValidationFailure> AssertValidLicense();
    }
}
