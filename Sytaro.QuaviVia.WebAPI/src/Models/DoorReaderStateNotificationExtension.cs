/*
 * Maps a stored reader-state notification and its door into the response model. The door supplies
 * only the external id and the notification supplies the other fields, so the response shares the
 * notification's ReaderStates list rather than copying it.
 */
using System.Web;
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public static class DoorReaderStateNotificationExtension
    {
        public static DoorReaderStateNotificationResponse ToResponse(this DoorReaderStateNotification readerStateNotification, Door door)
        {
            if (readerStateNotification != null)
            {
                return new DoorReaderStateNotificationResponse
                {
                    DoorId = readerStateNotification.DoorId,
                    DoorExternalId = door.ExternalId,
                    ReaderStates = readerStateNotification.ReaderStates,
                    ReceivedDateTime = readerStateNotification.ReceivedDateTime
                };
            }
            // A null notification yields null without reading the door.
            return null;
        }
    }
}
