/*
 * Handles messages a controller pushes to the server and builds the reply for each. When a card is
 * presented, each credential's reported state is checked against the user credential cache: the
 * card service's has-changes flag is set or cleared and the card's audit file is saved. Lock
 * audits are stored against the controller's regular door, and input event audits are only logged.
 * BLE scan results update the advertisement context cache and raise door state events for
 * addresses assigned to a door. The server's assembly version is also reported in three parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Google.Protobuf;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Helpers;
using Models.AcsController;
using LandeVex;
using Sytaro.Repositories.Interfaces;
using Models.Card;
using Sytaro.Business.Contracts.ServiceContracts;

namespace Sytaro.Communication.Server.Managers
{
    public partial class ControllerCommandManager : ControllerCommandManagerBase, ILoggable
    {
        /// <summary>
        /// Goes through the credentials the controller read and decides, per card, whether the
        /// server's has-changes state for that credential must be set, cleared or left alone. It
        /// returns Ok unless an exception is thrown. If an exception is thrown, the cards that come
        /// after it are not handled, but changes already made for earlier cards are kept.
        /// </summary>
        protected override PushCardPresentedResponse HandlePushCardPresentedCommand(Guid controllerGuid, PushCardPresentedCommand command)
        {
            // A new AuditLogManager is made on each call and used for every card audit file saved
            // in this batch.
            var auditLogManager = new AuditLogManager(_dataRepositoryFactory);

            this.Log($@"Credential Info Received from Controller : {controllerGuid}");
            try
            {
                // A null list only gets a warning in the log, and the response is still Ok.
                if (command.CredentialInfo != null)
                {
                    var cardsReceived = command.CredentialInfo;

                    this.Log($@" Credential Info Received Count: {cardsReceived.Count()}");

                    foreach (var card in cardsReceived)
                    {
                        // The bytes are copied once here because this array may be changed into
                        // the normal form for mobile credentials, while the log lines below read
                        // the original ByteString.
                        var cryptoIdBytes = card.CryptoIdCredentialId.ToByteArray();
                        // Both the user and privilege structs being all zero bytes means the
                        // controller had no record for this credential. The card is logged and
                        // skipped, and no audit file is saved for it. The mobile-to-normal
                        // conversion here only changes what the log shows.
                        if (card.UserFileStruct.All(x => x == 0x00) && card.PrivilegeFileStruct.All(x => x == 0x00))
                        {
                            if (CryptoIdHelper.IsCryptoCredentialIdMobile(cryptoIdBytes))
                            {
                                cryptoIdBytes = CryptoIdHelper.SetMobileAsNormalCryptoCredentialId(cryptoIdBytes);
                                this.Log("mobile cryptoCredentialId " + BitConverter.ToString(cryptoIdBytes) + " not found on controller.");
                            }
                            else
                            {
                                this.Log("card cryptoCredentialId " + BitConverter.ToString(cryptoIdBytes) + " not found on controller.");
                            }
                            continue;
                        }

                        //Skip Mobile Credentials for now
                        if (CryptoIdHelper.IsCryptoCredentialIdMobile(cryptoIdBytes) == false)
                        {
                            // ByteString's == compares content, so this finds the cached entry
                            // with the same credential ID bytes. Mobile credentials never reach
                            // this point because of the check above.
                            var cachedCred = _userCredentialInfoCacheManager.Items.Where(x => x.CryptoIdCredentialId == card.CryptoIdCredentialId).FirstOrDefault();
                            if (cachedCred != null)
                            {
                                // A LastModified of 0 means the controller did not report a
                                // timestamp, so the timestamp comparisons below cannot be used.
                                if (card.LastModified == 0)
                                {
                                    this.Log($@"Controller: Last Modified date not available. Using fallback processing.(Controller: {controllerGuid})");
                                    // Without a timestamp, the only proof that the write succeeded
                                    // is a privilege struct that matches the cached one byte for
                                    // byte. When it matches and the cache still shows changes, the
                                    // flag is cleared. Otherwise nothing is changed.
                                    if (cachedCred.HasChanges && card.PrivilegeFileStruct == cachedCred.PrivilegeFileStruct)
                                    {
                                        this.Log($@"Controller didn't have LastModified date but wrote the correct privilege to the card. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller: {controllerGuid}");
                                        _cardService.SetCredentialCardHasChanges(cryptoIdBytes, false, false);
                                    }
                                    if (cachedCred.HasChanges == false)
                                    {
                                        this.Log($@"Skipping credential update: ACS claims card already doesn't have any changes. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller: {controllerGuid}");
                                    }
                                }
                                else
                                {
                                    // if the card was written and the last modified stored in the cache for that card is less than the last modified written on the controller Assume that the card was written with an older version of the credential.
                                    if (card.CardWritten && card.LastModified < cachedCred.LastModified)
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Error, $@"Controller wrote an old credential. The controller needs to be notified of changes. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller: {controllerGuid}", null));
                                        _cardService.SetCredentialCardHasChanges(cryptoIdBytes, true, false);
                                    }
                                    else if (card.CardWritten && card.LastModified == cachedCred.LastModified)
                                    {
                                        // This cache stores IDs as byte arrays, so SequenceEqual
                                        // is used here in place of the ByteString == used for
                                        // Items.
                                        var cachedCardInfo = _userCredentialInfoCacheManager.CardUpdateCache.Where(x => x.CryptoIdCredentialId.SequenceEqual(card.CryptoIdCredentialId.ToArray())).FirstOrDefault();

                                        if (cachedCardInfo != null)
                                        {
                                            // The flag is cleared with the third argument true,
                                            // and the credential's cache entry is refreshed, only
                                            // when the pending-update entry still shows changes.
                                            // Otherwise only a log line is written.
                                            if (cachedCardInfo.HasChanges)
                                            {
                                                this.Log(new LogEntry(LoggingEventType.Information, $@"Card no longer has changes. Notify all controllers", null));
                                                _cardService.SetCredentialCardHasChanges(cryptoIdBytes, false, true, cachedCardInfo.RevalidationDate);
                                                _userCredentialInfoCacheManager.AddOrUpdateCredentialToCache(cachedCardInfo.CredentialId, false);
                                            }
                                            else
                                            {
                                                this.Log(new LogEntry(LoggingEventType.Information, $@"Card doesn't have any changes", null));
                                            }
                                        }
                                        else
                                        {
                                            //This path is unlikely when a controller writes out a card but is possible in an odd error situation.  Hopefully cleaning up the cache will fix it.
                                            _cardService.SetCredentialCardHasChanges(cryptoIdBytes, false, true);
                                        }
                                        this.Log($@"Controller successfully updated a card with the current credential. (CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller {controllerGuid}).");
                                    }
                                    else if (card.CardWritten == false && cachedCred.HasChanges == false)
                                    {
                                        this.Log($@"Card didn't need updated. Skipped card write. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}");
                                        //Nothing to do.
                                    }
                                    else if (card.CardWritten == false && cachedCred.HasChanges && card.LastModified == cachedCred.LastModified)
                                    {
                                        this.Log($@"Controller was unable to write privileges. Card was probably removed to soon. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}, Controller: {controllerGuid} ");
                                        //Controller was unable to write the card, just remove the card as thats what happens normally at an endpoint  We were unable to write the credential for reasons.
                                    }
                                    else
                                    {
                                        this.Log(new LogEntry(LoggingEventType.Error, $@"Unexpected state: Controller wrote an unexpected credential to the card. The controller needs to be notified of changes. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}, Controllers Card LastModified: {card.LastModified}, Cache Card LastModified: {cachedCred.LastModified}, CardWritten:{card.CardWritten}, Controller: {controllerGuid}", null));
                                        _cardService.SetCredentialCardHasChanges(cryptoIdBytes,true, false);
                                    }
                                }

                                this.Log($@" Credential Info Received for CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}");
                                // Every cached, non-mobile card gets its audit file saved here,
                                // whichever branch ran above, including the no-timestamp path.
                                auditLogManager.SaveAuditLogCardFile(card.AuditFileStruct.ToByteArray(), null, card.CryptoIdCredentialId.ToByteArray());
                            }
                            else
                            {
                                // The credential is not in the cache. The database decides whether
                                // this is expected: unknown or deleted credentials only produce a
                                // warning.
                                this.Log(new LogEntry(LoggingEventType.Error, $@"Cached card not found for: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}", null));

                                //Check if it's in the database
                                var credentialInDatabase = _credentialService.GetCredentialByCryptoCredentialId(card.CryptoIdCredentialId.ToByteArray());

                                if (credentialInDatabase == null)
                                {
                                    this.Log(new LogEntry(LoggingEventType.Warning, $@"CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} not found in database", null));
                                }
                                else if (credentialInDatabase.DeleteFlag)
                                {
                                    this.Log(new LogEntry(LoggingEventType.Warning, $@"Skip deleted credential CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} ", null));
                                }
                                else
                                {
                                    this.Log(new LogEntry(LoggingEventType.Fatal, $@"CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} found in database but missing from cache. Cache can't be trusted and will be rebuilt", null));
                                    // A credential that exists in the database and is not deleted
                                    // means the cache is out of step with the database. A full
                                    // reload is started, and the loop goes on with the remaining
                                    // cards without waiting for it.
                                    _userCredentialInfoCacheManager.InitializeAsync();
                                }

                                // The audit file is still saved for an uncached credential,
                                // whatever the database lookup found. It is keyed by the ID after
                                // SetMobileAsNormalCryptoCredentialId.
                                var cryptoIdMobileBytes = CryptoIdHelper.SetMobileAsNormalCryptoCredentialId(card.CryptoIdCredentialId.ToByteArray());
                                this.Log($@" Credential Info Received for CryptoIdCredentialId: {BitConverter.ToString(cryptoIdMobileBytes)}");
                                auditLogManager.SaveAuditLogCardFile(card.AuditFileStruct.ToByteArray(), null, cryptoIdMobileBytes);
                            }
                        }
                    }
                }
                else
                {
                    this.Log($@" Warning: CredentialInfo was null");
                }
            }
            catch (Exception ex)
            {
                this.Log(ex);
                // Any exception in the loop ends up here. The controller gets Error, and the
                // audits and flag changes made for earlier cards remain.
                return new PushCardPresentedResponse
                {
                    Response = PushCardPresentedResponse.Types.Response.Error
                };
            }

            return new PushCardPresentedResponse
            {
                Response = PushCardPresentedResponse.Types.Response.Ok
            };
        }

        /// <summary>
        /// Decodes a batch of lock audits and stores each one as an audit log. Every audit is tied
        /// to the first regular ACS door of the sending controller.
        /// </summary>
        protected override PushAuditsResponse HandlePushAuditsCommand(Guid controllerGuid, PushAuditsCommand command)
        {
            var result = new PushAuditsResponse();
            var auditLogManager = new AuditLogManager(_dataRepositoryFactory);
            this.Log($@"HandlePushAuditsCommand - num audits: {command.Audits.ToArray()[0]}");

            var controller = GetControllerByControllerGuid(controllerGuid);

            // The door repository comes from the removable repository factory, while the
            // AuditLogManager uses the data repository factory.
            IDoorRepository doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            var doors = doorRepository.GetDoorsWithController(controller.ControllerId);
            // Only REGULAR_ACS_DOOR doors are taken into account. If there are several, the first
            // one returned is used.
            var door = doors.Where(x => x.DoorType == DoorType.REGULAR_ACS_DOOR).FirstOrDefault();
            // With no regular door there is nothing to attach audits to. The batch is dropped,
            // with a fatal log entry, yet Saved is reported as true.
            if(door == null)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, @"Unable to save audit events from a controller when no door is assigned to the controller. Controller Name " + controller.Name, null));
                result.Saved = true;
                return result;
            }

            // The raw audit bytes are converted into the audits message. Each entry is then
            // converted and saved one at a time.
            var audits = ProtoBufCaster.StructToAudits(command.Audits.ToArray());
            foreach (var audit in audits.Audits_)
            {
                var auditLog = auditLogManager.ConvertLockAuditToAuditLog(audit, door);
                // An audit without an event code is logged under the UNKNOWN_EVENT name. The
                // stored audit log keeps its own value.
                this.Log(new LogEntry(LoggingEventType.Warning, @"Saving audit log from controller - EventCode: " + auditLog.EventCode.GetValueOrDefault(EventCodes.UNKNOWN_EVENT).EventCodeName, null));
                auditLogManager.SaveAuditLog(auditLog);
            }

            result.Saved = true;

            return result;
        }

        /// <summary>
        /// Answers a controller's lookup of one credential from the in-memory cache only. The
        /// database is not read.
        /// </summary>
        protected override GetCredentialInfoResponse HandleGetCredentialInfoCommand(Guid controllerGuid, GetCredentialInfoCommand command)
        {
            var response = new GetCredentialInfoResponse();

            // The requested ID is always sent back, so the controller can match the reply even
            // when nothing was found.
            response.CryptoIdCredentialId = command.CryptoIdCredentialId;
            var cachedCred = _userCredentialInfoCacheManager.Items.Where(x => x.CryptoIdCredentialId == command.CryptoIdCredentialId).FirstOrDefault();
            response.CredentialInfoFound = cachedCred != null;
            if (cachedCred != null)
            {
                // CredentialInfo is set only when the credential was found, and
                // CredentialInfoFound tells the controller whether to read it.
                response.CredentialInfo = cachedCred;
            }

            return response;
        }

        /// <summary>
        /// Handles each BLE device the controller reported. The device's address is normalized, its
        /// advertisement data decoded, and the result cached or removed. A door state event is
        /// raised when the address belongs to a door on this controller.
        /// </summary>
        protected override BLE_ScanResultResponse HandleBleScanResultCommand(Guid controllerGuid, BLE_ScanResultCommand command)
        {
            BLE_ScanResultResponse response;

            // A failed scan is only logged. The reply is Ok either way, and no cache entries
            // change.
            if (command.Response == BLE_ScanResultCommand.Types.Response.Ok)
            {
                foreach (var scanInfo in command.Scaninfo)
                {
                    // The percentage is used only in the log and in the cached context. RSSI is
                    // passed on unchanged.
                    int rssiPercent = BluetoothHelper.GetRssiPercent(scanInfo.RSSI);

                    // Remove any null terminator from the BT address:
                    scanInfo.BluetoothAddress = scanInfo.BluetoothAddress.TrimEnd(new char[] { '\0' });

                    // Some lab controller had 0'd address mistakenly hardcoded, the case of the c was incorrect, so there was a duplicate entry
                    scanInfo.BluetoothAddress = scanInfo.BluetoothAddress.ToUpper();

                    // A LastUpdatedUnixMillis of 0 marks a device the controller no longer sees.
                    // This zero value also selects removal from the cache below.
                    this.Log(new LogEntry(LoggingEventType.Debug, @"BLE Scan Result: " + scanInfo.Name + " - Addr: " + scanInfo.BluetoothAddress + " - " +
                        $@"Rssi: {scanInfo.RSSI} ({rssiPercent}%) - " + @"Adv data: " + scanInfo.AdvertisingData.ToArray().ToHexString() + " - " +
                        (scanInfo.LastUpdatedUnixMillis == 0 ? "Removed" : $@"Last seen: {Common.DateHelper.GetDateTimeFromMillis(scanInfo.LastUpdatedUnixMillis)}"), null));

                    // The controller is looked up again for every scan entry. An unknown
                    // controller gives a null ID, so no door is attached and no door state event
                    // is raised.
                    var controllerId = GetControllerByControllerGuid(controllerGuid)?.ControllerId;

                    var deserializer = new AdvertismentDataSerializer();
                    // Deserialize returns a nullable value. Data that cannot be decoded is still
                    // cached, but it cannot produce a door state.
                    var advertisementData = deserializer.Deserialize(scanInfo.AdvertisingData.ToArray());

                    var advContext = new AdvertisementDataContext {
                        Data = advertisementData,
                        Address = scanInfo.BluetoothAddress,
                        DeviceName = scanInfo.Name,
                        Rssi = scanInfo.RSSI,
                        RssiPercentage = rssiPercent
                    };

                    // A door ID of 0 means this address is not assigned to a door on this
                    // controller.
                    var doorId = GetAssignedDoorIdByAddress(controllerGuid, scanInfo.BluetoothAddress);
                    // FromControllerId and DoorId are set only together. A context with a door
                    // therefore always names the controller that reported it.
                    if (controllerId.HasValue && doorId != 0)
                    {
                        advContext.FromControllerId = controllerId.Value;
                        advContext.DoorId = doorId;
                    }

                    // A zero timestamp removes the context and any other value adds or refreshes
                    // it. Removal uses the same context built above, address included.
                    if (scanInfo.LastUpdatedUnixMillis != 0)
                    {
                        _advertisementDataContextCache.AddOrUpdate(advContext);
                    }
                    else
                    {
                        _advertisementDataContextCache.Remove(advContext);
                    }

                    // The door state is sent only for assigned addresses with decoded data. A
                    // removal entry that still has data also leads here.
                    if ( controllerId.HasValue && doorId != 0)
                    {
                        var doorState = new DoorStateChangeCommand();

                        if (advertisementData is not null)
                        {
                            var data = advertisementData.Value;

                            this.Log(new LogEntry(LoggingEventType.Debug, @"BLE Nonce: " + data.Nonce, null));

                            this.Log(new LogEntry(LoggingEventType.Debug, @"BLE Lock Status Result: " + "\n" +
                                $@"   Configured:        {data.Configured} " + "\n" +
                                $@"   Momentary Unlock:  {data.MomentaryUnlock} " + "\n" +
                                $@"   DoorOpen:          {data.DoorOpen} " + "\n" +
                                $@"   DoorUnlocked:      {data.DoorUnlocked} " + "\n" +
                                $@"   Lockdown:          {data.Lockdown} " + "\n" +
                                $@"   BatteryLow:        {data.LowBattery} " + "\n" +
                                $@"   BatteryCritical:   {data.CriticalBattery} " + "\n" +
                                $@"   ActiveREX:         {data.ActiveREX} " + "\n", null));

                            this.Log(new LogEntry(LoggingEventType.Debug, @"BLE Audit Status Result: " + "\n" +
                                $@"   HasAnyAudit:           {data.HasAnyAudit} " + "\n" +
                                $@"   HasAccessDeniedAudit:  {data.HasAccessDeniedAudit} " + "\n" +
                                $@"   HasKeyOverrideAudit:   {data.HasKeyOverrideAudit} " + "\n" +
                                $@"   HasLockdownAudit:      {data.HasLockdownAudit} " + "\n" +
                                $@"   HasBlocklistedAudit:   {data.HasBlocklistedCrendentialAudit} " + "\n" +
                                $@"   HasDoorAlertAudit:     {data.HasDoorAlertAudit} " + "\n" +
                                $@"   HasSystemEventAudit:   {data.HasSystemEventAudit} " + "\n", null));

                            // The lock states are checked in priority order: momentary unlock,
                            // lockdown, unlocked, locked. Example: MomentaryUnlock and Lockdown
                            // both true gives Unlocked.
                            if (data.MomentaryUnlock)
                            {
                                doorState.State = DoorStateChangeCommand.Types.LockState.Unlocked;
                            }
                            else if (data.Lockdown)
                            {
                                doorState.State = DoorStateChangeCommand.Types.LockState.Lockdown;
                            }
                            else if (data.DoorUnlocked)
                            {
                                doorState.State = DoorStateChangeCommand.Types.LockState.Grant;
                            }
                            else
                            {
                                doorState.State = DoorStateChangeCommand.Types.LockState.Locked;
                            }

                            doorState.Dps = data.DoorOpen;
                            doorState.Rex = data.ActiveREX;
                            // Critical is checked after low, so a device that reports both ends up
                            // CRITICAL.
                            DoorBatteryState batteryState = DoorBatteryState.GOOD;

                            if (data.LowBattery)
                            {
                                batteryState = DoorBatteryState.LOW;
                            }
                            if (data.CriticalBattery)
                            {
                                batteryState = DoorBatteryState.CRITICAL;
                            }

                            // The event args are built from the controller, the door, the lock
                            // state and the battery state, and the event is then raised for
                            // listeners.
                            var communicationArgs = this.getDoorStateEventArgs(controllerGuid, doorId, doorState, batteryState);
                            OnDoorStateEvent(communicationArgs);
                        }
                    }
                }
            }
            else
            {
                this.Log(new LogEntry(LoggingEventType.Error, "BLE Scan Result Failure", null));
            }

            // The reply does not depend on how the scan entries were handled.
            response = new BLE_ScanResultResponse();
            response.Response = BLE_ScanResultResponse.Types.Response.Ok;

            return response;
        }

        /// <summary>
        /// Input event audits are only written to the log and are not stored. Saved is reported as
        /// true whatever the input.
        /// </summary>
        protected override PushInputEventAuditsResponse HandlePushInputEventAuditsCommand(Guid controllerGuid, PushInputEventAuditsCommand command)
        {
            // Each audit produces an error entry and a debug entry, so a large batch fills the log
            // with repeated lines.
            foreach (var ioEventAudit in command.EventAudits)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Input Event Audit Received from Controller but not handled. Add logic to store/process.", null));

                this.Log(new LogEntry(LoggingEventType.Debug, @"Input Event Audit:" + "\n" +
                    $@"  Id: {ioEventAudit.InputId}" + "\n" +
                    $@"  UnixTime:  {Common.DateHelper.GetDateTimeFromMillis(ioEventAudit.UnixMillis)}" + "\n" +
                    $@"  InputClosed: {ioEventAudit.InputClosed}", null));
            }

            var response = new PushInputEventAuditsResponse();
            response.Saved = true;
            return response;
        }

        /// <summary>
        /// Reports the version of the assembly this code runs in. Major, minor and build are mapped
        /// to the response's major, minor and patch fields.
        /// </summary>
        protected override GetACSVersionResponse GetACSVersion()
        {
            // get acs version
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            var controllerConfig = new GetACSVersionResponse();
            controllerConfig.AcsVersionMajor = (uint)version.Major;
            controllerConfig.AcsVersionMinor = (uint)version.Minor;
            // The build component is used as the patch number. The revision component is not sent.
            controllerConfig.AcsVersionPatch = (uint)version.Build;

            this.Log($@"Sending ACS Version: {controllerConfig.AcsVersionMajor}.{controllerConfig.AcsVersionMinor}.{controllerConfig.AcsVersionPatch}");
            return controllerConfig;
        }
    }
}
