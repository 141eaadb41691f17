/*
 * Hands out repositories by resolving the requested type from the shared MEF container; NonShared
 * gives each importer its own factory instance.
 */
using System.ComponentModel.Composition;

using Sytaro.Core.Contracts;
using Sytaro.Core.Common;
using System.Data.Entity;

namespace Sytaro.Core.Data
{
    [Export(typeof(IRemovableDataRepositoryFactory))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RemovableDataRepositoryFactory : IRemovableDataRepositoryFactory
    {
        T IRemovableDataRepositoryFactory.GetRepository<T>()
        {
            return ObjectBase.Container.GetExportedValue<T>();
        }
    }
}
