/*
 * Builds a door state response from a stored notification and its door. The door supplies only the
 * external id, and the notification's Stimuli becomes LastStimuli.
 */
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public static class DoorStateNotificationExtension
    {
        public static DoorStateNotificationResponse ToResponse(this DoorStateNotification doorStateNotification, Door door)
        {
            if(doorStateNotification != null)
            {
                return new DoorStateNotificationResponse
                {
                    DoorId = doorStateNotification.DoorId,
                    DoorExternalId = door.ExternalId,
                    DoorPositionState = doorStateNotification.DoorPositionState,
				    LockState = doorStateNotification.LockState,
				    SensorState = doorStateNotification.SensorState,
				    LastStimuli = doorStateNotification.Stimuli,
			    };
            }
            // A null notification gives null, and the door is never read.
            return null;
        }
    }
}
