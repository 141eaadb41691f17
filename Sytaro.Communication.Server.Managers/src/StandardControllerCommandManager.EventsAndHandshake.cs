/*
 * Handles notifications, credential revalidation and handshake traffic for controllers in a
 * partial command manager. Door and reader state notifications are logged and forwarded to
 * DoorStateNotificationEventManager. Revalidation events either reload the whole user credential
 * cache or rebuild a single credential's card update and store it in that cache. The handshake
 * ping accepts only a controller that is already stored as trusted and offers the same RSA key;
 * unknown controllers go to a pending cache instead. Firmware/hardware reports are saved on the
 * stored controller, and push requests add the controller's guid to the pool that matches the
 * requested data.
 */
using DynamicData;
using Google.Protobuf;
using Models.AcsController;
using OneOf.Types;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Common.Server;
using DoorStateNotificationEventArgs = Sytaro.Communication.Common.Server.DoorStateNotificationEventArgs;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Repositories;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, ILoggable, IStandardControllerCommandManager
    {
        #region Events

        private void ControllerCommandManager_DoorStateChangedEvent(object sender, DoorStateNotificationEventArgs a)
        {
            // The host appears in the log only when the event, its AddressPort and a non-empty
            // host are all present; otherwise a shorter message without the host is written.
            if (a is not null && a.AddressPort is not null && !string.IsNullOrEmpty(a.AddressPort.Host))
            {
                this.Log(new LogEntry(LoggingEventType.Verbose, string.Format("DoorState changed Host:{0}| DoorId:{1}|State:{2}|DPS:{3}|REX:{4}|ENC:{5}", a.AddressPort.Host, a.DoorId, a.DoorStateChange.State, a.DoorStateChange.Dps, a.DoorStateChange.Rex, a.DoorStateChange.Enclosure)));
            }
            else
            {
                this.Log(new LogEntry(LoggingEventType.Verbose, string.Format("DoorState changed DoorId:{0}|State:{1}|DPS:{2}|REX:{3}|ENC:{4}", a.DoorId, a.DoorStateChange.State, a.DoorStateChange.Dps, a.DoorStateChange.Rex, a.DoorStateChange.Enclosure)));
            }

            // The returned task is not awaited, so the handler returns while the state change is
            // still being processed.
            Task success = DoorStateNotificationEventManager.Instance.DoorStateChangeAsync(a.DoorId, a.DoorStateChange, a.DoorBatteryState);
        }

        private void ControllerCommandManager_ControllerReaderStateChangedEvent(object sender, ControllerReaderStateNotificationEventArgs a)
        {
            // Reader state arrives per controller but is reported per door, so the controller's
            // online door supplies the DoorId; with no online door nothing is forwarded.
            Door door = GetOnlineDoorForController(a.ControllerGuid);

            if (door is not null)
            {
                this.Log("DoorReaderStates changed: door = " + door.EntityName);
                Task success = DoorStateNotificationEventManager.Instance.DoorReaderStateChangeAsync(door.DoorId, a.ReaderCommStates);
            }
            else
            {
                this.Log($"Controller with Guid {a.ControllerGuid} does not have an online door assigned and received a reader state changed event.");
            }
        }

        /// <summary>
        /// The handler is async void to fit the event signature, so the event raiser cannot catch
        /// its exceptions; the catch-all keeps any failure inside this method and only logs it.
        /// </summary>
        private async void OnStaleCredentialsDetected(object? sender, StaleCredentialsEventArgs e)
        {
            try
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"Handling stale credentials event for door {e.DoorName} (ID: {e.DoorId})"));

                // Invalidate the revalidation cache since revalidation settings have changed
                RevalidationDateCache.InvalidateCache();

                // Requery the cache to include newly relevant credentials (cache handles adding new ones)
                await _userCredentialInfoCacheManager.InitializeAsync();

                this.Log(new LogEntry(LoggingEventType.Information, "Successfully triggered credential cache reload - all credentials marked as changed to force update to all controllers"));
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Error handling stale credentials event: {ex.Message}", ex));
            }
        }

        /// <summary>
        /// Works like the stale-credentials handler, but refreshes one credential instead of
        /// reloading the whole cache.
        /// </summary>
        private async void OnSingleCredentialRevalidation(object? sender, SingleCredentialRevalidationEventArgs e)
        {
            try
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"Handling single credential revalidation event for CredentialId: {e.CredentialId} from door {e.DoorName} (ID: {e.DoorId})"));

                // Update the single credential in cache and get its new revalidation date
                await UpdateSingleCredentialInCache(e.CredentialId, e.CryptoCredentialId);

                this.Log(new LogEntry(LoggingEventType.Information, "Successfully updated single credential in cache and triggered push to controllers"));
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Error handling single credential revalidation event: {ex.Message}", ex));
            }
        }

        /// <summary>
        /// Resolves which credential to refresh, rebuilds its card update and writes it to the
        /// credential cache; every failure is logged and swallowed, so callers never see an
        /// exception from here.
        /// </summary>
        private async Task UpdateSingleCredentialInCache(int credentialId, byte[]? cryptoCredentialId)
        {
            try
            {
                // If we only have a CryptoCredentialId, we need to find the CredentialId
                if (credentialId == 0 && cryptoCredentialId != null)
                {
                    var credential = _credentialService.GetCredentialByCryptoCredentialId(cryptoCredentialId);
                    if (credential == null)
                    {
                        // BitConverter.ToString writes the bytes as hyphen-separated hex pairs,
                        // e.g. {0x0A, 0xFF} becomes "0A-FF".
                        this.Log(new LogEntry(LoggingEventType.Warning, $"Could not find credential by CryptoCredentialId: {BitConverter.ToString(cryptoCredentialId)}"));
                        return;
                    }
                    credentialId = credential.CredentialId;
                }

                if (credentialId == 0)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, "No valid credentialId provided for cache update"));
                    return;
                }

                // Get the updated CardUpdates object with new revalidation date
                var timeScheduleCache = _cardService.BuildTimeScheduleCache();
                var newCardUpdate = _cardService.BuildCardUpdates(credentialId, timeScheduleCache);

                if (newCardUpdate != null)
                {
                    // Mark as changed to force a push to controllers
                    newCardUpdate.HasChanges = true;

                    // Update the cache with this single credential
                    _userCredentialInfoCacheManager.UpdateSingleCredentialInCache(newCardUpdate);

                    this.Log(new LogEntry(LoggingEventType.Information, $"Updated credential {credentialId} in cache with new revalidation date: {newCardUpdate.RevalidationDate:yyyy-MM-dd HH:mm:ss}"));
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, $"Failed to rebuild credential {credentialId} for cache update"));
                }
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Error updating single credential in cache: {ex.Message}", ex));
            }
        }

        /// <summary>
        /// Returns true only when a stored controller is marked trusted and its fingerprint,
        /// exponent and modulus each match the offered key byte for byte; every other path returns
        /// false.
        /// </summary>
        protected override bool HandshakePingCommand(Guid controllerGuid, HandshakePingCommand hpc)
        {
            HandshakePingResponse hpr = new HandshakePingResponse();
            hpr.Trusted = false;

            if (hpc is not null)
            {
                // The protobuf ByteStrings are turned into byte arrays so they can be stored on a
                // new Controller and compared with SequenceEqual.
                var fingerprint = hpc.RsaPublicKey.Fingerprint.ToByteArray();
                var exponent = hpc.RsaPublicKey.Exponent.ToByteArray();
                var modulus = hpc.RsaPublicKey.Modulus.ToByteArray();

                // The hex fingerprint is only used in the log messages below.
                var fingerprintString = SerializationHelper.ByteArrayToHexString(fingerprint);

                var macAddress = string.Empty;

                Controller controller = null;
                try
                {
                    controller = GetControllerByControllerGuid(controllerGuid);

                    // Get the MACAddress for the ip address
                    try
                    {
                        // A failed MAC lookup is ignored and leaves macAddress as an empty string,
                        // so the handshake goes on without it.
                        macAddress = NetworkHelper.PingDeviceForMacAddressString(hpc.Host);
                    }
                    catch (Exception arpException)
                    {
                    }

                    // A controller the server does not know is recorded as untrusted in the
                    // pending cache with its offered key and address, and the ping is rejected, so
                    // a first handshake never succeeds.
                    if (controller is null)
                    {
                        // Create the new controller
                        controller = new Controller
                        {
                            ControllerGuid = controllerGuid,
                            Exponent = exponent,
                            Modulus = modulus,
                            Fingerprint = fingerprint,
                            IsTrusted = false,
                            Host = hpc.Host,
                            Port = hpc.Port,
                            MACAddress = macAddress
                        };
                        _pendingControllerCache.AddOrUpdate(controller);
                        return false;
                    }
                    else
                    {
                        // Check to see if the controller has a password, if not generate one
                        if (string.IsNullOrWhiteSpace(controller.Password))
                        {
                            this.Log(new LogEntry(LoggingEventType.Error, string.Format("Controller {0} has an empty password!", controller.Name)));
                            var updatedController = UpdateController(controller, false, false);
                            if (string.IsNullOrWhiteSpace(updatedController.Password))
                            {
                                this.Log(new LogEntry(LoggingEventType.Error, string.Format("Controller {0} STILL has an empty password!", controller.Name)));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the controller lookup or update rejects the handshake.
                    return false;
                }

                // Both conditions are needed: a trusted controller that presents a different key
                // falls through to the "don't trust" log and returns false.
                if (controller is not null && controller.IsTrusted)
                {
                    // Server does know this controller's public key
                    if ((controller.Fingerprint.SequenceEqual(fingerprint)) &&
                        (controller.Exponent.SequenceEqual(exponent)) &&
                        (controller.Modulus.SequenceEqual(modulus)))
                    {
                        this.Log($"The controller with fingerprint {fingerprintString} is trusted, allow key sharing.");
                        return true;
                    }
                }

                this.Log($"We don't trust controller with fingerprint {fingerprintString} yet.");
            }

            return false;
        }

        [Obsolete]
        private async Task<bool> sendOpenCommand(Controller controller)
        {
            this.Log("Sending open command to " + controller.ControllerGuid.ToString());

            var doorZoneUnion = new Models.OfflineLock.DoorZoneUnion()
            {
                Type = Models.OfflineLock.DoorZoneUnion.Types.DZType.Door,
                Number = 1
            };

            // SendCommands passes in a ControllerCommand; this delegate fills its DoorStateCommand
            // and hands the same object back.
            Func<ControllerCommand, ControllerCommand> sender = cc =>
            {
                cc.DoorStateCommand = new DoorStateCommand();
                // The door is identified by a serialized DoorZoneUnion of type Door, number 1, not
                // by a plain integer.
                cc.DoorStateCommand.DoorNumber = doorZoneUnion.ToByteString();
                cc.DoorStateCommand.Locked = false;
                // Locked false means unlock, and Persist false sets that unlocked state without
                // making it persist.
                cc.DoorStateCommand.Persist = false;
                return cc;
            };

            return await SendCommands(controller, sender);
        }

        /// <summary>
        /// Saved is set true only when the controller exists and UpdateController returns without
        /// throwing. An unknown guid or an exception leaves Saved at its default false, and the
        /// response is still returned.
        /// </summary>
        protected override SetFirmwareHardwareVersionResponse SetFirmwareHardwareVersionCommand(Guid controllerGuid, SetFirmwareHardwareVersionCommand sfhvc)
        {
            SetFirmwareHardwareVersionResponse sfhvr = new SetFirmwareHardwareVersionResponse();
            try
            {
                var controller = GetControllerByControllerGuid(controllerGuid);

                if (controller != null)
                {
                    // The raw version values from the controller are stored unchanged before the
                    // controller is saved with UpdateController.
                    controller.FirmwareRawVersion = sfhvc.FirmwareVersion;
                    controller.HardwareRawVersion = sfhvc.HardwareVersion;

                    controller = UpdateController(controller, false, false);
                    sfhvr.Saved = true;
                }
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Controller: Set Firmware Hardware Version failure", ex));
            }

            return sfhvr;
        }

        /// <summary>
        /// Each recognised request kind adds the controller's guid to the matching push pool. Any
        /// other request value adds nothing, yet the response still reports Success.
        /// </summary>
        protected override RequestPushResponse RequestPushCommand(Guid controllerGuid, RequestPushCommand command)
        {
            if (command.Request is global::Models.AcsController.RequestPushCommand.Types.Request.CredentialInfoUpdate)
            {
                this.Log("RequestPushCommand - REQUEST_CREDENTIAL_INFO_UPDATE");
                AddControllerGuidToCredentialInfoPushPool(controllerGuid);
            }
            else if (command.Request is global::Models.AcsController.RequestPushCommand.Types.Request.DoorInfoUpdate)
            {
                this.Log("RequestPushCommand - REQUEST_DOOR_INFO_UPDATE");
                AddControllerGuidToOnlineDoorInfoPushPool(controllerGuid);
            }
            else if (command.Request is global::Models.AcsController.RequestPushCommand.Types.Request.ConnectorConfig)
            {
                this.Log("RequestPushCommand - REQUEST_CONNECTOR_CONFIG");
                AddControllerGuidToConfigureConnectorsPool(controllerGuid);
            }

            var response = new RequestPushResponse()
            {
                Response = RequestPushResponse.Types.Response.Success
            };

            return response;
        }

        #endregion //Events
    }
}
