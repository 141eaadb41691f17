/*
 * Carries a single access token string from an authentication response.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsAuthenticationResponse
    {
        public string AccessToken { get; set; }
    }
}
