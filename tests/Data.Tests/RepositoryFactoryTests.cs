using System.Linq;
using Sytaro.Core.Contracts;
using Sytaro.Repositories.Interfaces;
using Xunit;

namespace Sytaro.Data.Tests
{
    [Collection("Database")]
    public class RepositoryFactoryTests
    {
        private readonly DatabaseFixture _database;

        public RepositoryFactoryTests(DatabaseFixture database)
        {
            _database = database;
        }

        [Fact]
        public void EveryRepositoryInterfaceHasOneExportTheFactoriesHandOut()
        {
            var interfaces = typeof(IDoorRepository).Assembly.GetTypes()
                .Where(t => t.IsInterface && t.Namespace == typeof(IDoorRepository).Namespace && typeof(IDataRepository).IsAssignableFrom(t) || typeof(IRemovableDataRepository).IsAssignableFrom(t) && t.IsInterface && t.Namespace == typeof(IDoorRepository).Namespace)
                .ToList();
            Assert.NotEmpty(interfaces);

            foreach (var type in interfaces)
            {
                var factory = typeof(IRemovableDataRepository).IsAssignableFrom(type) ? (object)_database.RemovableRepositories : _database.DataRepositories;
                var getRepository = factory.GetType().GetInterfaces().Single(i => i == typeof(IDataRepositoryFactory) || i == typeof(IRemovableDataRepositoryFactory)).GetMethod("GetRepository").MakeGenericMethod(type);
                Assert.IsAssignableFrom(type, getRepository.Invoke(factory, null));
            }
        }
    }
}
