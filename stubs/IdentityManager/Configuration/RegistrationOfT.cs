// Stands in for IdentityManager's Registration<T> (the package is not served).
using System;

namespace IdentityManager.Configuration
{
    public class Registration<T> : Registration
        where T : class
    {
        public Registration()
            : base(typeof(T), typeof(T), null)
        {
        }

        public Registration(Func<IDependencyResolver, T> factory)
            : base(typeof(T), null, resolver => factory(resolver))
        {
        }

        protected Registration(Type implementationType)
            : base(typeof(T), implementationType, null)
        {
        }
    }
}
