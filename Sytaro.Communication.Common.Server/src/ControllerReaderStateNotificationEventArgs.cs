/*
 * Adds a list of reader communication states to the controller event data, passing the Guid and
 * address to the base constructor.
 */
using Models.AcsController;
using System;
using System.Collections.Generic;

namespace Sytaro.Communication.Common.Server
{
    public class ControllerReaderStateNotificationEventArgs : ControllerConnectionEventArgs
    {
        protected List<ReaderCommState> _readerCommStates;

        public ControllerReaderStateNotificationEventArgs(
            Guid controllerGuid,
            HostPort addressPort,
            List<ReaderCommState> readerCommStates)
            : base(controllerGuid, addressPort)
        {
            // Only the reference is stored and the list is not copied, so later changes the caller
            // makes to it show through ReaderCommStates.
            _readerCommStates = readerCommStates;
        }

        public List<ReaderCommState> ReaderCommStates
        {
            get { return _readerCommStates; }
        }
    }
}
