/*
 * Plain data holder pairing a RequestId string with a byte payload.
 */
namespace Sytaro.Communication.CloudServerProxy.Models
{
    public class Reply
    {
        public string RequestId { get; set; }
        public byte[] Message { get; set; }
    }
}
