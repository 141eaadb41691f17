namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Holds the password both encrypted and decrypted; nothing here keeps them in step.
    /// </summary>
    public interface IPasswordItem
    {
        /// <summary>
        /// Password encrypted
        /// </summary>
        byte[] PasswordEnc { get; set; }

        /// <summary>
        /// Password decrypted
        /// </summary>
        string Password { get; set; }
    }
}
