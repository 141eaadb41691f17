using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Sytaro.Core.Contracts;

namespace Sytaro.Core.Events
{
    /// <summary>
    /// The one data event manager of each entity type. A manager registered for the type comes
    /// first; else the type's own singleton manager (a subclass of DataEventManager&lt;T&gt; with a
    /// static Instance, e.g. CredentialEventManager); else a plain manager, removable when the
    /// entity is an IRemovableEntity.
    /// </summary>
    public static class RootDataEventManager
    {
        private static readonly ConcurrentDictionary<Type, IDataEventManager> _managers = new ConcurrentDictionary<Type, IDataEventManager>();

        public static IDataEventManager Instance(Type entityType)
        {
            return _managers.GetOrAdd(entityType, CreateManager);
        }

        public static void Register(Type entityType, IDataEventManager manager)
        {
            _managers[entityType] = manager;
        }

        private static IDataEventManager CreateManager(Type entityType)
        {
            var managerBase = typeof(DataEventManager<>).MakeGenericType(entityType);
            var singleton = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(LoadableTypes)
                .Where(t => IsManager(t, managerBase))
                .Select(t => t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(p => p != null && p.PropertyType.IsAssignableFrom(p.DeclaringType));
            if (singleton != null)
                return (IDataEventManager)singleton.GetValue(null);

            var managerType = typeof(IRemovableEntity).IsAssignableFrom(entityType)
                ? typeof(RemovableDataEventManager<>) : typeof(DataEventManager<>);
            return (IDataEventManager)Activator.CreateInstance(managerType.MakeGenericType(entityType));
        }

        private static bool IsManager(Type type, Type managerBase)
        {
            // Mono cannot place a type whose members name a framework type it lacks (WIF's
            // Saml2Attribute, for one); such a type is no manager.
            try
            {
                return type.IsClass && !type.IsAbstract && managerBase.IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
