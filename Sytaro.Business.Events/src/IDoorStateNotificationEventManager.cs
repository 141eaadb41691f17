using Sytaro.Core.Enums;
using Models.AcsController;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    /// <summary>
    /// Lets callers subscribe to, and raise, the door state and reader communication state changes
    /// of a door.
    /// </summary>
    public interface IDoorStateNotificationEventManager
    {
        event DoorStateNotificationEventManager.DoorStateNotificationEventHandler DoorStateChangeEvent;
        event DoorStateNotificationEventManager.DoorReaderStateNotificationEventHandler DoorReaderStateChangeEvent;
        Task DoorStateChangeAsync(int doorId, DoorStateChangeCommand doorStateChange, DoorBatteryState doorBatteryState);
        Task DoorReaderStateChangeAsync(int doorId, List<ReaderCommState> readerCommStates);
    }
}
