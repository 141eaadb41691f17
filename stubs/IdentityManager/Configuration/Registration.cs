// Stands in for IdentityManager's Registration (the package is not served): a type to build (its constructor's
// parameters resolved in turn) or a factory.
using System;

namespace IdentityManager.Configuration
{
    public abstract class Registration
    {
        protected Registration(Type dependencyType, Type implementationType, Func<IDependencyResolver, object> factory)
        {
            DependencyType = dependencyType;
            ImplementationType = implementationType;
            Factory = factory;
        }

        public Type DependencyType { get; }

        public Type ImplementationType { get; }

        public Func<IDependencyResolver, object> Factory { get; }
    }
}
