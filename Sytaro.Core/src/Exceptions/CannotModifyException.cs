using System;

namespace Sytaro.Core.Exceptions
{
    [Serializable]
    public class CannotModifyException : ApplicationException
    {
        public CannotModifyException(string message) : this(message, null) { }

        public CannotModifyException(string message, Exception innerException) : base(message, innerException) { }
    }
}
