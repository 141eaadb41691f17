/*
 * Serves controller and lock firmware records and their binaries as a per-call WCF service. An
 * upload reads the package header and looks up an existing record by raw version, or builds a new
 * one. It then seeks to the firmware payload, replaces the media content with that payload and
 * checks the payload hash against the header's validation hash. Only on a match is the record
 * saved through UpdateControllerFirmware and the binary stored through
 * UpdateBinaryForControllerFirmware, which links the media id back to the record. Most reads and
 * deletes wrap repository calls in ExecuteFaultHandledOperation; the raw-version lookup and the
 * binary methods call the repository directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Permissions;
using System.IO;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Firmware;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using Sytaro.Firmware.Common;
using Sytaro.Communication.Logging;
using Sytaro.Firmware.Common.Models;

namespace Sytaro.Business.Managers
{
    [Export(typeof(IFirmwareService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
    public class FirmwareManager : ManagerBase, IFirmwareService
    {
        [Import]
        private IDataRepositoryFactory _repositoryFactory;

        [Import]
        private IOrganizationService _organizationManager;

        public FirmwareManager()
        {
        }

        public FirmwareManager(IDataRepositoryFactory repositoryFactory)
        {
            _repositoryFactory = repositoryFactory;
        }

        #region Internal Commands

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "read")]
        public IEnumerable<FirmwareFile> GetAllFirmware()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();
                // Returns every firmware record of any type, controller and lock alike.
                return firmwareRepository.Get();
            });
        }

        #endregion

        #region Controller Firmware Commands

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "read")]
        public FirmwareFile GetControllerFirmware(int controllerFirmwareId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();
                FirmwareFile controllerFirmwareFile = firmwareRepository.Get(controllerFirmwareId);
                // A missing id is reported as a NotFoundException fault instead of a null return.
                if (controllerFirmwareFile == null)
                {
                    var error = new NotFoundException(string.Format("ControllerFirmware with ID of {0} was not found", controllerFirmwareId));
                    throw new FaultException<NotFoundException>(error, error.Message);
                }

                return controllerFirmwareFile;
            });

        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "read")]
        public FirmwareFile GetControllerFirmwareByRawVersion(string rawVersion)
        {
            // Not fault-wrapped, and returns the repository's result as is. The upload methods
            // treat a null here as "no record yet" and create a new one. Lock uploads use this
            // same lookup, so a record of any firmware type with the same raw version is reused.
            IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();
            return firmwareRepository.GetByRawVersion(rawVersion);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "read")]
        public IEnumerable<FirmwareFile> GetAllControllerFirmwares()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();
                var controllerFirmwares = firmwareRepository.Get();

                // A null from the repository passes through as null rather than as an empty
                // sequence.
                if (controllerFirmwares == null) return null;
                // Where is deferred, so the type filter runs when the caller enumerates the
                // result.
                return controllerFirmwares.Where(x => x.FirmwareType == FirmwareType.Controller);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "read")]
        public IEnumerable<FirmwareFile> GetAllLockFirmwares()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();
                var controllerFirmwares = firmwareRepository.Get();

                if (controllerFirmwares == null) return null;
                // Lock firmware is the union of the exterior and interior types.
                return controllerFirmwares.Where(x => x.FirmwareType == FirmwareType.LockExterior || x.FirmwareType == FirmwareType.LockInterior);
            });
        }

        /// <summary>
        /// Runs in a transaction, and the permission check happens inside against the master
        /// organization. An id of 0 means a new record: it needs "create" and is added. Any other
        /// id needs "update" and overwrites the record; for example, id 12 goes to Update.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        public FirmwareFile UpdateControllerFirmware(FirmwareFile o)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                Organization masterOrg = null;
                masterOrg = _organizationManager.GetMasterOrganization();

                IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();
                FirmwareFile controllerFirmware = null;
                if (o.ControllerFirmwareId == 0)
                {
                    ClaimPermission.CheckAccess("controllerfirmware", "create", new[] { masterOrg.OrganizationGuid });
                    controllerFirmware = firmwareRepository.Add(o);
                }
                else
                {
                    ClaimPermission.CheckAccess("controllerfirmware", "update", new[] { masterOrg.OrganizationGuid });
                    controllerFirmware = firmwareRepository.Update(o);
                }
                return controllerFirmware;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "create")]
        public FirmwareProcessed<FirmwareFile> UploadControllerFirmware(Media media)
        {
            // Starts as FIRMWARE_INVALID so any early exit, thrown error or hash mismatch reports failure.
            FirmwareProcessed<FirmwareFile> firmwareProcessed = new FirmwareProcessed<FirmwareFile>();
            // Starts as FIRMWARE_INVALID, so a thrown error or a hash mismatch returns that state.
            firmwareProcessed.FirmwareProcessedState = FirmwareProcessedState.FIRMWARE_INVALID;
            try
            {
                // The header reads below advance this stream's position, and the seek later moves
                // it to the payload.
                using (Stream stream = new MemoryStream(media.Content))
                {
                    var controllerFirmwareFile = FirmwareHelper.ReadControllerFirmwareProtoFromStream(stream);
                    // Version fields are filled only for a new record; an existing record keeps
                    // its versions and gets only the new validation hash.
                    FirmwareFile firmwareFile = GetControllerFirmwareByRawVersion(controllerFirmwareFile.RawVersion);
                    bool newFirmware = false;
                    if (firmwareFile == null)
                    {
                        newFirmware = true;
                        firmwareFile = new FirmwareFile()
                        {
                            VersionMajor = controllerFirmwareFile.VersionMajor,
                            VersionMinor = controllerFirmwareFile.VersionMinor,
                            VersionBuild = controllerFirmwareFile.VersionBuild,
                            RawVersion = controllerFirmwareFile.RawVersion,
                            HardwareCompatibilityVersionsList = controllerFirmwareFile.HardwareCompatibility.ToList(),
                            ValidationHash = controllerFirmwareFile.ValidationHash
                        };
                    }
                    else
                    {
                        firmwareFile.ValidationHash = controllerFirmwareFile.ValidationHash;
                    }

                    //lets skip to the firmware packet
                    int firmwareIndex = FirmwareHelper.ReadFirmwareIndexFromStream(stream);

                    //lets move the position to the firmware packet
                    stream.Seek(firmwareIndex, SeekOrigin.Begin);

                    // Copies from the payload offset to the end and overwrites the caller's Media
                    // content, type and file type, so the caller's object holds only the payload
                    // afterwards.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        media.Content = ms.ToArray();
                        media.MediaType = MediaType.CONTROLLER_FIRMWARE;
                        media.FileType = FileType.SWU;
                    }
                    // The hash covers only the payload, not the header that was skipped.
                    string hashString = FirmwareHelper.GetHashFromBinary(media.Content);
                    // Compares the hash text character by character, so any difference, including
                    // letter case, fails. On a failed match nothing is saved and the state stays
                    // FIRMWARE_INVALID.
                    if (hashString.SequenceEqual(controllerFirmwareFile.ValidationHash))
                    {
                        // For a new record the id is still 0, so this call adds it. The returned
                        // record carries the id that the binary link needs next.
                        firmwareFile = UpdateControllerFirmware(firmwareFile);

                        firmwareFile = UpdateBinaryForControllerFirmware(firmwareFile, media);
                        firmwareProcessed.Firmware = firmwareFile;


                        // The newFirmware flag, set during the lookup, decides between created and
                        // updated.
                        firmwareProcessed.FirmwareProcessedState = newFirmware == true ? FirmwareProcessedState.FIRMWARE_CREATED : FirmwareProcessedState.FIRMWARE_UPDATED;
                    }
                }
            }
            catch (Exception e)
            {
                //nothing
            }

            return firmwareProcessed;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "create")]
        public FirmwareProcessed<FirmwareFile> UploadLockFirmware(Media media)
        {
            this.Log(new LogEntry(LoggingEventType.Information, string.Format("New Lock Firmware Uploaded")));
            FirmwareProcessed<FirmwareFile> firmwareProcessed = new FirmwareProcessed<FirmwareFile>();
            // Starts as FIRMWARE_INVALID, so a thrown error or a hash mismatch returns that state.
            firmwareProcessed.FirmwareProcessedState = FirmwareProcessedState.FIRMWARE_INVALID;
            try
            {
                using (Stream stream = new MemoryStream(media.Content))
                {
                    {
                        var lockFirmwareFile = FirmwareHelper.ReadOfflineLockFirmwareProtoFromStream(stream);

                        // Lock type comes from the package name with spaces removed, and the
                        // exterior markers are checked first. For example, "Lock Reader Module"
                        // becomes "LockReaderModule" and is classed as exterior. A name matching
                        // none of the markers stays interior.
                        FirmwareType firmwareType = FirmwareType.LockInterior;
                        if (lockFirmwareFile.Name.Replace(" ", "").Contains("LockReaderModule") || lockFirmwareFile.Name.Replace(" ", "").Contains("LockExterior"))
                        {
                            firmwareType = FirmwareType.LockExterior;
                        }
                        else if (lockFirmwareFile.Name.Replace(" ", "").Contains("LockFirmware") || lockFirmwareFile.Name.Replace(" ", "").Contains("LockInterior"))
                        {
                            firmwareType = FirmwareType.LockInterior;
                        }

                        // The firmware type is set only on a new record; a reused record keeps its
                        // stored type.
                        FirmwareFile firmwareFile = GetControllerFirmwareByRawVersion(lockFirmwareFile.RawVersion);
                        bool newFirmware = false;
                        if (firmwareFile == null)
                        {
                            newFirmware = true;
                            firmwareFile = new FirmwareFile()
                            {
                                VersionMajor = lockFirmwareFile.VersionMajor,
                                VersionMinor = lockFirmwareFile.VersionMinor,
                                VersionBuild = lockFirmwareFile.VersionBuild,
                                RawVersion = lockFirmwareFile.RawVersion,
                                HardwareCompatibilityVersionsList = lockFirmwareFile.HardwareCompatibility.ToList(),
                                ValidationHash = lockFirmwareFile.ValidationHash,
                                FirmwareType = firmwareType
                            };
                        }
                        else
                        {
                            firmwareFile.ValidationHash = lockFirmwareFile.ValidationHash;
                        }

                        //lets skip to the firmware packet
                        int firmwareIndex = FirmwareHelper.ReadFirmwareIndexFromStream(stream);

                        //lets move the position to the firmware packet
                        stream.Seek(firmwareIndex, SeekOrigin.Begin);

                        // Same payload extraction as the controller upload, but the media is
                        // tagged as lock firmware, which UpdateBinaryForControllerFirmware also
                        // accepts.
                        using (MemoryStream ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            media.Content = ms.ToArray();
                            media.MediaType = MediaType.LOCK_FIRMWARE;
                            media.FileType = FileType.SWU;
                        }

                        string hashString = FirmwareHelper.GetHashFromBinary(media.Content);
                        // On a hash mismatch nothing is saved and the state stays
                        // FIRMWARE_INVALID.
                        if (hashString.SequenceEqual(lockFirmwareFile.ValidationHash))
                        {
                            firmwareFile = UpdateControllerFirmware(firmwareFile);

                            firmwareFile = UpdateBinaryForControllerFirmware(firmwareFile, media);
                            firmwareProcessed.Firmware = firmwareFile;


                            firmwareProcessed.FirmwareProcessedState = newFirmware==true ? FirmwareProcessedState.FIRMWARE_CREATED : FirmwareProcessedState.FIRMWARE_UPDATED;
                        }
                    }
                }
            }
            catch (Exception e)
            {
            // Unlike the controller upload, failures here are logged before the invalid state is
            // returned.
            this.Log(new LogEntry(LoggingEventType.Error, string.Format("Error uploading firmware "), e));
            }

            return firmwareProcessed;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "delete")]
        public void DeleteControllerFirmware(int controllerFirmwareId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();

                firmwareRepository.Delete(controllerFirmwareId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "delete")]
        public void DeleteControllerFirmwares(IEnumerable<int> controllerFirmwareIds)
        {
            ExecuteFaultHandledOperation(() =>
            {
                IFirmwareRepository firmwareRepository = _repositoryFactory.GetRepository<IFirmwareRepository>();
                // Ids are deleted one by one in the order given; an exception stops the loop at
                // that id.
                foreach (var controllerFirmwareId in controllerFirmwareIds)
                {
                    firmwareRepository.Delete(controllerFirmwareId);
                }
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "read")]
        public Media GetFirmwareBinary(int firmwareId)
        {
            // GetControllerFirmware raises a not-found fault for an unknown id. This method
            // returns null when the record has no media id, when the media is of another type, or
            // when fetching the media throws.
            MediaManager mediaManager = new MediaManager(_repositoryFactory);
            var firmware = GetControllerFirmware(firmwareId);
            if (firmware != null && firmware.MediaId != null && firmware.MediaId != 0)
            {
                try
                {
                    var media = mediaManager.GetMedia(firmware.MediaId.GetValueOrDefault());
                    if (media.MediaType == MediaType.CONTROLLER_FIRMWARE || media.MediaType == MediaType.LOCK_FIRMWARE)
                        return media;
                }
                catch (Exception)
                {
                    //no firmware
                }
            }
            return null;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "update")]
        public FirmwareFile UpdateBinaryForControllerFirmware(FirmwareFile controllerFirmware, Sytaro.Business.Entities.Media media)
        {
            IFirmwareRepository repo = _repositoryFactory.GetRepository<IFirmwareRepository>();

            // The media id is read from the stored record, not from the object passed in, so an
            // already linked binary is updated under its existing id. With no link the id becomes
            // 0.
            FirmwareFile loadedControllerFirmware = repo.Get(controllerFirmware.ControllerFirmwareId);

            if (media != null)
            {
                media.MediaId = loadedControllerFirmware.MediaId.GetValueOrDefault();
                // Only controller or lock firmware media may be attached; anything else throws
                // before the media is saved.
                if (media.MediaType != MediaType.CONTROLLER_FIRMWARE && media.MediaType != MediaType.LOCK_FIRMWARE)
                {
                    throw new Exception("Invalid Media Type for Firmware");
                }
                MediaManager mediaManager = new MediaManager(_repositoryFactory);
                media = mediaManager.UpdateMedia(media);

                // The record is saved again only when the link changed. For example, a new record
                // with no MediaId whose media is saved as id 17 is updated to point at 17. A
                // re-upload that keeps id 17 skips that save.
                if (controllerFirmware.MediaId != media.MediaId)
                {
                    controllerFirmware.MediaId = media.MediaId;
                    controllerFirmware = UpdateControllerFirmware(controllerFirmware);
                }
            }

            return controllerFirmware;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "controllerfirmware", Operation = "delete")]
        public FirmwareFile DeleteBinaryFromControllerFirmware(FirmwareFile controllerFirmware)
        {
                IFirmwareRepository repo = _repositoryFactory.GetRepository<IFirmwareRepository>();

                // The stored record decides whether a binary exists. The passed-in object is the
                // one cleared and saved.
                FirmwareFile loadedControllerFirmware = repo.Get(controllerFirmware.ControllerFirmwareId);

            if (loadedControllerFirmware.MediaId != null && loadedControllerFirmware.MediaId != 0)
            {
                try
                {
                    MediaManager mediaManager = new MediaManager(_repositoryFactory);
                    // A failure deleting the media is ignored, and the record's link is cleared
                    // anyway. A record without a binary is returned unchanged and not saved.
                    mediaManager.DeleteMedia(loadedControllerFirmware.MediaId.GetValueOrDefault());
                }
                catch (Exception)
                {
                    //nothing
                }
                controllerFirmware.MediaId = null;
                controllerFirmware = repo.Update(controllerFirmware);
            }

            return controllerFirmware;
        }


        #endregion

    }
}
