/*
 * Declares a raw byte exchange: send a byte array and get a byte array back, blocking or async.
 */
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IOperatorMPDCommunicationProvider
    {
        Task<byte[]> SendBytesAsync(byte [] bytes);
        byte[] SendBytes(byte[] bytes);
    }
}
