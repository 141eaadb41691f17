/*
 * Login body, sent by WisenetDelegatingHandler as camelCase JSON: username, password, setCookie.
 */
namespace Sytaro.Communication.VideoIntegration.Models
{
    public class LoginRequestModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public bool SetCookie { get; set; }
    }
}
