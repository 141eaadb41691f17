namespace Sytaro.Core.Helpers
{
    /// <summary>
    /// A credential's crypto id marks a mobile credential with the top bit of its first byte; the
    /// reader clears the mark once it has found the card, which gives the normal crypto id.
    /// </summary>
    public static class CryptoIdHelper
    {
        private const byte MobileFlag = 0x80;

        public static bool IsCryptoCredentialIdMobile(byte[] cryptoCredentialId)
        {
            return cryptoCredentialId != null && cryptoCredentialId.Length > 0 && (cryptoCredentialId[0] & MobileFlag) != 0;
        }

        /// <summary>
        /// Marks the given crypto id (in place) as a mobile credential's.
        /// </summary>
        public static void SetCryptoCredentialIdAsMobile(byte[] cryptoCredentialId)
        {
            if (cryptoCredentialId != null && cryptoCredentialId.Length > 0)
                cryptoCredentialId[0] |= MobileFlag;
        }

        /// <summary>
        /// A copy of the crypto id without the mobile mark.
        /// </summary>
        public static byte[] SetMobileAsNormalCryptoCredentialId(byte[] cryptoCredentialId)
        {
            if (cryptoCredentialId == null)
                return null;
            var normal = (byte[])cryptoCredentialId.Clone();
            if (normal.Length > 0)
                normal[0] &= unchecked((byte)~MobileFlag);
            return normal;
        }
    }
}
