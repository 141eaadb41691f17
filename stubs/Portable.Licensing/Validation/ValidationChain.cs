// Stand-in for Portable.Licensing's validation chain (the package is not served).
using System;
using System.Collections.Generic;

namespace Portable.Licensing.Validation
{
    internal class ValidationChain : IStartValidationChain, IValidationChain
    {
        private class Check
        {
            public Func<License, bool> Predicate;
            public Func<License, bool> Condition;
            public IValidationFailure Failure;
        }

        private readonly License _license;
        private readonly List<Check> _checks = new List<Check>();

        public ValidationChain(License license)
        {
            _license = license;
        }

        public IValidationChain AssertThat(Func<License, bool> predicate, IValidationFailure failure)
        {
            _checks.Add(new Check { Predicate = predicate, Failure = failure });
            return this;
        }

        public IValidationChain When(Func<License, bool> predicate)
        {
            if (_checks.Count > 0)
                _checks[_checks.Count - 1].Condition = predicate;
            return this;
        }

        public IStartValidationChain And()
        {
            return this;
        }

        public IEnumerable<IValidationFailure> AssertValidLicense()
        {
            foreach (var check in _checks)
            {
                if (check.Condition != null && !check.Condition(_license))
                    continue;
                // Every failing check is reported, not only the first.
                if (!check.Predicate(_license))
                    yield return check.Failure;
            }
        }
    }
}
