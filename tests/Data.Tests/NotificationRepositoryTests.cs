using System.Linq;
using Sytaro.Repositories.Interfaces;
using Sytaro.Repositories.Repositories;
using Xunit;

namespace Sytaro.Data.Tests
{
    [Collection("Database")]
    public class NotificationRepositoryTests
    {
        private readonly DatabaseFixture _database;

        public NotificationRepositoryTests(DatabaseFixture database)
        {
            _database = database;
        }

        [Fact]
        public void AuxInputTriggersArePaged()
        {
            var triggers = (ControllerAuxInputTriggerRepository)_database.DataRepositories.GetRepository<IControllerAuxInputTriggerRepository>();

            Assert.True(triggers.GetMaxCount(10).Count() <= 10);
            Assert.Empty(triggers.GetTriggersByNotificationId(10, -1));
        }
    }
}
