// Stands in for IdentityServer3's Registration (the package is not served): how the server gets one of its services
// or of the objects they need: a type to build (its constructor's parameters resolved in turn), a factory, or an
// instance.
using System;

namespace IdentityServer3.Core.Configuration
{
    public abstract class Registration
    {
        protected Registration(Type dependencyType, Type implementationType, Func<IDependencyResolver, object> factory, object instance)
        {
            DependencyType = dependencyType;
            ImplementationType = implementationType;
            Factory = factory;
            Instance = instance;
        }

        /// <summary>The type asked for.</summary>
        public Type DependencyType { get; }

        public Type ImplementationType { get; }

        public Func<IDependencyResolver, object> Factory { get; }

        public object Instance { get; }
    }
}
