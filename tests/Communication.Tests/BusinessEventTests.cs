using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using Models.AcsController;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Xunit;

namespace Communication.Tests
{
    public class BusinessEventTests
    {
        private class DoorStateSubscriber
        {
            public DoorStateNotificationEventArgs DoorState;
            public DoorReaderStateNotificationEventArgs ReaderState;
            public int Calls;

            public void OnDoorState(object sender, DoorStateNotificationEventArgs a) { DoorState = a; Calls++; }
            public void OnReaderState(object sender, DoorReaderStateNotificationEventArgs a) { ReaderState = a; Calls++; }
        }

        [Fact]
        public async Task DoorAndReaderStateChangesReachTheirOwnSubscribers()
        {
            IDoorStateNotificationEventManager manager = DoorStateNotificationEventManager.Instance;
            var subscriber = new DoorStateSubscriber();
            manager.DoorStateChangeEvent += subscriber.OnDoorState;
            manager.DoorReaderStateChangeEvent += subscriber.OnReaderState;

            var change = new DoorStateChangeCommand();
            await manager.DoorStateChangeAsync(12, change, DoorBatteryState.Low);
            Assert.Equal(1, subscriber.Calls);
            Assert.Equal(12, subscriber.DoorState.DoorId);
            Assert.Same(change, subscriber.DoorState.DoorStateChange);
            Assert.Equal(DoorBatteryState.Low, subscriber.DoorState.DoorBatteryState);

            var states = new List<ReaderCommState> { new ReaderCommState { ReaderId = 1 } };
            await manager.DoorReaderStateChangeAsync(12, states);
            Assert.Equal(2, subscriber.Calls);
            Assert.Same(states, subscriber.ReaderState.ReaderCommStates);

            manager.DoorStateChangeEvent -= subscriber.OnDoorState;
            manager.DoorReaderStateChangeEvent -= subscriber.OnReaderState;
            await manager.DoorStateChangeAsync(12, change, DoorBatteryState.Normal);
            Assert.Equal(2, subscriber.Calls);
        }

        [Fact]
        public async Task ARepositoryRemovalOfACredentialReachesCredentialEventManagerSubscribers()
        {
            ObjectBase.Container = new CompositionContainer(new AssemblyCatalog(typeof(DataEventManagerController).Assembly));
            DataEventArgs removed = null;
            CredentialEventManager.Instance.EntityRemovedEvent += (s, a) => removed = a;

            var manager = DataEventManagerController.GetRemovableDataEventManager<Credential>();
            await manager.EntityRemovedAsync(41);

            Assert.Same(CredentialEventManager.Instance, manager);
            Assert.Equal(41, removed.EntityId);
        }
    }
}
