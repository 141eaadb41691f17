/*
 * Declares a contract for subscribing to, and raising, notice that mobile credential reservations
 * changed, using plain EventArgs.
 */
using System;

namespace Sytaro.Business.Events
{
    public interface ISytaroCloudEventManager
    {
        event MobileCredentialReservationsChangedEventHandler MobileCredentialReservationsChangedEvent;
        void RaiseMobileCredentialReservationsChangedEvent();
    }

    public delegate void MobileCredentialReservationsChangedEventHandler(Object sender, System.EventArgs a);
}
