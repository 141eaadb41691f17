/*
 * Plain data holder carrying only an InstallationId string.
 */
namespace Sytaro.Communication.CloudServerProxy.Models
{
    public class PingRequest
    {
        public string InstallationId { get; set; }
    }
}
