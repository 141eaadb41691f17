using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Firmware;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IFirmwareService : IServiceContract
    {
        [OperationContract]
        IEnumerable<FirmwareFile> GetAllFirmware();

        [OperationContract]
        IEnumerable<FirmwareFile> GetAllControllerFirmwares();

        [OperationContract]
        FirmwareFile GetControllerFirmware(int controllerFirmwareId);

        [OperationContract]
        FirmwareFile UpdateControllerFirmware(FirmwareFile controllerFirmware);

        [OperationContract]
        FirmwareProcessed<FirmwareFile> UploadControllerFirmware(Media media);

        [OperationContract]
        IEnumerable<FirmwareFile> GetAllLockFirmwares();

        [OperationContract]
        FirmwareProcessed<FirmwareFile> UploadLockFirmware(Media media);

        [OperationContract]
        void DeleteControllerFirmware(int controllerFirmwareId);

        [OperationContract]
        void DeleteControllerFirmwares(IEnumerable<int> controllerFirmwareIds);

        [OperationContract]
        Media GetControllerFirmwareBinary(int controllerFirmwareId);

        [OperationContract]
        FirmwareFile UpdateBinaryForControllerFirmware(FirmwareFile controllerFirmware, Media media);

        [OperationContract]
        FirmwareFile DeleteBinaryFromControllerFirmware(FirmwareFile controllerFirmware);
    }
}
