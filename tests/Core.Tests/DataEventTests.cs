using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Events;
using Xunit;

namespace Core.Tests
{
    public class PlainEntity : IIdentifiableEntity
    {
        public int EntityId { get; set; }
        public string EntityName => "Plain";
    }

    public class RemovableEntity : IIdentifiableEntity, IRemovableEntity
    {
        public int EntityId { get; set; }
        public string EntityName => "Removable";
        public bool DeleteFlag { get; set; }
    }

    public class OwnedEntity : IIdentifiableEntity, IRemovableEntity
    {
        public int EntityId { get; set; }
        public string EntityName => "Owned";
        public bool DeleteFlag { get; set; }
    }

    public class OwnedEntityEventManager : RemovableDataEventManager<OwnedEntity>
    {
        public static OwnedEntityEventManager Instance { get; } = new OwnedEntityEventManager();
    }

    public class DataEventTests
    {
        public DataEventTests()
        {
            ObjectBase.Container = new CompositionContainer(new AssemblyCatalog(typeof(DataEventManagerController).Assembly));
        }

        [Fact]
        public async Task AnUpdateReachesTheSubscriberWithBothEntities()
        {
            var manager = DataEventManagerController.GetDataEventManager<PlainEntity>();
            DataEventArgs received = null;
            manager.EntityUpdatedEvent += (s, a) => received = a;

            var before = new PlainEntity { EntityId = 7 };
            var after = new PlainEntity { EntityId = 7 };
            await manager.EntityUpdatedAsync(before, after, "10.0.0.1");

            Assert.Same(manager, DataEventManagerController.GetDataEventManager<PlainEntity>());
            Assert.Equal(7, received.EntityId);
            Assert.Same(before, received.OriginalEntity);
            Assert.Same(after, received.UpdatedEntity);
            Assert.Equal("10.0.0.1", received.SourceNetworkAddressInformation);
        }

        [Fact]
        public async Task OnlyRemovableEntitiesGetARemovableManager()
        {
            Assert.Null(DataEventManagerController.GetRemovableDataEventManager<PlainEntity>());

            var removable = DataEventManagerController.GetRemovableDataEventManager<RemovableEntity>();
            int removed = 0, deleted = 0;
            removable.EntityRemovedEvent += (s, a) => removed++;
            removable.EntityDeletedEvent += (s, a) => deleted++;
            await removable.EntityRemovedAsync(1);
            await removable.EntitiesRemovedAsync(new[] { 2, 3 });

            Assert.Equal(1, removed);
            Assert.Equal(2, deleted);
        }

        [Fact]
        public void AnEntityWithItsOwnSingletonManagerGetsThatManager()
        {
            Assert.Same(OwnedEntityEventManager.Instance, DataEventManagerController.GetDataEventManager<OwnedEntity>());
        }

        [Fact]
        public void ARegisteredManagerReplacesTheDefault()
        {
            var mine = new DataEventManager<PlainEntity>();
            DataEventManagerController.RegisterDataEventManager<PlainEntity>(mine);

            Assert.Same(mine, DataEventManagerController.GetDataEventManager<PlainEntity>());
        }

        private class Listener
        {
            public int Calls;
            public void OnEvent(object sender, System.EventArgs e) => Calls++;
        }

        [Fact]
        public void AWeakEventCallsItsHandlersUntilTheyAreRemoved()
        {
            var weakEvent = new WeakEvent<System.EventHandler>();
            var listener = new Listener();
            weakEvent.Add(listener.OnEvent);

            weakEvent.Raise(this, System.EventArgs.Empty);
            weakEvent.Remove(listener.OnEvent);
            weakEvent.Raise(this, System.EventArgs.Empty);

            Assert.Equal(1, listener.Calls);
        }
    }
}
