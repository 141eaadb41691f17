/*
 * Credential create or update payload; it adds nothing to CredentialBase.
 */
using Sytaro.Core.Enums;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class CredentialRequest : CredentialBase
    {
        public CredentialRequest()
        {
        }
    }
}
