using System;

namespace Sytaro.Core.Exceptions
{
    [Serializable]
    public class NotFoundException : ApplicationException
    {
        public NotFoundException(string message) : this(message, null) { }

        public NotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
