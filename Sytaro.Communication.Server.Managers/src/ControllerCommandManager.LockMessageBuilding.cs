/*
 * Sends door commands from the server to controllers in two ways. Online doors get a
 * ControllerCommand filled in by a lambda and passed to base.SendCommands. Offline locks get a
 * LockMessage made of serialized MessageUnion byte arrays, some encrypted with the door's ACS key,
 * which is pushed through the controller in a PushOfflineLockMessageCommand. Remote firmware, log,
 * configuration and stimuli requests register a LockMessageTrackerItem in
 * _lockMessageTrackingManager before sending, and SendRemoteMessageRequestAsync attaches the
 * bundle list to that item. Cancellation finds the tracked item by UUID to learn which door's
 * controller to address.
 */
using System;
using System.Collections.Generic;
using Sytaro.Business.Contracts;
using Sytaro.Business.Entities;
using Sytaro.Certificates;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Models.AcsController;
using Models.AcsMpd;
using Models.OfflineLock;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Communication.Common;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using DynamicData;
using Google.Protobuf;
using OneOf;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities.BaseDataEntities;
using Sytaro.Business.Managers;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Communication.Server.Managers {
	public partial class ControllerCommandManager : ControllerCommandManagerBase, ILoggable {

		/// <summary>
		/// Returns false without sending anything when no tracked message has this UUID. Otherwise
		/// it sends a cancel command to the controller assigned to that message's door. The UUID
		/// goes over the wire as Guid.ToByteArray output, which uses the .NET mixed-endian byte
		/// order rather than the textual order.
		/// </summary>
		public async Task<bool> SendCancelLockMessageAsync(Guid lockMessageUUID) {
			var lockMessage = _lockMessageTrackingManager.Items.Where(x => x.LockMessageUUID == lockMessageUUID).FirstOrDefault();
			if (lockMessage == null) {
				return false;
			}
			var controller = GetAssignedDoorController(lockMessage.DoorId);

			Func<ControllerCommand, ControllerCommand> sender = (cc) => {
				cc.CancelOfflineLockMessageCommand = new CancelOfflineLockMessageCommand();
				cc.CancelOfflineLockMessageCommand.Uuid = ByteString.CopyFrom(lockMessageUUID.ToByteArray());
				return cc;
			};

			return await base.SendCommands(controller, sender);
		}

		/// <summary>
		/// The tracker item is stored before the lock message is built or sent, so it stays in the
		/// tracker whatever the send returns.
		/// </summary>
		public async Task<bool> SendRequestRemoteUpdateFirmwareAsync(int doorId, Guid messageUuid, int firmwareId) {
			var lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.Firmware);

			LockMessage lockMessage = buildLockFirmwareMessage(doorId, messageUuid, firmwareId);
			return await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, MpdRequest.Types.BundleType.BtConfig);
		}

		/// <summary>
		/// When includeClearLogs is true, the built message carries a second union asking the lock
		/// to clear its logs in addition to reading them.
		/// </summary>
		public async Task<bool> SendRequestRemotePullLogsAsync(int doorId, Guid messageUuid, bool includeClearLogs) {
			var lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.Logs);
			LockMessage lockMessage = buildPullLockAuditsMessage(doorId, messageUuid, includeClearLogs);
			return await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, MpdRequest.Types.BundleType.BtLogs);
		}

		/// <summary>
		/// Sends only for a door with a ControllerId whose controller resolves and whose type is
		/// OnlineDoor. Every other case, offline locks included, returns false without a command.
		/// </summary>
		public async Task<bool> ResetReaderCommsAsync(int doorId, List<int> readerIds) {

			var dRepository =_removableRepositoryFactory.GetRepository<IDoorRepository>();
			var door = dRepository.Get(doorId);
			if (door.ControllerId != null) {
				DoorZoneUnionSerializer _doorZoneUnionSerializer = new DoorZoneUnionSerializer();
				DoorZoneUnion _doorZoneUnion = new DoorZoneUnion { Type = DoorZoneUnion.Types.DZType.Dz, Number = (uint)doorId };
				var doorZoneUnionSerialized = _doorZoneUnionSerializer.Serialize(_doorZoneUnion);


				Controller controller;
				// The controller lookup runs inside a CommonModelContext scope that is disposed as
				// soon as the lookup returns.
				using (new CommonModelContext()) {
					controller = getControllerById((int)door.ControllerId);
				}

				if (controller != null && door.DoorType == DoorType.OnlineDoor) {
					this.Log(new LogEntry(LoggingEventType.Information, $"Reset readers sent to online door {door.EntityName}"));
					Func<ControllerCommand, ControllerCommand> sender = (cc) => {
						cc.ResetReaderCommsCommand = new ResetReaderCommsCommand();
						// Reader ids are cast to uint in the default unchecked context, so a
						// negative id wraps, for example -1 becomes 4294967295.
						cc.ResetReaderCommsCommand.ResetReaderIds.AddRange(readerIds.Select(x => (uint)x));
						return cc;
					};
					return await base.SendCommands(controller, sender);
				}
			}

			return false;
		}

		public async Task<bool> SendRequestRemoteUpdateDoorAsync(int doorId, Guid messageUuid) {
			var lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.Configuration);
			LockMessage lockMessage = buildLockConfigMessage(doorId, messageUuid);
			return await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, MpdRequest.Types.BundleType.BtConfig);
		}

		/// <summary>
		/// Stores the new item through AddOrUpdateItem and returns the same instance, so
		/// SendRemoteMessageRequestAsync can later set its BundleItems and store it again.
		/// </summary>
		private LockMessageTrackerItem CreateNewPendingMessageTrackerItem(int doorId, Guid messageUuid, LockMessageType lockMessageType) {
			var trackerItem = new LockMessageTrackerItem(doorId, messageUuid, lockMessageType);
			_lockMessageTrackingManager.AddOrUpdateItem(trackerItem);
			return trackerItem;
		}

		/// <summary>
		/// Creates a tracker item first, even for online doors, and then branches on the door.
		/// Online doors get a DoorStateCommand directly. Offline locks get an encrypted stimuli
		/// LockMessage sent through SendRemoteMessageRequestAsync with bundle type BtHardware. The
		/// audit entry is written only when the send succeeds. A door that has a controller id but
		/// an unresolved controller, or another door type, falls through to return false.
		/// </summary>
		public async Task<bool> SendStimuliAsync(int doorId, Guid messageUuid, Stimuli stimuli) {
			bool result = false;
			var lockMessageTrackerItem = CreateNewPendingMessageTrackerItem(doorId, messageUuid, LockMessageType.Stimuli);

			var dRepository =_removableRepositoryFactory.GetRepository<IDoorRepository>();
			var door = dRepository.Get(doorId);
			if (door.ControllerId != null) {
				DoorZoneUnionSerializer _doorZoneUnionSerializer = new DoorZoneUnionSerializer();
				// The door is addressed as a DoorZoneUnion of type Dz whose Number is the door id,
				// serialized and sent as DoorNumber.
				DoorZoneUnion _doorZoneUnion = new DoorZoneUnion { Type = DoorZoneUnion.Types.DZType.Dz, Number = (uint)doorId };
				var doorZoneUnionSerialized = _doorZoneUnionSerializer.Serialize(_doorZoneUnion);


				Controller controller;
				using (new CommonModelContext()) {
					controller = getControllerById((int)door.ControllerId);
				}

				if (controller != null && door.DoorType == DoorType.OnlineDoor) {
					this.Log(new LogEntry(LoggingEventType.Information, $"Stimuli {stimuli} sent to online door {door.EntityName}"));
					Func<ControllerCommand, ControllerCommand> sender = (cc) => {
						cc.DoorStateCommand = new DoorStateCommand();
						cc.DoorStateCommand.DoorNumber = ByteString.CopyFrom(doorZoneUnionSerialized);
						cc.DoorStateCommand.Stimuli = stimuli;
						return cc;
					};

					var success = await base.SendCommands(controller, sender);
					if (success) {
						SaveStimuliAudit(door, stimuli);
					}
					return success;
				} else if (controller != null && door.DoorType == DoorType.OfflineLock) {
					this.Log(new LogEntry(LoggingEventType.Information, $"Stimuli {stimuli} sent to offine door {door.EntityName}"));
					var lockMessage = buildOfflineLockStimuliMessage(doorId, messageUuid, stimuli);
					// A null message means buildOfflineLockStimuliMessage found no offline door
					// cache for this door.
					if (lockMessage == null) {
						return false;
					}
					var success = await SendRemoteMessageRequestAsync(lockMessage, lockMessageTrackerItem, doorId, MpdRequest.Types.BundleType.BtHardware);
					if (success) {
						SaveStimuliAudit(door, stimuli);
					}
					return success;
				}
			} else {
				this.Log(new LogEntry(LoggingEventType.Warning, $"Stimuli sent to door that does not have an assigned controller "));
				result = false;
			}
			return result;

		}

		/// <summary>
		/// Maps the stimuli to an audit event code. Any stimuli not listed here, as well as
		/// StQuickUnlock, is logged as REMOTE_ADMIN_QUICK_UNLOCK.
		/// </summary>
		private void SaveStimuliAudit(Door door, Stimuli stimuli) {
			EventCode eventCode = EventCodes.REMOTE_ADMIN_QUICK_UNLOCK;
			if(stimuli == Stimuli.StQuickUnlock) {
				eventCode = EventCodes.REMOTE_ADMIN_QUICK_UNLOCK;
			}
			if(stimuli == Stimuli.StToggle) {
				eventCode = EventCodes.REMOTE_ADMIN_TOGGLE;
			}
			if(stimuli == Stimuli.StLockdownInitiated) {
				eventCode = EventCodes.REMOTE_ADMIN_LOCKDOWN_INITIATED;
			}
			if (stimuli == Stimuli.StLockdownCancelled) {
				eventCode = EventCodes.REMOTE_ADMIN_LOCKDOWN_CANCELED;
			}
			_auditLogManager.LogRemoteDoorEvent(eventCode, door);
		}

		/// <summary>
		/// Builds the stimuli union in layers: a StimuliBundle holding the converted stimuli is
		/// serialized, encrypted with the door's ACS key, placed as the Bundle of an MtLockStimuli
		/// MessageUnion, and that union is serialized again.
		/// </summary>
		private byte[] buildLockStimuliMessageUnionBytes(Stimuli stimuli, byte[] acsKeyBytes) {
			MessageUnion mu = new MessageUnion { Type = MessageUnion.Types.MessageType.MtLockStimuli };
			StimuliBundle sBundle = new StimuliBundle { Stimuli = StimuliConverter(stimuli) };
			var _mpdStimuliSerializer = new StimuliBundleSerializer();
			var mpdStimuliUnencrypted = _mpdStimuliSerializer.Serialize(sBundle);
			var mpdStimuliEncrypted = Cryptography.Encrypt(mpdStimuliUnencrypted, acsKeyBytes);
			mu.Bundle = ByteString.CopyFrom(mpdStimuliEncrypted);
			MessageUnionSerializer _messageUnionSerializer = new MessageUnionSerializer();
			return _messageUnionSerializer.Serialize(mu);
		}

		/// <summary>
		/// Builds an MtRequest union whose bundle is an MpdRequest for BtHardware at index 1.
		/// Unlike the stimuli and card-config bundles, this request is not encrypted.
		/// </summary>
		private byte[] buildLockInfoRequestMessageUnionBytes() {
			var _mpdReq = new MpdRequest();
			_mpdReq.RequestType = MpdRequest.Types.BundleType.BtHardware;
			_mpdReq.Index = 1;
			var _mu = new MessageUnion();
			_mu.Type = MessageUnion.Types.MessageType.MtRequest;
			var _mpdReqSerializer = new MpdRequestSerializer();
			_mu.Bundle = ByteString.CopyFrom(_mpdReqSerializer.Serialize(_mpdReq));
			var _messageUnionSerializer = new MessageUnionSerializer();
			return _messageUnionSerializer.Serialize(_mu);
		}

		/// <summary>
		/// Same as the hardware request but asks for BtLogs at index 1. It is the first union of
		/// every log pull.
		/// </summary>
		private byte[] buildLockRequestAuditsMessageUnionBytes() {
			var _mpdReq = new MpdRequest();
			_mpdReq.RequestType = MpdRequest.Types.BundleType.BtLogs;
			_mpdReq.Index = 1;
			var _mu = new MessageUnion();
			_mu.Type = MessageUnion.Types.MessageType.MtRequest;
			var _mpdReqSerializer = new MpdRequestSerializer();
			_mu.Bundle = ByteString.CopyFrom(_mpdReqSerializer.Serialize(_mpdReq));
			var _messageUnionSerializer = new MessageUnionSerializer();
			return _messageUnionSerializer.Serialize(_mu);
		}

		/// <summary>
		/// Holds the same BtLogs request bundle as the audit request, but the union type is MtLogs
		/// instead of MtRequest. buildPullLockAuditsMessage appends it as the clear-logs step.
		/// </summary>
		private byte[] buildLockRequestDeleteAuditsMessageUnionBytes() {
			var _mpdReq = new MpdRequest();
			_mpdReq.RequestType = MpdRequest.Types.BundleType.BtLogs;
			_mpdReq.Index = 1;
			var _mu = new MessageUnion();
			_mu.Type = MessageUnion.Types.MessageType.MtLogs;
			var _mpdReqSerializer = new MpdRequestSerializer();
			_mu.Bundle = ByteString.CopyFrom(_mpdReqSerializer.Serialize(_mpdReq));
			var _messageUnionSerializer = new MessageUnionSerializer();
			return _messageUnionSerializer.Serialize(_mu);
		}

		/// <summary>
		/// Returns null when there is no extended custom card config. Each of the four keys is
		/// copied only when its byte array is non-null, so an absent key leaves that protobuf field
		/// unset rather than empty. The serialized bundle is encrypted with the ACS key of the
		/// given door, so the result is specific to that door.
		/// </summary>
		private byte[] buildCustomCardConfigMessageUnionBytes(int doorId) {
			MessageUnion mu = new MessageUnion { Type = MessageUnion.Types.MessageType.MtCustomCardConfig };
			CustomCardConfigBundle ccBundle = new CustomCardConfigBundle();
			Models.OfflineLock.CustomCardConfig ccc = new Models.OfflineLock.CustomCardConfig();
			var cardConfig=ExtendedConfigManager.GetCustomCardConfig();
			if (cardConfig == null) return null;
			if (cardConfig.AppWriteKeyBytes != null) {
				ccc.AppWriteKey= ByteString.CopyFrom(cardConfig.AppWriteKeyBytes);
			}
			if (cardConfig.AppReadKeyBytes != null) {
				ccc.AppReadKey= ByteString.CopyFrom(cardConfig.AppReadKeyBytes);
			}
			if (cardConfig.CustomIdWriteKeyBytes != null) {
				ccc.CustomIdWriteKey= ByteString.CopyFrom(cardConfig.CustomIdWriteKeyBytes);
			}
			if (cardConfig.CustomIdReadKeyBytes != null) {
				ccc.CustomIdReadKey= ByteString.CopyFrom(cardConfig.CustomIdReadKeyBytes);
			}
			ccBundle.CustomCardConfig = ccc;

			var ccSerializer =new CustomCardConfigSerializer();
			byte[] ccBundleUnencrypted= ccSerializer.Serialize(ccBundle);
			DoorKeyManager doorKeyManager = new DoorKeyManager(DBKey, null);
			var key = GetACSKey(doorKeyManager, doorId);
			var ccBundleEncrypted = Cryptography.Encrypt(ccBundleUnencrypted, key);
			mu.Bundle = ByteString.CopyFrom(ccBundleEncrypted);
			MessageUnionSerializer _messageUnionSerializer = new MessageUnionSerializer();
			return _messageUnionSerializer.Serialize(mu);
		}

		/// <summary>
		/// Returns false for a door without a controller id, an unresolved controller, an
		/// OnlineDoor, any other door type, or a null lockMessage. For an offline lock it first
		/// raises a door-state event with LsPulsing and no battery data. That happens before the
		/// null check, so the event fires even when nothing is then sent.
		/// </summary>
		public async Task<bool> SendRemoteMessageRequestAsync(LockMessage lockMessage, LockMessageTrackerItem lockMessageTrackerItem, 
			int doorId, MpdRequest.Types.BundleType bundleType) {
			IControllerRepository cRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
			var dRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
			DoorZoneUnionSerializer _doorZoneUnionSerializer = new DoorZoneUnionSerializer();
			DoorZoneUnion _doorZoneUnion = new DoorZoneUnion { Type = DoorZoneUnion.Types.DZType.Dz, Number = (uint)doorId };

			var door = dRepository.Get(doorId);
			if (door.ControllerId != null) {
				var doorZoneUnionSerialized = _doorZoneUnionSerializer.Serialize(_doorZoneUnion);

				Controller controller;
				controller = getControllerById((int)door.ControllerId);
				if (controller != null && door.DoorType == DoorType.OnlineDoor) {
					return false;

				} else if (controller != null && door.DoorType == DoorType.OfflineLock) {

					var dscc = new DoorStateChangeCommand();
					dscc.State = DoorStateChangeCommand.Types.LockState.LsPulsing;
					DoorStateNotificationEventArgs eventArgs = getDoorStateEventArgs(controller.ControllerGuid, door.DoorId, dscc, DoorBatteryState.batteryStateNoData);
					base.OnDoorStateEvent(eventArgs);
					this.Log("Sending offline lock message command to " + controller.ControllerGuid.ToString());
					if (lockMessage == null) {
						return false;
					}
					// Any BundleItems already on the tracker are replaced by one MtRequest entry
					// of bundleType. This applies even when the message carries two unions, as a
					// log pull with clearing does.
					lockMessageTrackerItem.BundleItems = new List<LockMessageBundleItem>() { new LockMessageBundleItem(MessageUnion.Types.MessageType.MtRequest, bundleType) };
					_lockMessageTrackingManager.AddOrUpdateItem(lockMessageTrackerItem);

					Func<ControllerCommand, ControllerCommand> sender = (cc) => {
						cc.PushOfflineLockMessageCommand = new PushOfflineLockMessageCommand();
						cc.PushOfflineLockMessageCommand.LockMessage = lockMessage;
						return cc;
					};

					return await base.SendCommands(controller, sender, null);
				}
				else {
 					return false;
				}

			} else {
				return false;
			}
		}


		/// <summary>
		/// Returns null, after a warning, when no offline door cache matches the door id. Otherwise
		/// it returns an LmManifest message holding one encrypted stimuli union. The ACS key is
		/// fetched before the cache check.
		/// </summary>
		private LockMessage buildOfflineLockStimuliMessage(int doorId, Guid messageUuid, Stimuli stimuli) {
			// A generated UUID differs from the one the caller tracked. For example,
			// SendStimuliAsync called with Guid.Empty registers its tracker item under Guid.Empty,
			// while the message goes out under the new Guid.
			if (messageUuid == Guid.Empty) {
				messageUuid = Guid.NewGuid();
				this.Log(new LogEntry(LoggingEventType.Warning, $"Message UUID was not supplied in Lock Stimuli Message. Generating one instead."));
			}

			DoorKeyManager doorKeyManager = new DoorKeyManager(DBKey, null);
			var key = GetACSKey(doorKeyManager, doorId);

			LockMessage lockMessage = new LockMessage();
			List<byte[]> msgUnions = new List<byte[]>();
			// The cache entry is found by scanning every offline door cache for a matching
			// Door.DoorId. FirstOrDefault yields null when none matches.
			DoorUpdateInfoCache doorCache = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();
			if (doorCache == null) {
				this.Log(new LogEntry(LoggingEventType.Warning, $"Lock was not found. Cannont send stimuli {stimuli} for door id {doorId}"));
				return null;
			} else {
				LockUpdateInfo luInfo = LockUpdateInfo.Parser.ParseFrom(doorCache.LockUpdateInfo);
				var messages = luInfo.MessageUnionPackages;
				this.Log(new LogEntry(LoggingEventType.Debug, $"Sending stimuli {stimuli} to door {doorCache.EntityName}"));
				msgUnions.Add(buildLockStimuliMessageUnionBytes(stimuli, key));
				lockMessage = buildLockMessage(doorId, messageUuid, msgUnions, LockMessage.Types.LockMessageType.LmManifest, true);
				return lockMessage;
			}
		}

		/// <summary>
		/// Follows the same pattern as the stimuli builder, but carries an unencrypted hardware
		/// request and is typed LmGeneric. It logs a warning saying LmGeneric is used in place of a
		/// lock-config type.
		/// </summary>
		private LockMessage buildPullLockInfoMessage(int doorId, Guid messageUuid) {
			if (messageUuid == Guid.Empty) {
				messageUuid = Guid.NewGuid();
				this.Log(new LogEntry(LoggingEventType.Warning, $"Message UUID was not supplied in PullLockInfoMessage. Generating one instead."));
			}
			this.Log(new LogEntry(LoggingEventType.Debug, $" buildPullLockInfoMessage UUID {messageUuid}"));

			LockMessage lockMessage = new LockMessage();
			List<byte[]> msgUnions = new List<byte[]>();
			DoorUpdateInfoCache doorCache = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();
			if (doorCache == null) {
				this.Log(new LogEntry(LoggingEventType.Error, $"Door Update Info cache not found for id {doorId}"));
				return null;
			} else {
				LockUpdateInfo luInfo = LockUpdateInfo.Parser.ParseFrom(doorCache.LockUpdateInfo);
				var messages = luInfo.MessageUnionPackages;
				this.Log(new LogEntry(LoggingEventType.Debug, $"Getting latest lock info for door {doorCache.EntityName}"));
				msgUnions.Add(buildLockInfoRequestMessageUnionBytes());
				this.Log(new LogEntry(LoggingEventType.Warning, $"Sending LM_GENERIC instead of LM_LOCK_CONFIG to{doorCache.EntityName}"));
				lockMessage = buildLockMessage(doorId, messageUuid, msgUnions, LockMessage.Types.LockMessageType.LmGeneric, true);
				return lockMessage;
			}
		}

		/// <summary>
		/// Builds an LmLogsRequest message whose first union always asks for logs. When
		/// includeDeleteAudits is true, an MtLogs union is appended after it, so the lock sees the
		/// read request before the clear request.
		/// </summary>
		private LockMessage buildPullLockAuditsMessage(int doorId, Guid messageUuid, bool includeDeleteAudits) {
			if (messageUuid == Guid.Empty) {
				messageUuid = Guid.NewGuid();
				this.Log(new LogEntry(LoggingEventType.Warning, $"Message UUID was not supplied in PullLockAuditsMessage. Generating one instead."));
			}
			LockMessage lockMessage = new LockMessage();
			List<byte[]> msgUnions = new List<byte[]>();
			DoorUpdateInfoCache doorCache = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();
			// Unlike the other builders, a missing cache returns null without a log entry.
			// SendRemoteMessageRequestAsync then returns false for the null message.
			if (doorCache == null) return null;
			LockUpdateInfo luInfo = LockUpdateInfo.Parser.ParseFrom(doorCache.LockUpdateInfo);
			var messages = luInfo.MessageUnionPackages;

			this.Log(new LogEntry(LoggingEventType.Debug,
				$"Adding Message Union for getting lock audits for door {doorCache.EntityName}"));
			msgUnions.Add(buildLockRequestAuditsMessageUnionBytes());
			if (includeDeleteAudits) {
				this.Log(new LogEntry(LoggingEventType.Information, $"Including bundle to clear logs for doorId : {doorId} "));
				msgUnions.Add(buildLockRequestDeleteAuditsMessageUnionBytes());
			}

			lockMessage = buildLockMessage(doorId, messageUuid, msgUnions, LockMessage.Types.LockMessageType.LmLogsRequest, true);
			return lockMessage;
		}
	}
}
