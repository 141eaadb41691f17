using System;

namespace Sytaro.Communication.Common.ModelConverters.Exceptions
{
    /// <summary>
    /// Thrown when the CRC carried by a bundle does not match the one computed over its bytes.
    /// </summary>
    public class CRCException : Exception
    {
        public CRCException() : base("CRC mismatch")
        {
        }
    }
}
