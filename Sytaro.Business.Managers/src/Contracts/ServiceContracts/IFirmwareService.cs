using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Firmware;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IFirmwareService
    {
        [OperationContract]
        IEnumerable<FirmwareFile> GetAllFirmware();

        [OperationContract]
        IEnumerable<FirmwareFile> GetAllControllerFirmwares();

        [OperationContract]
        IEnumerable<FirmwareFile> GetAllLockFirmwares();

        [OperationContract]
        FirmwareFile GetControllerFirmware(int controllerFirmwareId);

        [OperationContract]
        FirmwareFile GetControllerFirmwareByRawVersion(string rawVersion);

        [OperationContract]
        FirmwareFile UpdateControllerFirmware(FirmwareFile controllerFirmware);

        [OperationContract]
        FirmwareProcessed<FirmwareFile> UploadControllerFirmware(Media media);

        [OperationContract]
        FirmwareProcessed<FirmwareFile> UploadLockFirmware(Media media);

        [OperationContract]
        void DeleteControllerFirmware(int controllerFirmwareId);

        [OperationContract]
        void DeleteControllerFirmwares(IEnumerable<int> controllerFirmwareIds);

        /// <summary>
        /// The binary of a firmware file; the client asks for it as GetControllerFirmwareBinary.
        /// </summary>
        [OperationContract(Name = "GetControllerFirmwareBinary")]
        Media GetFirmwareBinary(int controllerFirmwareId);

        [OperationContract]
        FirmwareFile UpdateBinaryForControllerFirmware(FirmwareFile controllerFirmware, Media media);

        [OperationContract]
        FirmwareFile DeleteBinaryFromControllerFirmware(FirmwareFile controllerFirmware);
    }
}
