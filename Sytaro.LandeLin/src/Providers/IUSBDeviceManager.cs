using System.Threading.Tasks;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// The USB card encoder on this workstation: whether one is connected, and writing a
    /// credential's card data to, or wiping it from, the card presented on it.
    /// </summary>
    public interface IUSBDeviceManager
    {
        bool USBConnected { get; }

        WriteToCardInfo ClearData(int credentialId);

        Task<WriteToCardInfo> WriteDataAsync(int credentialId, bool markAsWritten);
    }
}
