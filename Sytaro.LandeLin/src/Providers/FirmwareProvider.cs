/*
 * Keeps a local keyed cache of firmware files in step with a remote firmware service. Each
 * operation creates a service client from the factory, makes one call inside WithClient, and then
 * mirrors the outcome in the cache. Fetches, saves and uploads add or replace entries, and deletes
 * remove keys. The full list load clears and refills the cache, while the controller and lock list
 * loads merge into it. The async variants run the synchronous work on the thread pool, and several
 * cache writes take a static lock that is shared by all instances.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Firmware;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using Sytaro.Client.Proxies;
using DynamicData;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.Providers
{
    public class FirmwareProvider : BaseProvider, IFirmwareProvider
    {
        /// <summary>
        /// Static lock object shared by every FirmwareProvider instance, so the writes it guards
        /// never run at the same time, even across providers.
        /// </summary>
        private static readonly object _locker = new object();
        /// <summary>
        /// Entries are keyed by ControllerFirmwareId. Adding a file whose id is already present
        /// replaces the stored one, so two files with id 5 leave a single entry.
        /// </summary>
        private readonly ISourceCache<FirmwareFile, int> _sourceFirmwareCache = new SourceCache<FirmwareFile, int>(d => d.ControllerFirmwareId);
        private readonly IObservableCache<FirmwareFile, int> _allObjects;
        private IServiceFactory _serviceFactory;

        /// <summary>
        /// Without an injected factory, the constructor resolves one from the Splat locator, so
        /// callers and tests can supply their own.
        /// </summary>
        public FirmwareProvider(IServiceFactory serviceFactory = null)
        {
            this._serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        /// <summary>
        /// Read-only view of the cache: subscribers see its changes but cannot edit it.
        /// </summary>
        public IObservableCache<FirmwareFile, int> AllObjects => _sourceFirmwareCache.AsObservableCache();

        /// <summary>
        /// Waits for the full list reload and discards the list itself.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            await GetAllFirmwareListAsync();
            return Unit.Default;
        }


        public FirmwareFile GetControllerFirmware(FirmwareFile mpd)
        {
            // Starts as an empty placeholder. If the callback never assigns it, this placeholder
            // is what gets cached and returned.
            var controller = new FirmwareFile();
            this.WithClient(this._serviceFactory.CreateClient<IFirmwareService>(),
                (client) =>
                {
                    controller = client.GetControllerFirmware(mpd.ControllerFirmwareId);
                    // The file came from the server, so it is marked as not new.
                    if (controller != null)
                        controller.IsNew = false;
                });

            // A null reply from the server leaves the cache untouched and is returned as null.
            if (controller != null)
            {
                lock (_locker)
                {
                    _sourceFirmwareCache.AddOrUpdate(controller);
                }
            }
            return controller;
        }

        public Task<FirmwareFile> GetControllerFirmwareAsync(FirmwareFile mpd)
        {
            return Task.Run(() =>
            {
                return GetControllerFirmware(mpd);
            });
        }

        public void DeleteControllerFirmware(int controllerId)
        {
            this.WithClient(this._serviceFactory.CreateClient<IFirmwareService>(),
                (client) =>
                {
                    client.DeleteControllerFirmware(controllerId);
                });
            // The key is removed only after the service call returns, so the cache drops the entry
            // once the delete has gone through.
            lock (_locker)
            {
                _sourceFirmwareCache.RemoveKey(controllerId);
            }
        }

        public void DeleteControllerFirmwares(IEnumerable<int> controllerIds)
        {
            this.WithClient(this._serviceFactory.CreateClient<IFirmwareService>(),
                (client) =>
                {
                    client.DeleteControllerFirmwares(controllerIds);
                });
            lock (_locker)
            {
                _sourceFirmwareCache.RemoveKeys(controllerIds);
            }
        }

        /// <summary>
        /// The server adds a file whose id is 0 and updates any other; the file it returns goes into
        /// the cache. Callers always get event args, carrying null when no file came back.
        /// </summary>
        public Task<GenericSaveEventArgs> SaveControllerFirmwareAsync(FirmwareFile controllerFirmware)
        {
            return Task.Run(() =>
            {
                // Captured before the call, because the returned file may carry a server-assigned
                // id and so can no longer show whether the file was added.
                var isNew = controllerFirmware.ControllerFirmwareId == 0;
                FirmwareFile saved = null;
                this.WithClient(this._serviceFactory.CreateClient<IFirmwareService>(),
                    (client) =>
                    {
                        saved = client.UpdateControllerFirmware(controllerFirmware);
                    });
                // With no saved file, the args carry null and false, and the cache stays
                // unchanged.
                if (saved == null)
                    return new GenericSaveEventArgs(null, false);

                lock (_locker)
                {
                    _sourceFirmwareCache.AddOrUpdate(saved);
                }
                return new GenericSaveEventArgs(saved, isNew);
            });
        }

        public Task<IEnumerable<FirmwareFile>> GetAllFirmwareListAsync()
        {
            return Task.Run(() =>
            {
                IEnumerable<FirmwareFile> result = null;
                this.WithClient(
                this._serviceFactory.CreateClient<IFirmwareService>(),
                    (client) =>
                    {
                        result = client.GetAllFirmware();
                    });

                // Edit applies the clear and the refill as one batch, so subscribers never see an
                // empty cache in between. Files gone from the server drop out.
                _sourceFirmwareCache.Edit(sc =>
                {
                    sc.Clear();
                    sc.AddOrUpdate(result);
                });

                return result;
            });
        }

        public Task<IEnumerable<FirmwareFile>> GetControllerFirmwareListAsync()
        {
            return Task.Run(() =>
            {
                IEnumerable<FirmwareFile> controllerList = null;
                this.WithClient(
                this._serviceFactory.CreateClient<IFirmwareService>(),
                    (client) =>
                    {
                        controllerList = client.GetAllControllerFirmwares();
                        if (controllerList != null)
                        {
                            // Merges without clearing, so lock firmware entries that are already
                            // cached stay. The ordering by RawVersion only sets the sequence in
                            // which the files are added.
                            _sourceFirmwareCache.Edit(sc => sc.AddOrUpdate(controllerList.OrderByDescending(x => x.RawVersion)));
                        }
                    });

                return controllerList;
            });
        }

        public Task<IEnumerable<FirmwareFile>> GetLockFirmwareListAsync()
        {
            return Task.Run(
                () =>
                {
                    IEnumerable<FirmwareFile> firmwareList = null;
                    this.WithClient(
                        this._serviceFactory.CreateClient<IFirmwareService>(),
                        (client) =>
                        {
                            firmwareList = client.GetAllLockFirmwares();
                        });

                    if (firmwareList != null)
                    {
                        lock (_locker)
                        {
                            // Also merges rather than replaces, like the controller list load.
                            _sourceFirmwareCache.Edit(sc => sc.AddOrUpdate(firmwareList));
                        }
                    }

                    return firmwareList;
                });
        }

        /// <summary>
        /// The binary is passed straight through and is not cached. The result is null when no
        /// media was assigned.
        /// </summary>
        public Media GetControllerFirmwareBinary(int controllerFirmwareId)
        {
            Media media = null;

            this.WithClient(
                this._serviceFactory.CreateClient<IFirmwareService>(),
                (client) =>
                {
                    media = client.GetControllerFirmwareBinary(controllerFirmwareId);
                });

            return media;
        }

        public async Task<FirmwareProcessed<FirmwareFile>> UploadFirmwareAsync(Media media)
        {
            var result =  await Task.Run(() => this.UploadFirmware(media));

            // A created or updated file leads to a reload of the whole list, so the cache reflects
            // the server's full view after the upload.
            if (WasFirmwareCreatedOrUpdated(result))
            {
                await this.GetAllFirmwareListAsync();
            }

            return result;
        }

        public Task<Media> GetControllerFirmwareBinaryAsync(int controllerFirmwareId)
        {
            return Task.Run(() => { return this.GetControllerFirmwareBinary(controllerFirmwareId); });
        }

        public FirmwareProcessed<FirmwareFile> UploadFirmware(Media media)
        {
            FirmwareProcessed<FirmwareFile> fp = null;
            this.WithClient(
                this._serviceFactory.CreateClient<IFirmwareService>(),
                (client) =>
                {
                    // The media type picks the service call. Any other type leaves fp null, which
                    // is then logged as a failed upload.
                    if (media.MediaType == MediaType.CONTROLLER_FIRMWARE)
                    {
                        fp = client.UploadControllerFirmware(media);
                    }
                    else if (media.MediaType == MediaType.LOCK_FIRMWARE)
                    {
                        fp = client.UploadLockFirmware(media);
                    }
                }
            );

            // Only created or updated results enter the cache. Other non-null states are returned
            // to the caller without a log entry.
            if (WasFirmwareCreatedOrUpdated(fp))
                _sourceFirmwareCache.AddOrUpdate(fp.Firmware);
            else if (fp == null)
            {
                this.Log().Error("Firmware upload failed to complete normally");
            }

            return fp;
        }

        /// <summary>
        /// True only for a non-null result whose state is FIRMWARE_CREATED or FIRMWARE_UPDATED.
        /// </summary>
        private static bool WasFirmwareCreatedOrUpdated(FirmwareProcessed<FirmwareFile> fp)
        {
            return fp != null &&
                (fp.FirmwareProcessedState == FirmwareProcessedState.FIRMWARE_CREATED || fp.FirmwareProcessedState == FirmwareProcessedState.FIRMWARE_UPDATED);
        }
    }
}
