// Part of the stand-in for IdentityManager (the package is not served): resolves the factory's registrations for one
// request, one object a type, and disposes what it built when the request ends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace IdentityManager.Configuration
{
    public class DependencyScope : IDependencyResolver, IDisposable
    {
        private readonly List<Registration> _registrations;
        private readonly Dictionary<Type, object> _resolved = new Dictionary<Type, object>();
        private readonly List<IDisposable> _built = new List<IDisposable>();

        public DependencyScope(IdentityManagerServiceFactory factory)
        {
            _registrations = factory.Registrations.ToList();
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type type)
        {
            if (_resolved.TryGetValue(type, out var resolved))
                return resolved;
            var registration = _registrations.FirstOrDefault(candidate => candidate.DependencyType == type)
                ?? throw new InvalidOperationException("Nothing is registered for " + type);
            var instance = registration.Factory != null ? registration.Factory(this) : Build(registration.ImplementationType);
            if (instance is IDisposable disposable)
                _built.Add(disposable);
            _resolved[type] = instance;
            return instance;
        }

        /// <summary>Uses the public constructor with the most parameters that can all be resolved.</summary>
        private object Build(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(candidate => candidate.GetParameters().Length)
                .FirstOrDefault(candidate => candidate.GetParameters().All(parameter => _registrations.Any(r => r.DependencyType == parameter.ParameterType)))
                ?? throw new InvalidOperationException("No constructor of " + type + " can be resolved");
            return constructor.Invoke(constructor.GetParameters().Select(parameter => Resolve(parameter.ParameterType)).ToArray());
        }

        public void Dispose()
        {
            for (var i = _built.Count - 1; i >= 0; i--)
                _built[i].Dispose();
        }
    }
}
