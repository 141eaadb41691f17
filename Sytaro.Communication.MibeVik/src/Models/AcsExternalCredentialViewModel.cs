using Sytaro.Core.Enums;

namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// A credential as the external (Switch Tech) system knows it, keyed by CredentialId.
    /// </summary>
    public class AcsExternalCredentialViewModel
    {
        public int CredentialId { get; set; }
        public string Pin { get; set; }
        public ExternalKeyRole ExternalKeyRole { get; set; }
        public ExternalCredentialType ExternalCredentialType { get; set; }
        public ExternalStatus ExternalStatus { get; set; }
        public string ExternalRegistrationToken { get; set; }
    }
}
