using Models.AcsMpd;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Server;

namespace Sytaro.Communication.Server
{
    /// <summary>
    /// Answers the mobile programming devices on the MPD port (NetworkMPDPort, the port in the device's
    /// QR code): each AcsMpdCommandPackage goes to the MPD command handler, and the reply is its
    /// AcsMpdResponsePackage packed by MessageHelper, as OperatorMPDCommunicationManager.SendBytes
    /// answers the same bytes.
    /// </summary>
    public class MPDSocketManager : CommandSocketManager<AcsMpdCommandPackage, AcsMpdResponsePackage>
    {
        public MPDSocketManager(ICommandHandler<AcsMpdCommandPackage, AcsMpdResponsePackage> mpdCommandHandler) : base(mpdCommandHandler)
        {
        }

        protected override byte[] Pack(byte[] response)
        {
            return MessageHelper.PackMessage(response);
        }
    }
}
