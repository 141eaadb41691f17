/*
 * Holds one controller auxiliary-input trigger as plain auto-properties, plus one derived label.
 * DisplayName joins ControllerName with a port label that GetAuxInputPortName picks from
 * ControllerAuxPort.
 */
using Sytaro.Client;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using ReactiveUI;
using System;
using System.Reactive.Linq;

namespace Sytaro.Client.Entities
{
    public class ControllerAuxInputTrigger : ReactiveObject
    {
        #region ControllerAuxInputTriggerId
        public int ControllerAuxInputTriggerId { get; set; }
        #endregion

        #region NotificationId
        public int NotificationId { get; set; }
        #endregion

        #region ControllerGuid
        public Guid ControllerGuid { get; set; }
        #endregion

        #region ControllerId

        public int ControllerId { get; set; }
        #endregion

        #region ControllerName

        public string ControllerName { get; set; }
        #endregion

        #region ControllerAuxPort
        public int ControllerAuxPort { get; set; }
        #endregion

        #region InputMonitoringMode
        public InputMonitoringMode InputMonitoringMode { get; set; }
        #endregion

        #region DisplayName
        public string DisplayName
        {
            // Rebuilt on every read. For example, ControllerName "Main" with port 2 gives "Main -
            // Input 2 (Terminal 10)". A null ControllerName concatenates as an empty string.
            get { return ControllerName + " - " + GetAuxInputPortName(ControllerAuxPort); }
        }
        #endregion
        private string GetAuxInputPortName(int port)
        {
            // Only ports 1 to 3 have labels. Port 0 and every other value, including negatives,
            // fall through to "N/A".
            switch (port)
            {
                case 0:
                    return "N/A";
                case 1:
                    return "Input 1 (Terminal 12)";
                case 2:
                    return "Input 2 (Terminal 10)";
                case 3:
                    return "Input 3 (Terminal 8)";
                default:
                    return "N/A";
            }
        }
    }
}
