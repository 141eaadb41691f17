/*
 * Builds and sends door commands from the server to controllers, for both online and offline
 * doors. Online doors get a DoorStateCommand carrying the stimuli directly through
 * base.SendCommands. Offline doors get a LockMessage instead: the builder methods turn a door's
 * cached LockUpdateInfo and freshly built MessageUnion byte arrays into a list of bundles and pass
 * them to buildLockMessage. SendRemoteMessageRequestAsync then pushes that message through the
 * door's controller as a PushOfflineLockMessageCommand. Lock message tracker items record the
 * outcome: they are created before sending and updated either by the caller or inside
 * SendRemoteMessageRequestAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Core.Context;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Server;
using Sytaro.Core.Enums;
using Sytaro.Core.Contracts;
using Sytaro.Business.Managers;
using Sytaro.Business.Entities;
using Sytaro.Repositories.Interfaces;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Data.Contexts;

using AcsController = Models.AcsController;
using ModelConv = Sytaro.Communication.Common.ModelConverters;
using OfflineLock = Models.OfflineLock;
using LockMessageTrackerItem = Sytaro.Business.Entities.LockMessageTrackerItem;

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, ILoggable, IStandardControllerCommandManager
    {
        #region Commands

        /// <summary>
        /// Returns true only when the send succeeds, and the audit entry is written only in that
        /// case. If the door has a controller but the lookup returns null, or the door type is
        /// neither Online nor Offline, the method returns false and leaves the tracker item's
        /// status as it was created.
        /// </summary>
        public async Task<bool> SendStimuliAsync(ISourceContext sourceContext, int doorId, Guid messageUuid, AcsController.Stimuli stimuli)
        {
            bool result = false;
            // The tracker item is created before any check, so the no-controller branch below
            // returns false without ever updating its status.
            LockMessageTrackerItem trackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid,
                                                                                    LockMessageType.LM_STIMULI);
            // Doors come from the removable repository factory, while
            // SendRemoteMessageRequestAsync takes controllers from the data repository factory.
            IDoorRepository dRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            Door door = dRepository.Get(doorId);
            if (door.ControllerId.HasValue)
            {
                var doorZoneUnionSerializer = new Communication.Common.ModelConverters.DoorZoneUnionSerializer();
                // The door is addressed as a DoorZoneUnion of type Door, with the door id cast to
                // uint. For example, door 42 gives Number 42.
                OfflineLock.DoorZoneUnion doorZoneUnion = new OfflineLock.DoorZoneUnion
                {
                    Type = OfflineLock.DoorZoneUnion.Types.DZType.Door,
                    Number = (uint)doorId
                };
                byte[] doorZoneUnionSerialized = doorZoneUnionSerializer.Serialize(doorZoneUnion);
                Controller controller;
                // The CommonModelContext is disposed as soon as the controller lookup returns, so
                // its scope covers only that call.
                using (new CommonModelContext())
                {
                    controller = getControllerById(door.ControllerId.Value);
                }
                if (controller != null && door.DoorType == DoorType.Online)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, String.Format("Stimuli {1} sent to online door {0}", door.EntityName, stimuli) ));
                    // base.SendCommands supplies the ControllerCommand. This function fills in its
                    // DoorStateCommand with the serialized door address bytes and the stimuli, and
                    // hands it back.
                    var sender = new Func<AcsController.ControllerCommand, AcsController.ControllerCommand>(cc =>
                    {
                        cc.DoorStateCommand = new AcsController.DoorStateCommand();
                        cc.DoorStateCommand.DoorNumber =
                            Google.Protobuf.ByteString.CopyFrom(doorZoneUnionSerialized);
                        cc.DoorStateCommand.Stimuli = stimuli;
                        return cc;
                    });
                    bool success = await base.SendCommands(controller, sender);
                    if(success) SaveStimuliAudit(sourceContext, door, stimuli);
                    result = success;
                    // On the online path this method sets the status itself: SENT_PENDING on
                    // success and ERROR on failure. On the offline path that update is left to the
                    // called method.
                    UpdateTrackerItemStatus(trackerItem, result ? LockMessageStatus.SENT_PENDING : LockMessageStatus.ERROR);
                }
                else if (controller != null && door.DoorType == DoorType.Offline)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, String.Format("Stimuli {1} sent to offine door {0}", door.EntityName, stimuli) ));
                    AcsController.LockMessage lockMessage = buildOfflineLockStimuliMessage(doorId, messageUuid, stimuli);
                    // A null message means no DoorUpdateInfoCache exists for the door. The tracker
                    // item is marked ERROR and nothing is sent.
                    if (lockMessage == null)
                    {
                        UpdateTrackerItemStatus(trackerItem, LockMessageStatus.ERROR);
                        return false;
                    }
                    // For offline doors the tracker status is set inside
                    // SendRemoteMessageRequestAsync rather than here, and the bundle type passed
                    // is MpdLockInfo even though the payload is a stimuli bundle.
                    bool success = await SendRemoteMessageRequestAsync(lockMessage, trackerItem, doorId,
                                                              OfflineLock.MpdRequest.Types.BundleType.MpdLockInfo);
                    if(success) SaveStimuliAudit(sourceContext, door, stimuli);
                    result = success;
                }
            }
            else
            {
                result = false;
                this.Log(new LogEntry(LoggingEventType.Warning, "Stimuli sent to door that does not have an assigned controller "));
            }
            return result;
        }


        /// <summary>
        /// Maps the stimuli to an audit event code, with REMOTE_ADMIN_QUICK_UNLOCK as the default
        /// for any value not matched. For example, DscVcpToggle2 logs REMOTE_ADMIN_TOGGLE,
        /// DscVcpLdEnable logs REMOTE_ADMIN_LOCKDOWN_INITIATED and DscVcpLdCancel logs
        /// REMOTE_ADMIN_LOCKDOWN_CANCELED.
        /// </summary>
        private void SaveStimuliAudit(ISourceContext sourceContext, Door door, AcsController.Stimuli stimuli)
        {
            EventCode eventCode = EventCodes.REMOTE_ADMIN_QUICK_UNLOCK;
            if (stimuli == AcsController.Stimuli.DscVcpPassThrough)
            {
                eventCode = EventCodes.REMOTE_ADMIN_QUICK_UNLOCK;
            }
            if (stimuli == AcsController.Stimuli.DscVcpToggle2)
            {
                eventCode = EventCodes.REMOTE_ADMIN_TOGGLE;
            }
            if (stimuli == AcsController.Stimuli.DscVcpLdEnable)
            {
                eventCode = EventCodes.REMOTE_ADMIN_LOCKDOWN_INITIATED;
            }
            if (stimuli == AcsController.Stimuli.DscVcpLdCancel)
            {
                eventCode = EventCodes.REMOTE_ADMIN_LOCKDOWN_CANCELED;
            }
            _auditLogManager.LogRemoteDoorEvent(sourceContext, eventCode, door);
        }


        /// <summary>
        /// Builds the steps in a fixed order. The stimuli is converted, the StimuliBundle is
        /// serialized and then encrypted with the door's ACS key, and the ciphertext becomes the
        /// union's Bundle. The outer MessageUnion is serialized without encryption, so the lock can
        /// read its TriggerStimuli type before decrypting the payload.
        /// </summary>
        private byte[] buildLockStimuliMessageUnionBytes(AcsController.Stimuli stimuli, byte[] acsKeyBytes)
        {
            //prep message union
            OfflineLock.MessageUnion messageUnion = new OfflineLock.MessageUnion();
            messageUnion.Type = OfflineLock.MessageUnion.Types.MessageType.TriggerStimuli;
            OfflineLock.StimuliBundle stimuliBundle = new OfflineLock.StimuliBundle();
            // StimuliConverter maps the controller-side stimuli value onto the stimuli type the
            // offline lock bundle expects.
            stimuliBundle.Stimuli = StimuliConverter(stimuli);
            var stimuliBundleSerializer = new Communication.Common.ModelConverters.StimuliBundleSerializer();
            var stimuliBundleSerialized = stimuliBundleSerializer.Serialize(stimuliBundle);
            var stimuliBundleEncrypted = Cryptography.Encrypt(stimuliBundleSerialized, acsKeyBytes);
            messageUnion.Bundle = Google.Protobuf.ByteString.CopyFrom(stimuliBundleEncrypted);
            var messageUnionSerializer = new Communication.Common.ModelConverters.MessageUnionSerializer();
            return messageUnionSerializer.Serialize(messageUnion);
        }

        /// <summary>
        /// Builds a RequestBundle union whose MpdRequest asks for MpdLockInfo at index 1. The
        /// request is not encrypted, so no door id or key is needed. It is used on its own by
        /// buildPullLockInfoMessage and appended last by buildLockConfigMessage.
        /// </summary>
        private byte[] buildLockInfoRequestMessageUnionBytes()
        {
            //prep bundle
            OfflineLock.MpdRequest mpdRequest = new OfflineLock.MpdRequest();
            mpdRequest.RequestType = OfflineLock.MpdRequest.Types.BundleType.MpdLockInfo;
            mpdRequest.Index = 1;

            //prep message union
            OfflineLock.MessageUnion messageUnion = new OfflineLock.MessageUnion();
            messageUnion.Type = OfflineLock.MessageUnion.Types.MessageType.RequestBundle;
            var mpdRequestSerializer = new Communication.Common.ModelConverters.MpdRequestSerializer();
            messageUnion.Bundle = Google.Protobuf.ByteString.CopyFrom(mpdRequestSerializer.Serialize(mpdRequest));
            var messageUnionSerializer = new Communication.Common.ModelConverters.MessageUnionSerializer();

            return messageUnionSerializer.Serialize(messageUnion);
        }

        /// <summary>
        /// Same shape as the lock info request but with the Audits bundle type, also at index 1 and
        /// unencrypted. buildPullLockAuditsMessage always places it first.
        /// </summary>
        private byte[] buildLockRequestAuditsMessageUnionBytes()
        {
            //prep bundle
            OfflineLock.MpdRequest mpdRequest = new OfflineLock.MpdRequest();
            mpdRequest.RequestType = OfflineLock.MpdRequest.Types.BundleType.Audits;
            mpdRequest.Index = 1;

            //prep message union
            OfflineLock.MessageUnion messageUnion = new OfflineLock.MessageUnion();
            messageUnion.Type = OfflineLock.MessageUnion.Types.MessageType.RequestBundle;
            var mpdRequestSerializer = new Communication.Common.ModelConverters.MpdRequestSerializer();
            messageUnion.Bundle = Google.Protobuf.ByteString.CopyFrom(mpdRequestSerializer.Serialize(mpdRequest));
            var messageUnionSerializer = new Communication.Common.ModelConverters.MessageUnionSerializer();

            return messageUnionSerializer.Serialize(messageUnion);
        }

        /// <summary>
        /// Uses the same Audits request payload as the audit pull, but the DeleteAudits union
        /// type is what tells the lock to clear its audits.
        /// </summary>
        private byte[] buildLockRequestDeleteAuditsMessageUnionBytes()
        {
            //prep bundle
            OfflineLock.MpdRequest mpdRequest = new OfflineLock.MpdRequest();
            mpdRequest.RequestType = OfflineLock.MpdRequest.Types.BundleType.Audits;
            mpdRequest.Index = 1;

            //prep message union
            OfflineLock.MessageUnion messageUnion = new OfflineLock.MessageUnion();
            // The payload is identical to the audit pull request, so only this Type value
            // separates the two unions.
            messageUnion.Type = OfflineLock.MessageUnion.Types.MessageType.DeleteAudits;
            var mpdRequestSerializer = new Communication.Common.ModelConverters.MpdRequestSerializer();
            messageUnion.Bundle = Google.Protobuf.ByteString.CopyFrom(mpdRequestSerializer.Serialize(mpdRequest));
            var messageUnionSerializer = new Communication.Common.ModelConverters.MessageUnionSerializer();

            return messageUnionSerializer.Serialize(messageUnion);
        }

        /// <summary>
        /// Creates LockMessageUnion for Custom Card Configuration
        /// </summary>
        /// <param name="doorId"></param>
        /// <returns></returns>
        private byte[] buildCustomCardConfigMessageUnionBytes(int doorId)
        {
            //prep message union
            OfflineLock.MessageUnion messageUnion = new OfflineLock.MessageUnion();
            // The union type is set before the config lookup, but the union is discarded if the
            // method returns null below.
            messageUnion.Type = OfflineLock.MessageUnion.Types.MessageType.MsgCustomCardConfig;
            OfflineLock.CustomCardConfigBundle cardConfig = new OfflineLock.CustomCardConfigBundle();
            var modelconfig= new OfflineLock.CustomCardConfig();
            // When no custom card config exists the method returns null before any key is fetched,
            // so callers must handle a null byte array.
            var customCardConfig = ExtendedConfigManager.GetCustomCardConfig();
            if (customCardConfig == null)
            {
                return null;
            }

            // Each of the four keys is copied only when its byte array is non-null. A missing key
            // leaves that protobuf field at its default empty value instead of failing.
            if (customCardConfig.AppWriteKeyBytes != null) modelconfig.AppWriteKey = Google.Protobuf.ByteString.CopyFrom(customCardConfig.AppWriteKeyBytes);
            if (customCardConfig.AppReadKeyBytes != null) modelconfig.AppReadKey = Google.Protobuf.ByteString.CopyFrom(customCardConfig.AppReadKeyBytes);
            if (customCardConfig.CustomIdWriteKeyBytes != null) modelconfig.CustomIdWriteKey = Google.Protobuf.ByteString.CopyFrom(customCardConfig.CustomIdWriteKeyBytes)                ;
            if (customCardConfig.CustomIdReadKeyBytes != null) modelconfig.CustomIdReadKey = Google.Protobuf.ByteString.CopyFrom(customCardConfig.CustomIdReadKeyBytes)                    ;
            cardConfig.CustomCardConfig = modelconfig;
            
            var customCardConfigSerializer = new Communication.Common.ModelConverters.CustomCardConfigSerializer();
            var serializedCustomCardMesg = customCardConfigSerializer.Serialize(cardConfig);
            // The door's ACS key is fetched only after serialization. The encrypted config becomes
            // the Bundle, as with the stimuli bundle, while the outer union stays unencrypted.
            DoorKeyManager doorKeyManager = new DoorKeyManager(DBKey);
            var acsKeyBytes=GetACSKey(doorKeyManager, doorId);
            var messageUnionEnc = Cryptography.Encrypt(serializedCustomCardMesg, acsKeyBytes);
            messageUnion.Bundle = Google.Protobuf.ByteString.CopyFrom(messageUnionEnc);
            var messageUnionSerializer = new Communication.Common.ModelConverters.MessageUnionSerializer();
            return messageUnionSerializer.Serialize(messageUnion);
        }

        /// <summary>
        /// Pushes an already built LockMessage to the controller of an offline door. For an online
        /// door it marks the tracker item ERROR and returns false. For an offline door it raises a
        /// pending door-state event, records the bundle on the tracker item, saves it and returns
        /// the SendCommands result. When the door has no controller, or the controller lookup
        /// returns null, it returns false without touching the tracker item.
        /// </summary>
        public async Task<bool> SendRemoteMessageRequestAsync(AcsController.LockMessage lockMessage, Sytaro.Business.Entities.LockMessageTrackerItem lockMessageTrackerItem, int doorId, OfflineLock.MpdRequest.Types.BundleType bundleType)
        {
            // Controllers come from the data repository factory, while doors come from the
            // removable one.
            IControllerRepository cRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            IDoorRepository dRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

            var doorZoneUnionSerializer = new Communication.Common.ModelConverters.DoorZoneUnionSerializer();
            OfflineLock.DoorZoneUnion doorZoneUnion = new OfflineLock.DoorZoneUnion
            {
                Type = OfflineLock.DoorZoneUnion.Types.DZType.Door,
                Number = (uint)doorId
            };

            Door door = dRepository.Get(doorId);
            if (door.ControllerId.HasValue)
            {
                byte[] doorZoneUnionSerialized = doorZoneUnionSerializer.Serialize(doorZoneUnion);

                Controller controller = getControllerById(door.ControllerId.Value);
                if (controller != null && door.DoorType == DoorType.Online)
                {
                    // Offline lock messages are never sent to online doors; the tracker item is
                    // failed here so it does not stay pending.
                    UpdateTrackerItemStatus(lockMessageTrackerItem, LockMessageStatus.ERROR);
                    return false;
                }
                else if (controller != null && door.DoorType == DoorType.Offline)
                {

                    //Send dscc command to the UI indicating that the door is during remote update
                    global::Models.AcsController.DoorStateChangeCommand dscc =
                        new global::Models.AcsController.DoorStateChangeCommand();
                    // The door is reported as pending before the null message check, so a
                    // null lockMessage still raises this state event but returns false.
                    dscc.State = global::Models.AcsController.DoorStateChangeCommand.Types.LockState.DscPending;
                    // The state event reports the battery state as Unknown, because only the
                    // pending lock state is being signalled here.
                    var eventArgs = base.getDoorStateEventArgs(controller.ControllerGuid, door.DoorId, dscc, DoorBatteryState.Unknown);
                    // The DscPending event is raised before the null check below. A null
                    // lockMessage therefore still shows the door as pending, but the tracker item
                    // is neither updated nor saved.
                    OnDoorStateEvent(eventArgs);

                    this.Log("Sending offline lock message command to " + controller.ControllerGuid);

                    if (lockMessage == null)
                    {
                        return false;
                    }

                    //update the item with the lock message
                    lockMessageTrackerItem.BundleItems = new List<LockMessageBundleItem>
                    {new LockMessageBundleItem(global::Models.OfflineLock.MessageUnion.Types.MessageType.RequestBundle, bundleType)};
                    // The tracker item is saved before the command goes out, so its bundle
                    // information is stored even if SendCommands then fails.
                    _lockMessageTrackingManager.AddOrUpdateItem(lockMessageTrackerItem);

                    var sender = new Func<AcsController.ControllerCommand, AcsController.ControllerCommand>(cc =>
                    {
                        cc.PushOfflineLockMessageCommand = new AcsController.PushOfflineLockMessageCommand();
                        cc.PushOfflineLockMessageCommand.LockMessage = lockMessage;
                        return cc;
                    });
                    // The SendCommands result is returned unchanged; this method does not set a
                    // SENT or ERROR status after the send.
                    return await base.SendCommands(controller, sender);
                }

                return false;
            }
            return false;
        }

        /// <summary>
        /// Builds a single-bundle LmStimuli lock message. An empty UUID is replaced with a new one
        /// and a warning is logged. The door's ACS key is read before the cache check, and the
        /// method returns null when the door has no offline DoorUpdateInfoCache.
        /// </summary>
        private AcsController.LockMessage buildOfflineLockStimuliMessage(int doorId, Guid messageUuid, AcsController.Stimuli stimuli)
        {
            if (messageUuid == Guid.Empty)
            {
                messageUuid = Guid.NewGuid();
                this.Log(new LogEntry(LoggingEventType.Warning, "Message UUID was not supplied in Lock Stimuli Message. Generating one instead."));
            }

            DoorKeyManager doorKeyManager = new DoorKeyManager(DBKey);
            byte[] acsKeyBytes = GetACSKey(doorKeyManager, doorId);

            AcsController.LockMessage lockMessage = new AcsController.LockMessage();
            List<byte[]> lockMessageBundles = new List<byte[]>();

            // Takes the first offline door cache whose Door.DoorId matches. No match yields null,
            // which SendStimuliAsync treats as an error.
            DoorUpdateInfoCache doorUpdateInfoCache = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();
            if (doorUpdateInfoCache == null)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, String.Format("Lock was not found. Cannont send stimuli {1} for door id {0}", doorId, stimuli) ));
                return null;
            }

            // Protobuf's Parser.ParseFrom throws on malformed bytes, so a corrupt cache entry
            // raises an exception rather than returning null.
            global::Models.AcsMpd.LockUpdateInfo lockUpdateInfo = global::Models.AcsMpd.LockUpdateInfo.Parser.ParseFrom(doorUpdateInfoCache.LockUpdateInfo);
            Google.Protobuf.Collections.RepeatedField<global::Models.AcsMpd.MessageUnionPackage> messageUnionPackages = lockUpdateInfo.MessageUnionPackages;
            this.Log(new LogEntry(LoggingEventType.Debug, String.Format("Sending stimuli {1} to door {0}", doorUpdateInfoCache.EntityName, stimuli) ));
            // The stimuli union is the only bundle, and it is encrypted with the key read above.
            lockMessageBundles.Add(buildLockStimuliMessageUnionBytes(stimuli, acsKeyBytes));

            //assemble lock message union list into lock bundle message
            lockMessage = buildLockMessage(doorId,
                                              messageUuid,
                                              lockMessageBundles,
                                              AcsController.LockMessage.Types.LockMessageType.LmStimuli,
                                              true);
            return lockMessage;
        }

        /// <summary>
        ///     builds the lock message to obtain the lock info
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="messageUuid"></param>
        /// <returns></returns>
        private AcsController.LockMessage buildPullLockInfoMessage(int doorId, Guid messageUuid)
        {
            if (messageUuid == Guid.Empty)
            {
                messageUuid = Guid.NewGuid();
                this.Log(new LogEntry(LoggingEventType.Warning, "Message UUID was not supplied in PullLockInfoMessage. Generating one instead."));
            }
            this.Log(new LogEntry(LoggingEventType.Debug, $" buildPullLockInfoMessage UUID {messageUuid}"));

            AcsController.LockMessage lockMessage = new AcsController.LockMessage();
            List<byte[]> lockMessageBundles = new List<byte[]>();

            DoorUpdateInfoCache doorUpdateInfoCache = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();
            if (doorUpdateInfoCache == null)
            {
                this.Log(new LogEntry(LoggingEventType.Error, String.Format("Door Update Info cache not found for id {0}", doorId) ));
                return null;
            }

            global::Models.AcsMpd.LockUpdateInfo lockUpdateInfo = global::Models.AcsMpd.LockUpdateInfo.Parser.ParseFrom(doorUpdateInfoCache.LockUpdateInfo);
            Google.Protobuf.Collections.RepeatedField<global::Models.AcsMpd.MessageUnionPackage> messageUnionPackages = lockUpdateInfo.MessageUnionPackages;
            this.Log(new LogEntry(LoggingEventType.Debug, String.Format("Getting latest lock info for door {0}", doorUpdateInfoCache.EntityName) ));
            // No key lookup is needed because the lock info request is not encrypted.
            lockMessageBundles.Add(buildLockInfoRequestMessageUnionBytes());
            this.Log(new LogEntry(LoggingEventType.Warning, $"Sending LM_GENERIC instead of LM_LOCK_CONFIG to{doorUpdateInfoCache.EntityName}"));
            //assemble lock message union list into lock bundle message
            lockMessage = buildLockMessage(doorId,
                                              messageUuid,
                                              lockMessageBundles,
                                              AcsController.LockMessage.Types.LockMessageType.LmGeneric, 
                                              true);
            return lockMessage;
        }

        /// <summary>
        ///     builds the lock message to obtain the lock audits
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="messageUuid"></param>
        /// <returns></returns>
        private AcsController.LockMessage buildPullLockAuditsMessage(int doorId, Guid messageUuid, bool includeDeleteAudits)
        {
            if (messageUuid == Guid.Empty)
            {
                messageUuid = Guid.NewGuid();
                this.Log(new LogEntry(LoggingEventType.Warning, "Message UUID was not supplied in PullLockAuditsMessage. Generating one instead."));
            }

            AcsController.LockMessage lockMessage = new AcsController.LockMessage();
            List<byte[]> lockMessageBundles = new List<byte[]>();

            DoorUpdateInfoCache doorUpdateInfoCache = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();
            if (doorUpdateInfoCache == null)
                return null;

            global::Models.AcsMpd.LockUpdateInfo lockUpdateInfo = global::Models.AcsMpd.LockUpdateInfo.Parser.ParseFrom(doorUpdateInfoCache.LockUpdateInfo);
            Google.Protobuf.Collections.RepeatedField<global::Models.AcsMpd.MessageUnionPackage> messageUnionPackages = lockUpdateInfo.MessageUnionPackages;
            this.Log(new LogEntry(LoggingEventType.Debug, String.Format("Adding Message Union for getting lock audits for door {0}", doorUpdateInfoCache.EntityName) ));
            lockMessageBundles.Add(buildLockRequestAuditsMessageUnionBytes());

            // The delete union is added after the request union, so the lock receives the audit
            // request ahead of the instruction to clear audits.
            if (includeDeleteAudits)
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"Including bundle to clear logs for doorId : {doorId} "));
                lockMessageBundles.Add(buildLockRequestDeleteAuditsMessageUnionBytes());
            }

            //assemble lock message union list into lock bundle message
            lockMessage = buildLockMessage(doorId,
                                              messageUuid,
                                              lockMessageBundles,
                                              AcsController.LockMessage.Types.LockMessageType.LmRequestAudits,
                                              true);
            return lockMessage;
        }

        /// <summary>
        ///     builds the lock message to obtain the lock info
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="messageUuid"></param>
        /// <returns></returns>
        private AcsController.LockMessage buildLockConfigMessage(int doorId, Guid messageUuid)
        {
            if (messageUuid == Guid.Empty)
            {
                messageUuid = Guid.NewGuid();
                this.Log(new LogEntry(LoggingEventType.Warning, "Message UUID was not supplied in LockConfigMessage. Generating one instead."));
            }

            AcsController.LockMessage lockMessage = new AcsController.LockMessage();
            List<byte[]> lockMessageBundles = new List<byte[]>();

            DoorUpdateInfoCache doorUpdateInfoCache = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();

            // The cached packages are already serialized unions and are sent as stored. This
            // method does not encrypt or rebuild them.
            global::Models.AcsMpd.LockUpdateInfo lockUpdateInfo = global::Models.AcsMpd.LockUpdateInfo.Parser.ParseFrom(doorUpdateInfoCache.LockUpdateInfo);
            Google.Protobuf.Collections.RepeatedField<global::Models.AcsMpd.MessageUnionPackage> messageUnionPackages = lockUpdateInfo.MessageUnionPackages;
            //add message union for remote update
            foreach (global::Models.AcsMpd.MessageUnionPackage item in messageUnionPackages)
            {
                string messageString = SerializationHelper.ByteArrayToHexString(item.MessageUnion.ToArray());
                    // Each package is deserialized only to read its Type for the debug log. The
                    // bundle added below is the original package bytes, not a re-serialized copy.
                    OfflineLock.MessageUnion tMessageUnion = new ModelConv.MessageUnionSerializer().Deserialize(item.MessageUnion.ToArray());
                OfflineLock.MessageUnion.Types.MessageType mt = tMessageUnion.Type;
                //request config and updated firmware version
                this.Log(new LogEntry(LoggingEventType.Debug, String.Format("Adding Message Union Type {0} for remote update", mt) ));
                lockMessageBundles.Add(item.MessageUnion.ToArray());
            }

            //lock config and updated firmware version
            this.Log(new LogEntry(LoggingEventType.Debug, String.Format("Adding Message Union for getting updated lock info") ));
            // Appending the lock info request after the update packages puts it at the end of the
            // message, after every cached package.
            lockMessageBundles.Add(buildLockInfoRequestMessageUnionBytes());

            //assemble lock message union list into lock bundle message
            lockMessage = buildLockMessage(doorId,
                                              messageUuid,
                                              lockMessageBundles,
                                              AcsController.LockMessage.Types.LockMessageType.LmLockConfig,
                                              true);
            return lockMessage;
        }
        #endregion
    }
}
