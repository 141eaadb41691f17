// Stands in for IdentityServer3's Secret (the package is not served): a client or scope secret, kept as its SHA-256
// hash (see HashExtensions.Sha256).
namespace IdentityServer3.Core.Models
{
    public class Secret
    {
        public Secret()
        {
        }

        public Secret(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }
}
