// Stands in for IdentityServer3's Registration<T> (the package is not served).
using System;

namespace IdentityServer3.Core.Configuration
{
    public class Registration<T> : Registration
        where T : class
    {
        /// <summary>T is built, its constructor's parameters resolved.</summary>
        public Registration()
            : base(typeof(T), typeof(T), null, null)
        {
        }

        public Registration(Func<IDependencyResolver, T> factory)
            : base(typeof(T), null, resolver => factory(resolver), null)
        {
        }

        public Registration(T instance)
            : base(typeof(T), null, null, instance)
        {
        }

        protected Registration(Type implementationType)
            : base(typeof(T), implementationType, null, null)
        {
        }
    }
}
