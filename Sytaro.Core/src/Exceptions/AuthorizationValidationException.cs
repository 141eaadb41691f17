/*
 * Serializable application exception that carries a message and an optional inner exception; the
 * one-argument constructor passes null as the inner exception.
 */
using System;

namespace Sytaro.Core.Exceptions
{
    [Serializable]
    public class AuthorizationValidationException : ApplicationException
    {
        public AuthorizationValidationException(string message) : this(message, null) { }

        public AuthorizationValidationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
