/*
 * Declares firmware file management. It offers an int-keyed observable cache of FirmwareFile and
 * lists of all, controller or lock firmware. It also fetches and saves one controller firmware,
 * deletes by id singly or in bulk, and uploads a Media to get a FirmwareProcessed result.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Firmware;
using Sytaro.Core.UI;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IFirmwareProvider
    {

        IObservableCache<FirmwareFile, int> AllObjects { get; }
        Task<Unit> RefreshAsync();

        /// <summary>
        /// Takes a whole FirmwareFile rather than an id and returns a FirmwareFile; its Task form
        /// below does the same.
        /// </summary>
        FirmwareFile GetControllerFirmware(FirmwareFile controllerFirmware);

        Task<FirmwareFile> GetControllerFirmwareAsync(FirmwareFile controllerFirmware);

        Task<GenericSaveEventArgs> SaveControllerFirmwareAsync(FirmwareFile controllerFirmware);

        Task<IEnumerable<FirmwareFile>> GetAllFirmwareListAsync();

        Task<IEnumerable<FirmwareFile>> GetControllerFirmwareListAsync();

        Task<IEnumerable<FirmwareFile>> GetLockFirmwareListAsync();

        void DeleteControllerFirmware(int controllerFirmwareId);
        void DeleteControllerFirmwares(IEnumerable<int> controllerFirmwareIds);
        /// <summary>
        /// Upload yields a FirmwareProcessed wrapping FirmwareFile rather than the file itself, in
        /// both blocking and Task forms.
        /// </summary>
        FirmwareProcessed<FirmwareFile> UploadFirmware(Media media);
        Task<FirmwareProcessed<FirmwareFile>> UploadFirmwareAsync(Media media);
    }
}
