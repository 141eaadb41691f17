/*
 * Provides one shared instance through which code subscribes to, and raises, a notice that mobile
 * credential reservations changed. Subscriptions are kept in a WeakEvent store instead of a plain
 * delegate field, and raising first writes a debug log entry and then invokes the handlers with
 * this manager as sender.
 */
using Sytaro.Core.Events;
using Sytaro.Communication.Logging;
using System;

namespace Sytaro.Business.Events
{
    public class SytaroCloudEventManager : ISytaroCloudEventManager, ILoggable
    {
        private static SytaroCloudEventManager _instance;
        public static SytaroCloudEventManager Instance
        {
            get
            {
                // Created on first access, then reused for every later call.
                if (_instance == null)
                {
                    _instance = new SytaroCloudEventManager();
                }
                return _instance;
            }
        }
        #region Mobile Credential Reservations Changed
        private WeakEvent<MobileCredentialReservationsChangedEventHandler> _mobileCredentialReservationsChangedEvent = new WeakEvent<MobileCredentialReservationsChangedEventHandler>();
        public event MobileCredentialReservationsChangedEventHandler MobileCredentialReservationsChangedEvent
        {
            add
            {
                _mobileCredentialReservationsChangedEvent.Add(value);
            }

            remove
            {
                _mobileCredentialReservationsChangedEvent.Remove(value);
            }
        }

        public void RaiseMobileCredentialReservationsChangedEvent()
        {
            this.Log(new LogEntry(LoggingEventType.Debug, "Sytaro Cloud Event Manager raising MobileCredentialReservationsChangedEvent", null));
            // Handlers get an empty EventArgs, so they receive no details about which reservations
            // changed.
            _mobileCredentialReservationsChangedEvent.Raise(this, new EventArgs());
        }
        #endregion
    }
}
