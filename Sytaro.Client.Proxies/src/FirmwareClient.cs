using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Sytaro.Client.Contracts;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using Sytaro.Core.Common;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Firmware;

namespace Sytaro.Client.Proxies
{
    /// <summary>
    /// Proxy for the firmware service, covering both controller firmware and lock firmware.
    /// </summary>
    public class FirmwareClient : OperatorUserClientBase<IFirmwareService>, IFirmwareService
    {
        public FirmwareClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        #region All Firmware methods

        /// <summary>
        /// Retrieves all firmware
        /// </summary>
        public IEnumerable<FirmwareFile> GetAllFirmware()
        {
            return Channel.GetAllFirmware();
        }

        #endregion

        #region Controller Firmware methods

        /// <summary>
        /// Retrieves the all the firmware for the controller
        /// </summary>
        public IEnumerable<FirmwareFile> GetAllControllerFirmwares()
        {
            return Channel.GetAllControllerFirmwares();
        }

        /// <summary>
        /// Retrieves the firmware for the controller and caller given Firmware ID.
        /// </summary>
        public FirmwareFile GetControllerFirmware(int controllerFirmwareId)
        {
            return Channel.GetControllerFirmware(controllerFirmwareId);
        }

        /// <summary>
        /// Updating the firmware details.
        /// </summary>
        public FirmwareFile UpdateControllerFirmware(FirmwareFile controllerFirmware)
        {
            return Channel.UpdateControllerFirmware(controllerFirmware);
        }

        /// <summary>
        /// Upload Controller Firmware
        /// </summary>
        public FirmwareProcessed<FirmwareFile> UploadControllerFirmware(Media media)
        {
            return Channel.UploadControllerFirmware(media);
        }

        /// <summary>
        /// Retrieves the all the firmware for the Lock
        /// </summary>
        public IEnumerable<FirmwareFile> GetAllLockFirmwares()
        {
            return Channel.GetAllLockFirmwares();
        }
        /// <summary>
        /// Upload Lock Firmware
        /// </summary>
        public FirmwareProcessed<FirmwareFile> UploadLockFirmware(Media media)
        {
            return Channel.UploadLockFirmware(media);
        }
        /// <summary>
        /// Delete controller firmware with given controller firmware ID
        /// </summary>
        public void DeleteControllerFirmware(int controllerFirmwareId)
        {
            Channel.DeleteControllerFirmware(controllerFirmwareId);
        }

        /// <summary>
        /// Delete controller firmwares with given controller firmware IDs
        /// </summary>
        public void DeleteControllerFirmwares(IEnumerable<int> controllerFirmwareIds)
        {
            Channel.DeleteControllerFirmwares(controllerFirmwareIds);
        }

        /// <summary>
        /// Get controller firmware binary data with given controller firmware ID.
        /// </summary>
        public Media GetControllerFirmwareBinary(int controllerFirmwareId)
        {
            return Channel.GetControllerFirmwareBinary(controllerFirmwareId);
        }

		/// <summary>
		/// Update binary
		/// </summary>
		/// <returns>Returns updated controller firmware</returns>
        public FirmwareFile UpdateBinaryForControllerFirmware(FirmwareFile controllerFirmware, Media media)
        {
            return Channel.UpdateBinaryForControllerFirmware(controllerFirmware, media);
        }

        /// <summary>
        /// Delete binary from database
        /// </summary>
        public FirmwareFile DeleteBinaryFromControllerFirmware(FirmwareFile controllerFirmware)
        {
            return Channel.DeleteBinaryFromControllerFirmware(controllerFirmware);
        }
        #endregion
    }
}
