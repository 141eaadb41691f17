using System;

namespace Sytaro.Core.Exceptions
{
    /// <summary>
    /// A door is already in the door group it is being added to.
    /// </summary>
    [Serializable]
    public class DoorAlreadyAddedException : ApplicationException
    {
        public DoorAlreadyAddedException(string message) : this(message, null) { }

        public DoorAlreadyAddedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
