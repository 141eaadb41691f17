using System;

namespace Sytaro.Core.Exceptions
{
    [Serializable]
    public class InvalidAccessTokenException : ApplicationException
    {
        public InvalidAccessTokenException(string message) : this(message, null) { }

        public InvalidAccessTokenException(string message, Exception innerException) : base(message, innerException) { }
    }
}
