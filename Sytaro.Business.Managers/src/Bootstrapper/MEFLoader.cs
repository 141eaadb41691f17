using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Sytaro.Business.Bootstrapper
{
    /// <summary>
    /// Builds the program's MEF container: the parts of the Sytaro assemblies in the program's
    /// folder (repositories, managers, services, communication). A type that cannot be loaded on
    /// this runtime (such as one built on a WIF class the runtime lacks) is left out, with the rest
    /// of its assembly kept.
    /// </summary>
    public static class MEFLoader
    {
        public static CompositionContainer Init()
        {
            var catalog = new AggregateCatalog();
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Sytaro*.dll").OrderBy(x => x))
            {
                var assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                catalog.Catalogs.Add(new TypeCatalog(LoadableTypes(assembly)));
            }
            return new CompositionContainer(catalog, true);
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(x => x != null).ToArray();
            }
            return types.Where(IsLoadable).ToArray();
        }

        /// <summary>
        /// The runtime may hand out a type whose members refer to types it cannot load; such a
        /// type only fails when MEF reads its members.
        /// </summary>
        private static bool IsLoadable(Type type)
        {
            try
            {
                new TypeCatalog(type).Parts.ToList();
                return true;
            }
            catch (TypeLoadException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }
    }
}
