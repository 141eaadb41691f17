using Sytaro.Core;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Holds each code in decrypted string form, and the key code also as encrypted bytes, so both
    /// forms travel together.
    /// </summary>
    public interface IComCodeItem
    {
        /// <summary>
        /// Decrypted ComCode
        /// </summary>
        string ComCode { get; set; }

        /// <summary>
        /// Encrypted KeyCode
        /// </summary>
        byte[] KeyCodeEnc { get; set; }

        /// <summary>
        /// Decrypted KeyCode
        /// </summary>
        string KeyCode { get; set; }
    }
}
