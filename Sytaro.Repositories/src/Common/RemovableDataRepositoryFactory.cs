/*
 * Same as the plain repository factory but exported as IRemovableDataRepositoryFactory. It
 * resolves the requested type from the shared composition container, so only exported repository
 * types can be returned.
 */
namespace Sytaro.Repositories.Common
{
    using System.ComponentModel.Composition;
    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IRemovableDataRepositoryFactory))]
    public class RemovableDataRepositoryFactory : IRemovableDataRepositoryFactory
    {
        T IRemovableDataRepositoryFactory.GetRepository<T>()
        {
            return ObjectBase.Container.GetExportedValue<T>();
        }
    }
}
