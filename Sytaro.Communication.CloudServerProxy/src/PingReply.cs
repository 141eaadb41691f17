/*
 * Plain data holder whose only content is the Exists flag.
 */
namespace Sytaro.Communication.CloudServerProxy.Models
{
    public class PingReply
    {
        public bool Exists { get; set; }
    }
}
