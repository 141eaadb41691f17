/*
 * Login reply parsed by WisenetDelegatingHandler; its Token becomes the Bearer header on later
 * requests.
 */
namespace Sytaro.Communication.VideoIntegration.Models
{
    public class LoginResponseModel
    {
        public string Username { get; set; }
        public string Token { get; set; }
        public double AgeS { get; set; }
        public double ExpiresInS { get; set; }
    }
}
