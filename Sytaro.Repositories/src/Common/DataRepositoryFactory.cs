/*
 * Resolves any requested repository type from the shared composition container; NonShared gives
 * each import of this factory its own instance.
 */
namespace Sytaro.Core.Data
{
    using System.ComponentModel.Composition;
    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(IDataRepositoryFactory))]
    public class DataRepositoryFactory : IDataRepositoryFactory
    {
        T IDataRepositoryFactory.GetRepository<T>()
        {
            return ObjectBase.Container.GetExportedValue<T>();
        }
    }
}
