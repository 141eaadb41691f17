using System;

namespace Sytaro.LandeLin.Identity
{
    /// <summary>
    /// The identity server refused the operator's user name or password.
    /// </summary>
    [Serializable]
    public class FailedLoginException : Exception
    {
        public FailedLoginException(string message, Exception innerException) : base(message, innerException) { }
    }
}
