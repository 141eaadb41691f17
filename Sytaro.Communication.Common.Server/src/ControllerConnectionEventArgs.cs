/*
 * Carries a controller's Guid and an optional host-port as event data. Both are set only by a
 * constructor and are read through getter-only properties.
 */
using System;

namespace Sytaro.Communication.Common.Server
{
    public class ControllerConnectionEventArgs : EventArgs
    {
        protected Guid controllerGuid;
        protected HostPort addressPort;

        /// <summary>
        /// Chains to the two-argument constructor with null, so AddressPort is null for events
        /// built without a known address.
        /// </summary>
        public ControllerConnectionEventArgs(
            Guid controllerGuid)
            : this(controllerGuid, null)
        { }

        public ControllerConnectionEventArgs(
            Guid controllerGuid,
            HostPort addressPort)
        {
            this.controllerGuid = controllerGuid;
            this.addressPort = addressPort;
        }

        public Guid ControllerGuid
        {
            get { return controllerGuid; }
        }

        public HostPort AddressPort
        {
            get { return addressPort; }
        }
    }
}
