/*
 * Holds raw bytes for card files; a null property means that file is skipped when writing to the
 * card.
 */
namespace TelnoRo
{
    public class RawCard
    {
        public byte[] UserFile { get; set; }
        public byte[] PrivilegeFile { get; set; }
        public byte[] AuditFile { get; set; }
        public byte[] CryptoFile { get; set; }
    }
}
