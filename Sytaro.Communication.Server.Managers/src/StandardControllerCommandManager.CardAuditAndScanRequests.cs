using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using LandeVex;
using System.Linq;
using Sytaro.Business.Contracts;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Server;
using DoorStateNotificationEventArgs = Sytaro.Communication.Common.Server.DoorStateNotificationEventArgs;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Helpers;
using Sytaro.Repositories.Interfaces;
using Models.AcsController;
using Models.Card;
using Models.Shared;
using Credential = Sytaro.Business.Entities.Credential;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Common.Models.Adv;
using Google.Protobuf;
using Google.Protobuf.Collections;  // Add this import for RepeatedField<T>

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, IStandardControllerCommandManager
    {
        protected override PushCardPresentedResponse HandlePushCardPresentedCommand(Guid controllerGuid, PushCardPresentedCommand command)
        {
            this.Log($"Credential Info Received from Controller : {controllerGuid}");
            // Starts true and only flips to false when an audit file fails to buffer. That single
            // failure turns the whole response into Failed, which tells the controller not to wipe
            // its card audits.
            bool saveSuccessful = true;
            PushCardPresentedResponse ret;

            //When multiple cards are presented to a reader at once each credential has to carry the last mod date and has write flag
            //for each card presented, the ACS needs to check its credential last mod date to to match what the offline controller has

            try
            {
                if (command.CredentialInfo != null)
                {
                    // The controller can report several cards from one presentation. Each card is
                    // reconciled on its own against the cache by CryptoIdCredentialId.
                    Google.Protobuf.Collections.RepeatedField<CredentialInfoCardPresented> _cards = command.CredentialInfo;
                    this.Log($" Credential Info Received Count: {_cards.Count()}");
                    foreach (CredentialInfoCardPresented card in _cards)
                    {
                        byte[] cryptoCredentialId = card.CryptoIdCredentialId.ToByteArray();
                        //User file and privlege data file is completed zeroed out then it was not found on the door controller. It's possible the cache is wrong or the credential was deleted

                        if (card.UserFileStruct.All(x => x == 0x00) && card.PrivilegeFileStruct.All(x => x == 0x00))
                        {
                            if (CryptoIdHelper.IsCryptoCredentialIdMobile(cryptoCredentialId))
                            {
                                cryptoCredentialId = CryptoIdHelper.SetMobileAsNormalCryptoCredentialId(cryptoCredentialId);
                                this.Log($"mobile cryptoCredentialId {BitConverter.ToString(cryptoCredentialId)} not found on controller.");
                            }
                            else
                            {
                                this.Log($"card cryptoCredentialId {BitConverter.ToString(cryptoCredentialId)} not found on controller.");
                            }
                        }
                        else
                        {
                            //If mobile we ignore the HID requirement
                            if (!CryptoIdHelper.IsCryptoCredentialIdMobile(cryptoCredentialId))
                            {
                                //Check cache to verify HID card status
                                //Rule: Mobile cards are allowed always. The reader removes the mobile flag once it finds the hid card.
                                //This is cached by the ACS - This number represents the lastmod from the credential containing our privilege and user data.
                                CredentialInfo cachedCredentialInfo = _userCredentialInfoCacheManager.Items.Where(x => x.CryptoIdCredentialId == card.CryptoIdCredentialId).FirstOrDefault();
                                if (cachedCredentialInfo != null)
                                {
                                    // =========================
                                    // Compare intentions
                                    // =========================
                                    // The offline controller is going to maybe have a hasPrivilege state that we use as some of the intentions below however it only represents where the privilege is COMING from or an initial mask.
                                    // If you have corporate or by direct privilege you would still have old privileges in the controller. We rely on the controller lastmod date
                                    // WHATS INFERED: 
                                    // Controller: LastModified = 0 is empty reset -  All fields are zeroed, no privilege or user info
                                    // Credential: Case [HasChanges=False, LastModified=0]: A fallback check - Problem: We originally told the door controller that it was okay to send null values for lastmod and to just do a privlege match. The reason was because the initial mask had no concept of lastmod but it doesn't matter because the controller is supposed to STILL send the lastmod intent - (For backwards compatibility we will ignore this)
                                    // Controller: LastModified = .. WriteFlag = True - Means it wrote a credential
                                    // Credential: Null m If CardWritten is true - Controller wrote new credential, Acknowledge it and clear the flag
                                    // Credential: CardWritten is false && dates don't match - DO NOTHING - Controller didn't bother to update the card for some reason(it was probably in idle mode for shadow protection). 
                                    // Controller: LastModified != .. Credential : Date are not match and CardWrite is True then - The controller wrote a stale credential.
                                    //The reason we reset the has changes flag is because the moment we remove privilege from the door the credential has reset has changes flag. However the reader is still in idle mode so it cant be removed
                                    if (card.LastModified == 0)
                                    {
                                        this.Log($"Controller: Last Modified date not available. Using fallback processing.(Controller: {controllerGuid})");
                                        // With no LastModified from the controller, a privilege
                                        // file identical to the cached one is the only evidence
                                        // that the pending write landed, so HasChanges is cleared
                                        // on that match alone. When HasChanges is already false
                                        // nothing is written, and any other mismatch is left for a
                                        // later push.
                                        if (cachedCredentialInfo.HasChanges && card.PrivilegeFileStruct == cachedCredentialInfo.PrivilegeFileStruct)
                                        {
                                            this.Log($"Controller didn't have LastModified date but wrote the correct privilege to the card. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller: {controllerGuid}");
                                            // The second argument false clears HasChanges. The
                                            // third false keeps controllers from being notified,
                                            // so this acknowledgement does not restart the
                                            // controller's sync sequence.
                                            _cardService.SetCredentialCardHasChanges(cryptoCredentialId, false, false, null);  //Do Not notify controller otherwise we will restart from the beginning because the controller is in a weird state
                                            //To avoid the double push we don't need to add it. It will be cleared on next push.
                                        }
                                        if (!cachedCredentialInfo.HasChanges)
                                        {
                                            this.Log($"Skipping credential update: ACS claims card already doesn't have any changes. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller: {controllerGuid}");
                                        }
                                    }
                                    else
                                    {
                                        this.Log(new LogEntry( LoggingEventType.Trace, $"Incoming: Card Last Modified {card.LastModified} | Cached Credential Last Modified {cachedCredentialInfo.LastModified}"));


                                        // A written card whose LastModified is older than the
                                        // cache means the controller wrote from stale intentions.
                                        // Checking staleness before the equality branch keeps an
                                        // old write from ever being acknowledged as current.
                                        if (card.CardWritten && card.LastModified < cachedCredentialInfo.LastModified)
                                        {
                                            this.Log(new LogEntry( LoggingEventType.Warning, $"Controller wrote an old credential. The controller needs to be notified of changes. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller: {controllerGuid}"));
                                            this.Log(new LogEntry( LoggingEventType.Warning, $"  -  Card Last Modified {card.LastModified}| Cached Credential Last Modified {cachedCredentialInfo.LastModified}"));

                                            // HasChanges is set back to true without notifying
                                            // controllers. The push pool below is what brings this
                                            // controller up to date.
                                            _cardService.SetCredentialCardHasChanges(cryptoCredentialId, true, false, null);//DO NOT Notify controller otherwise we will restart from the beginning because the controller is in a weird state

                                            this.Log(new LogEntry( LoggingEventType.Debug, $"Controller {controllerGuid}  has stale cache - triggering full credential push"));

                                            //Triggers the controller to get current info and overwrite the card intentions which are in the offline cache. The sync function will do a proper and intentional sync verifying the last mod date.
                                            AddControllerGuidToCredentialInfoPushPool(controllerGuid);
                                        }
                                        else if (card.CardWritten && card.LastModified == cachedCredentialInfo.LastModified)
                                        {
                                            // CardUpdateCache holds pending HasChanges state
                                            // separately from Items. Its id is compared as a byte
                                            // sequence, so any two ids with the same bytes match.
                                            var cacheUpdates = _userCredentialInfoCacheManager.CardUpdateCache.Where(x => x.CryptoIdCredentialId.SequenceEqual(card.CryptoIdCredentialId.ToArray())).FirstOrDefault();
                                            if (cacheUpdates != null)
                                            {

                                                if (cacheUpdates.HasChanges)
                                                {
                                                    // Check if we should ignore this HasChanges reset due to recent reconnection
                                                    if (ShouldIgnoreHasChangesReset(controllerGuid))
                                                    {
                                                        this.Log(new LogEntry( LoggingEventType.Information, $"Ignoring HasChanges reset for CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} - likely cached event from recently reconnected controller"));
                                                    }
                                                    else
                                                    {
                                                        this.Log(new LogEntry( LoggingEventType.Information, $"Card no longer has changes. Notify all controllers. CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}  "));
                                                        // Here the third argument is true, so all
                                                        // controllers are told the card is current.
                                                        // RevalidationDate from the pending update is passed
                                                        // along with it.
                                                        _cardService.SetCredentialCardHasChanges(cryptoCredentialId, false, true, cacheUpdates.RevalidationDate);
                                                        // The cache entry is refreshed with false right
                                                        // after the database write, so the next presentation
                                                        // of this card compares against the cleared state.
                                                        _userCredentialInfoCacheManager.AddOrUpdateCredentialToCache(cacheUpdates.CredentialId, false);
                                                    }
                                                }
                                                else
                                                {
                                                    this.Log(new LogEntry( LoggingEventType.Information, $"Card doesn't have any changes | CryptoIdCredentialId : {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} "));
                                                }
                                            }
                                            else
                                            {
                                                // No cache entry - defer to database state to avoid race conditions
                                                // This can happen during label updates when controller reconnects and pushes credential info
                                                if (!ShouldIgnoreHasChangesReset(controllerGuid))
                                                {
                                                    _cardService.SetCredentialCardHasChanges(cryptoCredentialId, false, true);
                                                }
                                            }

                                            this.Log($"Controller successfully updated a card with the current credential. (CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} Controller {controllerGuid}).");

                                        }
                                        else if (!card.CardWritten && !cachedCredentialInfo.HasChanges)
                                        {
                                            this.Log($"Card didn't need updated. Skipped card write. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}");

                                        }
                                        //Known Issue: When a mobile user holds a card over the reader it causes the door to unlock to quick and the card is removed before the controller can write to it. A resync will happen eventually as the reader needs to proceed with some basic authentication steps in idle mode before devices are read back.
                                        else if (!card.CardWritten && cachedCredentialInfo.HasChanges && card.LastModified == cachedCredentialInfo.LastModified)
                                        {
                                            this.Log($"Controller was unable to write privileges. Card was probably removed to soon. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}, Controller: {controllerGuid} ");
                                        }
                                        else
                                        {
                                            this.Log(new LogEntry( LoggingEventType.Warning, $"Unexpected state: Controller wrote an unexpected credential to the card. The controller needs to be notified of changes. CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}, Controllers Card LastModified: {card.LastModified}, Cache Card LastModified: {cachedCredentialInfo.LastModified}, CardWritten:{card.CardWritten}, Controller: {controllerGuid}"));
                                            _cardService.SetCredentialCardHasChanges(cryptoCredentialId, true, false);//DO NOT Notify controller otherwise we will restart from the beginning because the controller is in a weird state                                               
                                        }

                                    }


                                    this.Log($" Credential Info Received for CryptoIdCredentialId: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} from controller {controllerGuid} ");
                                    //Handle audit data including blocklisted credentials
                                    if (!card.AuditFileStruct.IsEmpty)
                                    {
                                        if (!SaveCardAuditFileToBuffer(card.AuditFileStruct.ToByteArray(), card.CryptoIdCredentialId.ToByteArray(), controllerGuid))
                                        {
                                            saveSuccessful = false; // Audit save failed
                                        }
                                    }
                                    else
                                    {
                                        this.Log(new LogEntry( LoggingEventType.Information, $"   No audit file returned for CryptoIdCredentialId:  {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} from ControllerGuid: {controllerGuid} "));
                                    }
                                }
                                //No credential information found in cache
                                else
                                {

                                    this.Log(new LogEntry( LoggingEventType.Warning, $"Cached card not found for: {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())}"));
                                    //Check if credential exists
                                    var savedCredential = _credentialService.GetCredentialByCryptoCredentialId(card.CryptoIdCredentialId.ToByteArray());
                                    if (savedCredential == null)
                                    {
                                        this.Log(new LogEntry( LoggingEventType.Debug, $"CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} not found in database"));
                                    }
                                    else if (savedCredential.DeleteFlag)
                                    {
                                        this.Log(new LogEntry( LoggingEventType.Debug, $"Skip deleted credential CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} "));
                                    }
                                    else
                                    {
                                        this.Log(new LogEntry( LoggingEventType.Error, $"CryptoIdCredentialId {BitConverter.ToString(card.CryptoIdCredentialId.ToByteArray())} found in database but missing from cache. Cache can't be trusted and should be rebuilt"));
                                    }

                                    //Try anyway
                                    byte[] normalCryptoIdCredentialId = CryptoIdHelper.SetMobileAsNormalCryptoCredentialId(card.CryptoIdCredentialId.ToByteArray());
                                    this.Log($" Credential Info Received for CryptoIdCredentialId: {BitConverter.ToString(normalCryptoIdCredentialId)}");
                                    //Handle audit data including blocklisted credentials
                                    if (!card.AuditFileStruct.IsEmpty)
                                    {
                                        if (!SaveCardAuditFileToBuffer(card.AuditFileStruct.ToByteArray(), normalCryptoIdCredentialId, controllerGuid))
                                        {
                                            saveSuccessful = false; // Audit save failed
                                        }
                                    }
                                    else
                                    {
                                        this.Log(new LogEntry( LoggingEventType.Information, $" No audit file returned for CryptoIdCredentialId:  {BitConverter.ToString(normalCryptoIdCredentialId)} from ControllerGuid: {controllerGuid} "));
                                    }
                                }
                            }
                            else
                            {
                                //Try anyway
                                byte[] normalCryptoIdCredentialId = CryptoIdHelper.SetMobileAsNormalCryptoCredentialId(cryptoCredentialId);
                                //Handle audit data including blocklisted credentials
                                if (!card.AuditFileStruct.IsEmpty)
                                {
                                    if (!SaveCardAuditFileToBuffer(card.AuditFileStruct.ToByteArray(), normalCryptoIdCredentialId, controllerGuid))
                                    {
                                        saveSuccessful = false; // Audit save failed
                                    }
                                }
                                else
                                {
                                    this.Log(new LogEntry( LoggingEventType.Information, $" No audit file returned for CryptoIdCredentialId:  {BitConverter.ToString(normalCryptoIdCredentialId)} from ControllerGuid: {controllerGuid} "));
                                }
                            }
                        }

                    }
                }
                else
                {
                    this.Log($" Warning: CredentialInfo was null");
                }
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry( LoggingEventType.Error, "Controller: Push Card Presented failure", ex));
                return new PushCardPresentedResponse
                {
                    Response = PushCardPresentedResponse.Types.Response.FailureTryagain
                };
            }


            ret = new PushCardPresentedResponse
            {
                Response = saveSuccessful ? PushCardPresentedResponse.Types.Response.Success : PushCardPresentedResponse.Types.Response.FailureTryagain
            };

            if (!saveSuccessful)
            {
                this.Log(new LogEntry( LoggingEventType.Error, "Controller: Push Card Presented - one or more audit files failed to save to buffer. Controller should not wipe card audits."));
            }

            return ret;
        }


        protected override PushAuditsResponse HandlePushAuditsCommand(Guid controllerGuid, PushAuditsCommand command)
        {
            PushAuditsResponse ret = new PushAuditsResponse();
            this.Log(string.Format("HandlePushAuditsCommand - num audits: {0}", command.Audits.ToArray()[0]));


            var controller = GetControllerByControllerGuid(controllerGuid);
            var _doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            var doors = _doorRepository.GetDoorsWithController(controller.ControllerId);
            // The first door of type Door on this controller becomes the owner of every audit in
            // the batch.
            var door = doors.Where(x => x.DoorType == Core.Enums.DoorType.Online).FirstOrDefault();  //In the future the door type flag will be updated to indicate if the door is using Sytaro wiegand

            // Saved is still true when no door is assigned. The audits are dropped and only an
            // error is logged, so the controller will not resend them.
            if (door == null)
            {
                this.Log(new LogEntry( LoggingEventType.Error, $"Unable to save audit events from a controller when no door is assigned to the controller. Controller Name {controller.Name}"));
                ret.Saved = true;
                return ret;
            }

            var structs = ProtoBufCaster.StructToAudits(command.Audits.ToArray());
            foreach (var lockAudit in structs.Audits_)
            {
                AuditLog auditLog = _auditLogManager.ConvertLockAuditToAuditLog(lockAudit, door);
                this.Log(new LogEntry( LoggingEventType.Debug, $"Saving audit log from controller - EventCode: {auditLog.EventCode.GetValueOrDefault(Core.Enums.EventCodes.UNKNOWN_EVENT).EventCodeName}"));
                
                // Detect stale credentials from offline lock
                // Check both the event code AND the door type to ensure we only react to actual REVALIDATION_PERIOD_HAS_EXPIRED events from cryptolock controllers
                if (auditLog.EventCode.Value.EventCodeNumber == Core.Enums.EventCodes.REVALIDATION_PERIOD_HAS_EXPIRED.EventCodeNumber && auditLog.EventCode.Value.EventCodeType == Core.Enums.EventCodeType.INVALID_ACCESS)
                {
                    // Get the door to verify it's a cryptolock door
                    Door doorEntity = GetDoor(auditLog.SourceEntityId.Value);
                    if (doorEntity != null && doorEntity.LockType == LockType.Controller)
                    {
                        this.Log(new LogEntry( LoggingEventType.Warning, $"Stale credentials detected! Controller door sent REVALIDATION_PERIOD_HAS_EXPIRED. EventDateTime: {auditLog.EventDateTime}, SourceEntityId: {auditLog.SourceEntityId}, Door: {doorEntity.Name}"));
                        
                        // Use Task.Run to avoid blocking the main thread and ensure proper async handling
                        Task.Run(async () =>
                        {
                            try
                            {
                                this.Log(new LogEntry( LoggingEventType.Debug, $"Triggering stale credentials event for door {doorEntity.Name} (ID: {doorEntity.DoorId})"));
                                await Sytaro.Business.Events.CredentialEventManager.Instance.StaleCredentialsDetectedAsync(doorEntity.DoorId, doorEntity.Name, auditLog.EventDateTime);
                                this.Log(new LogEntry( LoggingEventType.Debug, $"Successfully triggered stale credentials event"));
                            }
                            catch (Exception ex)
                            {
                                this.Log(new LogEntry( LoggingEventType.Error, $"Error triggering stale credentials event: {ex.Message}", ex));
                            }
                        });
                    }
                    else
                    {
                        this.Log(new LogEntry( LoggingEventType.Information, $"REVALIDATION_PERIOD_HAS_EXPIRED from offline lock (DoorId: {auditLog.SourceEntityId}) - this is expected behavior"));
                    }
                }
                
                // Every audit is saved whether or not it raised an alert.
                _auditLogManager.SaveAuditLog(auditLog);
            }

            ret.Saved = true;
            return ret;
        }

        protected override GetCredentialInfoResponse HandleGetCredentialInfoCommand(Guid controllerGuid, GetCredentialInfoCommand command)
        {
            //Check Cache
            GetCredentialInfoResponse ret = new GetCredentialInfoResponse();
            ret.CryptoIdCredentialId = command.CryptoIdCredentialId;

            // Only the cache is consulted here, not the database. CredentialInfoFound is false
            // whenever the cache has no entry, even if the credential exists in the database.
            CredentialInfo credInfo = _userCredentialInfoCacheManager.Items.Where(x => x.CryptoIdCredentialId == command.CryptoIdCredentialId).FirstOrDefault();
            ret.CredentialInfoFound = credInfo!=null;
            if (credInfo != null)
            {
                ret.CredentialInfo = credInfo;
            }

            return ret;
        }

        protected override BLE_ScanResultResponse HandleBleScanResultCommand(Guid controllerGuid, BLE_ScanResultCommand command)
        {
            BLE_ScanResultResponse response;
            if (command.Response == BLE_ScanResultCommand.Types.Response.Success)
            {
                foreach (BleScanInfo scanInfo in command.Scaninfo)
                {
                    // The percentage is computed from the raw RSSI and is used only for logging
                    // and the data context.
                    int RssiPercentage = BluetoothHelper.GetRssiPercent(scanInfo.RSSI);
                    // Trailing null padding is stripped and letters are upper-cased, so one device
                    // always maps to the same key in the cache and the door lookup. For example,
                    // "aa:bb\0\0" becomes "AA:BB".
                    scanInfo.BluetoothAddress = scanInfo.BluetoothAddress.TrimEnd('\0').ToUpper();
                    this.Log(new LogEntry( LoggingEventType.Trace, $"BLE Scan Result: " +
                        $"{scanInfo.Name} - " +
                        $"Addr: {scanInfo.BluetoothAddress} - " +
                        $"Rssi: {scanInfo.RSSI} ({RssiPercentage}%) - " +
                        $"Adv data: {SerializationHelper.ToHexString(scanInfo.AdvertisingData.ToArray())} - " +
                        $"{((scanInfo.LastUpdatedUnixMillis == 0) ? "Removed" : $"Last seen: {DateHelper.GetDateTimeFromMillis(scanInfo.LastUpdatedUnixMillis)}")}"));
                    var controller = GetControllerByControllerGuid(controllerGuid);
                    // The controller's ControllerId is used as FromControllerId even though the
                    // variable is named doorId. If the controller is not found it is null, and no
                    // door link or state event follows.
                    var doorId = controller?.ControllerId;

                    var AdvData = new Communication.Common.ModelConverters.AdvertismentDataSerializer().Deserialize(scanInfo.AdvertisingData.ToArray());

                    var dataContext = new AdvertisementDataContext
                    {
                        Data = AdvData,
                        Address = scanInfo.BluetoothAddress,
                        DeviceName = scanInfo.Name,
                        Rssi = scanInfo.RSSI,
                        RssiPercentage = RssiPercentage
                    };

                    // An assigned id of 0 means this address is not mapped to a door for this
                    // controller.
                    var assignedDoorId = GetAssignedDoorIdByAddress(controllerGuid, scanInfo.BluetoothAddress);

                    // Every address keeps the controller that heard it (so the same address heard
                    // by two controllers is two entries); only an assigned one gets its door.
                    if (doorId != null)
                    {
                        dataContext.FromControllerId = doorId.Value;
                        dataContext.DoorId = assignedDoorId;
                    }

                    // LastUpdatedUnixMillis of 0 marks a device that has dropped out of the scan,
                    // so it is removed from the cache instead of being updated.
                    if (scanInfo.LastUpdatedUnixMillis != 0)
                    {
                        _advertisementDataContextCache.AddOrUpdate(dataContext);
                    }
                    else
                    {
                        _advertisementDataContextCache.Remove(dataContext);
                    }

                    if (doorId != null && assignedDoorId != 0 )
                    {
                        DoorStateChangeCommand doorStateChange = new DoorStateChangeCommand();

                        // When the advertising data could not be deserialized, no door state event
                        // is raised. The cache was already updated above.
                        if (AdvData != null)
                        {
                            var adv = AdvData.Value;

                            this.Log(new LogEntry( LoggingEventType.Information, $"BLE Lock Status:  door id:{assignedDoorId} | Configured:{adv.Configured} | MomentaryUnlock:{adv.MomentaryUnlock} | Open:{adv.DoorOpen} | Unlocked:{adv.DoorUnlocked} | Lockdown:{adv.Lockdown} | BatteryLow:{adv.LowBattery} | BatteryCritical:{adv.CriticalBattery} | ActiveREX:{adv.ActiveREX}"));
                            this.Log(new LogEntry( LoggingEventType.Information, $"BLE Audit Status: door id:{assignedDoorId} | AnyAudit:{adv.HasAnyAudit} | AccessDenied:{adv.HasAccessDeniedAudit} | KeyOverride:{adv.HasKeyOverrideAudit} | Lockdown:{adv.HasLockdownAudit} | Blocklisted:{adv.HasBlocklistedCredentialAudit} | DoorAlert:{adv.HasDoorAlertAudit} | SystemEvent:{adv.HasSystemEventAudit}"));

                            // Precedence is MomentaryUnlock, then Lockdown, then Unlocked, then
                            // Locked, so only one state is reported when several flags are set at
                            // once.
                            if (adv.MomentaryUnlock)
                            {
                                doorStateChange.State = DoorStateChangeCommand.Types.LockState.DscMomentaryUnlock;
                            }
                            else if (adv.Lockdown)
                            {
                                doorStateChange.State = DoorStateChangeCommand.Types.LockState.DscLockDown;
                            }
                            else if (adv.DoorUnlocked)
                            {
                                doorStateChange.State = DoorStateChangeCommand.Types.LockState.DscUnlock;
                            }
                            else
                            {
                                doorStateChange.State = DoorStateChangeCommand.Types.LockState.DscLocked;
                            }

                            doorStateChange.Dps = adv.DoorOpen;
                            doorStateChange.Rex = adv.ActiveREX;

                            DoorBatteryState battStatus = DoorBatteryState.Normal;
                            if (adv.LowBattery)
                            {
                                battStatus = DoorBatteryState.Low;
                            }

                            // Critical is checked after Low so it wins when both battery flags are
                            // set.
                            if (adv.CriticalBattery)
                            {
                                battStatus = DoorBatteryState.Critical;
                            }

                            DoorStateNotificationEventArgs eventArgs = getDoorStateEventArgs(controllerGuid, assignedDoorId, doorStateChange, battStatus);
                            OnDoorStateEvent(eventArgs);
                        }

                    }
                }
            }
            else
            {
                this.Log(new LogEntry( LoggingEventType.Warning, $"BLE Scan Result Failure"));
            }

            //Send Ack
            response = new BLE_ScanResultResponse();
            // The response is always Success, even when the scan reported failure. It only
            // acknowledges receipt.
            response.Response = BLE_ScanResultResponse.Types.Response.Success;
            return response;
        }
    }
}
