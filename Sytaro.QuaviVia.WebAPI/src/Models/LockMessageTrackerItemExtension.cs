/*
 * Builds the API response for a lock message tracker item. It copies the tracker's status, type,
 * UUID, timestamps and bundle and union counters, and adds the external id of a door supplied by
 * the caller.
 */
using Sytaro.Business.Entities;
using System.Web;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public static class LockMessageTrackerItemExtension
    {
        #region Response

        /// <summary>
        /// Only messageTracker is null-checked. When it is non-null, door is dereferenced, so a
        /// null door throws NullReferenceException.
        /// </summary>
        public static LockMessageTrackerItemResponse ToResponse(this LockMessageTrackerItem messageTracker, Door door)
        {
            if (messageTracker != null)
            {


                // DoorId is read from the tracker but DoorExternalId from the door argument. The
                // method never compares them, so the caller must pass the door matching the
                // tracker's DoorId.
                return new LockMessageTrackerItemResponse
                {
                    DoorExternalId = door.ExternalId,
                    CreatedDateTime = messageTracker.CreatedDateTime,
                    CurrentMessageUnionNumber = messageTracker.CurrentMessageUnionNumber,
                    CurrentResponseBundleCount = messageTracker.CurrentResponseBundleCount,
                    ExpireDateTime = messageTracker.ExpireDateTime,
                    LastUpdatedDateTime = messageTracker.LastUpdatedDateTime,
                    DoorId = messageTracker.DoorId,
                    LockMessageStatus = messageTracker.LockMessageStatus,
                    LockMessageType = messageTracker.LockMessageType,
                    LockMessageUUID = messageTracker.LockMessageUUID,
                    TotalExpectedReponseBundleCount = messageTracker.TotalExpectedReponseBundleCount,
                    TotalMessageUnionCount = messageTracker.TotalMessageUnionCount
                };
            }
            else
                return null;
        }
        #endregion
    }
}
