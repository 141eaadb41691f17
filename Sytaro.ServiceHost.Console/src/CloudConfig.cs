/*
 * Holds a display name, host, identifier and token as plain settable strings.
 */
namespace Sytaro.ServiceHost
{
    public class CloudConfig
    {
        public string DisplayName { get; set; }
        public string Host { get; set; }
        public string McAcsId { get; set; }
        public string Token { get; set; }
    }
}
