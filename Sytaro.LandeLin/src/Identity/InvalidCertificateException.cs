using System;

namespace Sytaro.LandeLin.Identity
{
    /// <summary>
    /// The server's certificate is not trusted, so the login was not sent.
    /// </summary>
    [Serializable]
    public class InvalidCertificateException : Exception
    {
        public InvalidCertificateException() : base("The server's certificate is not trusted.") { }
    }
}
