// Part of the mobile programming device stand-in: the server refused a command with this status.
using System;
using Models.Shared;

namespace MobileProgrammingDevice
{
    public class MpdCommandException : Exception
    {
        public MpdCommandException(CommandStatus status) : base($"The server answered {status}.")
        {
            Status = status;
        }

        public CommandStatus Status { get; }
    }
}
