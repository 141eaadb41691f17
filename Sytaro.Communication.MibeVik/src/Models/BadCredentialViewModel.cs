/*
 * Reports one rejected credential: its user name, email address, credential name and id, the
 * reason it was rejected, and an email address for another user.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public class BadCredentialViewModel
    {
        public string UserName { get; set; }
        public string EmailAddress { get; set; }
        public string CredentialName { get; set; }
        public byte[] CredentialId { get; set; }
        public BadCredentialIdReason BadCredentialIdReason { get; set; }
        public string OtherUserEmailAddress { get; set; }
    }
}
