/*
 * Turns controller and door data into commands and saved records. A firmware binary is cut into
 * 1024-byte chunks. Each chunk is wrapped in a FirmwareBundle inside a MessageUnion and
 * serialized, then encrypted one by one with the door's BLE key into a LockMessage addressed to
 * the door's Bluetooth address. UpdateController parses version strings, sets up or keeps
 * credentials, fills in default IO and adds or updates the controller, using DBKey to encrypt
 * credentials. Other members resolve doors from controllers or BLE addresses, fetch log files,
 * fire aux outputs and read the lock-guarded connection-time map to decide whether a HasChanges
 * reset is ignored.
 */
#region Using

using Google.Protobuf;
using Models.AcsController;
using Models.AcsMpd;
using Models.OfflineLock;
using Sytaro.Business.Entities;
using Sytaro.Business.Entities.Util;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Certificates;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Communication.Logging;
using Sytaro.Data.Contexts;
using Sytaro.Firmware.Common;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, ILoggable, IStandardControllerCommandManager
    {
        #region Fields

        /// <summary>
        /// Static, so one semaphore is shared by every instance of this manager, and its count of 1
        /// admits a single holder at a time.
        /// </summary>
        private static readonly SemaphoreSlim _auditLogBufferProcessingSemaphore = new SemaphoreSlim(1, 1);

        #endregion

        #region Protected Methods

        /// <summary>
        /// This is broken up into a separate function so that it can be useful in a CLI, or in testing
        /// </summary>
        /// <param name="doorId">the door to send to</param>
        /// <param name="messageUuid">a UUID of the job to be run with the firmware, will be shared with later commands</param>
        /// <param name="firmwareId">a firmware entity id to be loaded</param>
        /// <returns></returns>
        public LockMessage buildLockFirmwareMessage(int doorId, Guid messageUuid, int firmwareId)
        {
            // An empty UUID is replaced rather than rejected. The caller's own variable is not
            // changed, so the generated id can only be read back from the returned message's Uuid
            // field.
            if (messageUuid == Guid.Empty)
            {
                messageUuid = Guid.NewGuid();
                this.Log(new LogEntry(LoggingEventType.Error, "Message UUID was not supplied in LockFirmwareMessage. Generating one instead."));
            }

            //
            // Contains the entire transport message to be sent to door
            //
            var lockMsg = new LockMessage();
            lockMsg.LockMessageType = LockMessage.Types.LockMessageType.LmFirmware;

            //
            // a list of all the MessageUnions (the INNER messages) with the firmware bundle(s)
            // intended to be serialized before use as "secret message" piece of the lockMsg
            //
            List<byte[]> muBundleFirmwareList = new List<byte[]>();

            //
            // get firmware from repository
            //
            string firmwareVersion = "";

            // A new FirmwareManager is built for each call from the shared repository factory.
            // Firmware metadata (for the version string) and the binary content are read as two
            // separate lookups on the same id.
            FirmwareManager firmwareManager = new FirmwareManager(_dataRepositoryFactory);

            var firmware = firmwareManager.GetControllerFirmware(firmwareId);
            var firmwareBinary = firmwareManager.GetFirmwareBinary(firmwareId);

            var firmwareBytes = firmwareBinary.Content;
            int dataLength = firmwareBytes.Count();

            // Rounds up so a partial tail gets its own package, e.g. 2500 bytes gives ceil(2.44) =
            // 3 packages of 1024, 1024 and 452 bytes.
            int numPackages = (int)Math.Ceiling((double)dataLength / 1024);  //  Max of 1024 per message

            //
            // Create Firmware Message
            //

            var fb = new FirmwareBundle();
            var muSer = new MessageUnionSerializer();

            // isFirstMessage and isLastMessage become the Wipe and Process flags of each bundle.
            // isMoreMessages stops the loop once the last chunk is added.
            bool isLastMessage = false;

            bool isFirstMessage = true;

            bool isMoreMessages = true;
            // One-based chunk counter used only in log text; it always equals chunkIndex + 1
            // inside the loop.
            int controllerIndex = 0;

            int chunkIndex = 0;
            int chunkLength = 1024;
            // Each chunk gets its own buffer sized to the bytes it carries, so the last chunk is
            // only as long as the data that remains.
            byte[] firmwareChunk = new byte[chunkLength];

            // Version string in major.minor.build form, e.g. 2.7.113. It is ASCII-encoded into
            // every chunk's bundle.
            firmwareVersion = $"{firmware.VersionMajor}.{firmware.VersionMinor}.{firmware.VersionBuild}";

            fb.FirmwareVersion = Google.Protobuf.ByteString.CopyFrom(firmwareVersion, Encoding.ASCII);


            // The loop ends only when chunkIndex + 1 reaches numPackages, so it emits exactly
            // numPackages chunks in order.
            while (isMoreMessages)
            {
                controllerIndex++;
                this.Log("Adding firmware chunk - " + (chunkIndex + 1).ToString() + " of " + numPackages.ToString());

                // Set fw Chunk
                var pos = (chunkIndex * chunkLength);
                // Takes the smaller of a full chunk and what is left. For 2500 bytes the third
                // pass has pos 2048 and l = 452.
                int l = Math.Min(chunkLength, dataLength - pos);
                firmwareChunk = new byte[l];
                // Copies l bytes from offset pos of the firmware into the start of the new chunk
                // buffer.
                Buffer.BlockCopy(firmwareBytes, pos, firmwareChunk, 0, l);

                // Check for limits
                isLastMessage = ((chunkIndex + 1) == numPackages);
                if (isLastMessage)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, $"Sending last firmware bundle. Last bundle count: {controllerIndex}"));
                    isMoreMessages = false;
                }

                this.Log(new LogEntry(LoggingEventType.Information, $"Adding firmware chunk:{controllerIndex}. Chunk length:{firmwareChunk.Length}"));

                //  Add chunks to list
                var mu = createFirmwareMessageUnion(firmwareChunk, firmwareChunk.Length, firmwareVersion, isFirstMessage, isLastMessage);
            // Each chunk's MessageUnion is serialized to bytes now, and the list keeps them in
            // chunk order for the outer message.
            var mus = muSer.Serialize(mu);
            muBundleFirmwareList.Add(mus);

                chunkIndex++;
                isFirstMessage = false;
            }

            // Replaces the message created above. Transport encryption uses the default (true).
            // The result is null when the door has no Bluetooth address, and that null is returned
            // to the caller as is.
            lockMsg = buildLockMessage(doorId, messageUuid, muBundleFirmwareList, LockMessage.Types.LockMessageType.LmFirmware);

            return lockMsg;
        }

        /// <summary>
        /// Wraps one chunk in a FirmwareBundle. Wipe is set on the first chunk and Process on the
        /// last, so a firmware of 1024 bytes or less gives one bundle with both flags set.
        /// </summary>
        private MessageUnion createFirmwareMessageUnion(byte[] firmwareData, int length, string firmwareVersion, bool isFirst, bool isLast)
        {
            var msg = new FirmwareBundle();
            msg.FirmwareVersion = Google.Protobuf.ByteString.CopyFrom(firmwareVersion, Encoding.ASCII);
            msg.FirmwareUpdate = Google.Protobuf.ByteString.CopyFrom(firmwareData);
            msg.Wipe = isFirst;
            msg.Process = isLast;

            MessageUnion mu = new MessageUnion();
            mu.Type = MessageUnion.Types.MessageType.FirmwareBundle;

            // Serialize this firmware message to put in the MessageUnion
            FirmwareBundleSerializer fbSerializer = new FirmwareBundleSerializer();
            // The bundle is serialized to bytes and carried in MessageUnion.Bundle. The union
            // itself is serialized again by the caller, so the chunk is nested two levels deep.
            byte[] fbSerialized = ((BaseProtobufSerializer<FirmwareBundle>)fbSerializer).Serialize(msg);

            mu.Bundle = Google.Protobuf.ByteString.CopyFrom(fbSerialized);

            return mu;
        }

        /// <summary>
        /// Builds the outer transport message for a door. Each serialized MessageUnion is added as
        /// its own entry, in input order. When bleEncrypt is true each entry is encrypted
        /// separately with the door's BLE key, and NeedsTransportEncryption records that choice.
        /// </summary>
        private LockMessage buildLockMessage(int doorId, Guid messageUuid, IEnumerable<byte[]> serializedMessageUnionBytes, LockMessage.Types.LockMessageType lockMessageType, bool bleEncrypt = true)
        {
            // Keys are looked up through a DoorKeyManager created with DBKey. Each lookup yields
            // null when the door has no key of that type.
            var doorKeyManager = new DoorKeyManager(DBKey);
            var acsKey = GetACSKey(doorKeyManager, doorId);
            var bleKey = GetBLEKey(doorKeyManager, doorId);

            var extendedProps = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
            var onlineDoorInfo = extendedProps.Get(doorId);

            // The null test comes first, so the address count is only read when extended
            // properties exist. Either failure is logged and returns null instead of a message.
            if(onlineDoorInfo == null || onlineDoorInfo.BluetoothAddresses.Count == 0)
            {
                this.Log(new LogEntry(LoggingEventType.Failure, "Lock message failed because the door is missing a Bluetooth address!"));
                return null;
            }
            //
            // Build Outer Transport Message
            // use most up-to-date addr...
            //
            var ltm = new LockMessage()
                {
                    BluetoothAddress = onlineDoorInfo.BluetoothAddresses.FirstOrDefault() ?? "",
                    Key = ByteString.CopyFrom(bleKey),
                    NeedsTransportEncryption = bleEncrypt,
                    Uuid = ByteString.CopyFrom(messageUuid.ToByteArray()),
                    LockMessageType = lockMessageType
                };

            foreach (var smuBytes in serializedMessageUnionBytes)
            {
                if (bleEncrypt)
                {
                    // Encrypt this serialized message union, before putting it in the LockMessage
                    var mu = Cryptography.Encrypt(smuBytes, bleKey);
                    ltm.MessageUnions.Add(ByteString.CopyFrom(mu));
                }
                else
                {
                    //no encryption
                    ltm.MessageUnions.Add(ByteString.CopyFrom(smuBytes));
                }
            }

            return ltm;
        }

        /// <summary>
        /// Encrypts only the Bundle field, writing the ciphertext back into the passed
        /// MessageUnion, so the caller's object is changed. It then serializes the whole union into
        /// a MessageUnionPackage.
        /// </summary>
        private MessageUnionPackage GetMessageUnionPackage(MessageUnion mu, byte[] key)
        {
            var bundleEnc = Cryptography.Encrypt(mu.Bundle.ToByteArray(), key);

            mu.Bundle = ByteString.CopyFrom(bundleEnc);
            //Serialize again
            var mumSer = new MessageUnionPackage()
            {
                MessageUnion = ByteString.CopyFrom(mus.Serialize(mu)),
            };

            return mumSer;
        }

        // Converts Proto Stimuli to Encrypted Stimuli
        private static Models.OfflineLock.StimuliBundle.Types.StimuliOptions StimuliConverter(Models.AcsController.Stimuli acsControllerStimuli)
        {
            // Maps the eight DscVcp controller stimuli to the offline-lock option of the same
            // meaning; any other value, including unlisted ones, becomes NoStimuli.
            switch (acsControllerStimuli)
            {
                case Models.AcsController.Stimuli.DscVcpNormal:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpNormal;
                case Models.AcsController.Stimuli.DscVcpPassThrough:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpPassThrough;
                case Models.AcsController.Stimuli.DscVcpLdEnable:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpLdEnable;
                case Models.AcsController.Stimuli.DscVcpLdCancel:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpLdCancel;
                case Models.AcsController.Stimuli.DscVcpLdEnableCancel:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpLdEnableCancel;
                case Models.AcsController.Stimuli.DscVcpPassThrough2:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpPassThrough2;
                case Models.AcsController.Stimuli.DscVcpToggle2:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpToggle2;
                case Models.AcsController.Stimuli.DscVcpFirstIn:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.VcpFirstIn;
                default:
                    return Models.OfflineLock.StimuliBundle.Types.StimuliOptions.NoStimuli;
            }
        }

        /// <summary>
        /// Returns the Bundle-type key of the door: the last entry in the sequence GetDoorKeys
        /// returns, decoded by GetKeyFromDoorKey, or null when the door has none.
        /// </summary>
        private byte[] GetACSKey(DoorKeyManager dkm, int doorId)
        {
            var doorKeyType = DoorKeyType.Bundle;
            var doorKeys = dkm.GetDoorKeys(doorId, doorKeyType);
            if (doorKeys.Count() == 0)
                return null;

            return dkm.GetKeyFromDoorKey(doorKeys.Last());
        }

        /// <summary>
        /// Same lookup as GetACSKey but for the BLE key type. Its result is the key used for
        /// Bluetooth transport encryption in buildLockMessage.
        /// </summary>
        private byte[] GetBLEKey(DoorKeyManager dkm, int doorId)
        {
            var doorKeyType = DoorKeyType.BLE;
            var doorKeys = dkm.GetDoorKeys(doorId, doorKeyType);
            if (doorKeys.Count() == 0)
                return null;

            return dkm.GetKeyFromDoorKey(doorKeys.Last());
        }

        /// <summary>
        /// A ControllerId of 0 means a new controller, which must match a pending controller by
        /// ControllerGuid unless overridePending is set. Any other id updates the stored
        /// controller. Version fields are normalized first in both cases.
        /// </summary>
        public override Controller UpdateController(Controller o, bool resetCodes, bool overridePending = false)
        {
            var cRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            Controller result = null;

            o = ManageVersions(o);

            if (o.ControllerId == 0)
            {
                var pendingControllers = GetPendingControllerList();
                var pendingController = pendingControllers.Where(x => x.ControllerGuid == o.ControllerGuid).FirstOrDefault();

                if (overridePending)
                {
                    // With overridePending the incoming controller acts as its own pending entry,
                    // so the not-found check always passes and any missing key fields stay
                    // missing.
                    pendingController = o;
                }

                if (pendingController == null)
                {
                    throw new NotFoundException("New controller was not found in pending list");
                }

                Controller existingController = null;
                // Any exception from the lookup is swallowed and treated as "no existing
                // controller", so a lookup failure lets the add go ahead.
                try
                {
                    existingController = cRepository.GetByControllerGuid(o.ControllerGuid);
                }
                catch
                {
                }

                if (existingController == null)
                {
                    // If any one of Exponent, Modulus or Fingerprint is missing, all three are
                    // taken from the pending entry together, so they are never mixed from two
                    // sources.
                    if (o.Exponent == null || o.Modulus == null || o.Fingerprint == null)
                    {
                        o.Exponent = pendingController.Exponent;
                        o.Modulus = pendingController.Modulus;
                        o.Fingerprint = pendingController.Fingerprint;
                    }

                    // A new controller always gets a fresh ComCode, key code and password, and
                    // default IO if needed, before it is added and the creation is audit-logged.
                    o = GenerateNewPassword(o);
                    o = EnsureControllerHasControllerIO(o);
                    result = cRepository.Add(o);
                    _auditLogManager.LogEvent(EventCodes.CONTROLLER_CREATE, o, "");
                }
                else
                {
                    throw new Exception("Cannot save a Controller with the same ControllerGuid - " + o.ControllerGuid.ToString());
                }
            }
            else
            {
                // Without resetCodes the stored ComCode and encrypted key code and password
                // overwrite whatever the caller sent, so credentials can only change through
                // resetCodes or the empty-password check below.
                if (!resetCodes)
                {
                    var storedController = cRepository.Get(o.ControllerId);
                    o.ComCode = storedController.ComCode;
                    o.KeyCodeEnc = storedController.KeyCodeEnc;
                    o.PasswordEnc = storedController.PasswordEnc;

                    if (o.Exponent == null || o.Modulus == null || o.Fingerprint == null)
                    {
                        o.Exponent = storedController.Exponent;
                        o.Modulus = storedController.Modulus;
                        o.Fingerprint = storedController.Fingerprint;
                    }
                }
                else
                {
                    o = GenerateNewPassword(o);
                }

                try
                {
                    // Called only to test that the key code decrypts with DBKey; the value is
                    // discarded and a failure is logged, not thrown.
                    o.GetKeyCode(DBKey);
                }
                catch (Exception ex)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "GetKeyCode Failed : " + ex.Message));
                }

                // A password that decrypts to empty or whitespace gets a fresh set of codes, even
                // when resetCodes is false.
                if (string.IsNullOrWhiteSpace(o.GetPassword(DBKey)))
                {
                    o = GenerateNewPassword(o);
                }

                o = EnsureControllerHasControllerIO(o);
                result = cRepository.Update(o);
            }

            return result;
        }

        /// <summary>
        /// Fills defaults only where lists are null or empty; a non-empty input or output list is
        /// kept as it is. Defaults are REX, DPS and AUX inputs on ports 1 to 3, and three Door1
        /// outputs on ports 1 to 3 driven high for 500 ms.
        /// </summary>
        private Controller EnsureControllerHasControllerIO(Controller c)
        {
            if (c.ControllerIO == null)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "ControllerIO on " + c.Name + " is empty. Building ControllerIO... "));
                c.ControllerIO = new ControllerIO();
            }

            if (c.ControllerIO == null || c.ControllerIO.ControllerInputs == null || c.ControllerIO.ControllerInputs.Count == 0)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "Controller " + c.Name + " does not have ControllerIO Inputs defined. Setting defaults..."));
                c.ControllerIO.ControllerInputs = new List<ControllerInput>();

                c.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.REX, Port = 1 });
                c.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.DPS, Port = 2 });
                c.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.AUX, Port = 3 });
            }

            if (c.ControllerIO == null || c.ControllerIO.ControllerOutputs == null || c.ControllerIO.ControllerOutputs.Count == 0)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "Controller " + c.Name + " does not have ControllerIO Outputs defined. Setting defaults..."));
                c.ControllerIO.ControllerOutputs = new List<ControllerOutput>();

                c.ControllerIO.ControllerOutputs.Add(new ControllerOutput { OutputType = ControllerOutputTypeConfig.Door1, Port = 1, DriveTimeMillis = 500, DriveOutputHigh = true });
                c.ControllerIO.ControllerOutputs.Add(new ControllerOutput { OutputType = ControllerOutputTypeConfig.Door1, Port = 2, DriveTimeMillis = 500, DriveOutputHigh = true });
                c.ControllerIO.ControllerOutputs.Add(new ControllerOutput { OutputType = ControllerOutputTypeConfig.Door1, Port = 3, DriveTimeMillis = 500, DriveOutputHigh = true });
            }

            return c;
        }

        /// <summary>
        /// An empty or null raw version becomes "" with all parts 0. Otherwise firmware is split
        /// into three numbers and hardware into two, read from indexes 0 to 2 and 0 to 1 of the
        /// helper's list.
        /// </summary>
        private Controller ManageVersions(Controller o)
        {
            if (string.IsNullOrEmpty(o.FirmwareRawVersion))
            {
                // Manage versions for firmware
                o.FirmwareRawVersion = "";
                o.FirmwareMajorVersion = 0;
                o.FirmwareMinorVersion = 0;
                o.FirmwareBuildVersion = 0;
            }
            else
            {
                var versionNumberList = Firmware.Common.FirmwareHelper.GetVersionNumberListFromString(o.FirmwareRawVersion, 3);
                o.FirmwareMajorVersion = versionNumberList[0];
                o.FirmwareMinorVersion = versionNumberList[1];
                o.FirmwareBuildVersion = versionNumberList[2];
            }

            if (string.IsNullOrEmpty(o.HardwareRawVersion))
            {
                // Manage versions for hardware
                o.HardwareRawVersion = "";
                o.HardwareMajorVersion = 0;
                o.HardwareMinorVersion = 0;
            }
            else
            {
                var versionNumberList = Firmware.Common.FirmwareHelper.GetVersionNumberListFromString(o.HardwareRawVersion, 2);
                o.HardwareMajorVersion = versionNumberList[0];
                o.HardwareMinorVersion = versionNumberList[1];
            }

            return o;
        }

        /// <summary>
        /// Regenerates all three credentials at once. The password and the key code are stored
        /// through DBKey, and the ComCode is assigned directly.
        /// </summary>
        private Controller GenerateNewPassword(Controller o)
        {
            var rand = new Random();
            // Random.Next excludes its upper bound, so pos is 2 to 5 and 16 - pos passed below is
            // 11 to 14.
            var pos = rand.Next(2, 6);

            int passwordLength = 0;
            // A missing, unparsable or zero ControllerPasswordLength setting falls back to 14.
            // With 14 the second argument is 3; lengths of 3 or less pass 0.
            if (!Int32.TryParse(ConfigurationManager.AppSettings["ControllerPasswordLength"], out passwordLength))
            {
                passwordLength = 14;
            }

            if (passwordLength == 0)
                passwordLength = 14;

            var newPassword = PasswordHelper.GetRandomPassword(passwordLength, passwordLength > 3 ? 3 : 0, "#$_");
            //SetComCode
            o.ComCode = PasswordHelper.GetRandomPassword(16, 16 - pos, "!#?[]+-.");
            o.SetKeyCode(DBKey, PasswordHelper.GetRandomPassword(16, 16 - pos, "!#?[]+-."));
            o.SetPassword(DBKey, newPassword);

            return o;
        }

        #endregion

        #region IControllerCommandManager<IController> Members

        public override string GetControllerPassword(Guid controllerId)
        {
            return getControllerPassword(controllerId);
        }

        /// <summary>
        /// Every password request also records a CONTROLLER_CONNECTING audit event with the
        /// caller's network address, so calling this is not side-effect free.
        /// </summary>
        private string getControllerPassword(Guid controllerGuid)
        {
            var controller = GetControllerByControllerGuid(controllerGuid);
            _auditLogManager.CreateEvent(EventCodes.CONTROLLER_CONNECTING, controller.ControllerId, controller.Name, "", HelperFunctions.GetSourceNetworkAddressInformation());
            return controller.GetPassword(DBKey);
        }

        /// <summary>
        /// Returns null unless the door exists, is not flagged deleted and has a ControllerId.
        /// </summary>
        private Controller GetAssignedDoorController(int doorId)
        {
            Controller controller = null;
            var cRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            var door = doorRepository.Get(doorId);

            if (door != null && !door.DeleteFlag && door.ControllerId.HasValue)
            {
                controller = getControllerById(door.ControllerId.Value);
            }

            return controller;
        }

        /// <summary>
        /// Resolves a BLE address to a door only if the door is in this controller's offline door
        /// update caches and is not flagged deleted. 0 stands for every failure, so callers must
        /// treat 0 as "no door".
        /// </summary>
        private int GetAssignedDoorIdByAddress(Guid controllerGuid, string address)
        {
            var controller = GetControllerByControllerGuid(controllerGuid);
            var extendedProps = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
            var doorExtendedProperties = extendedProps.GetDoorExtendedPropertiesForBLEAddress(address);

            if (doorExtendedProperties != null)
            {
                var doorUpdateInfoCache = GetOfflineDoorUpdateInfoCachesForController(controller)
                    .FirstOrDefault(x => x.DoorUpdateInfoCacheId == doorExtendedProperties.DoorId);

                if (doorUpdateInfoCache != null)
                {
                    var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
                    var door = doorRepository.Get(doorUpdateInfoCache.DoorUpdateInfoCacheId);
                    if (door != null && !door.DeleteFlag)
                    {
                        return door.DoorId;
                    }

                    return 0;
                }
            }

            return 0;
        }

        private Door GetDoor(int doorId)
        {
            var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            return doorRepository.Get(doorId);
        }

        /// <summary>
        /// Uses the controller's EntityId, not its ControllerId, and returns the first online,
        /// non-deleted door. A CommonModelContext is opened for the query and disposed when the
        /// method returns.
        /// </summary>
        private Door GetOnlineDoorForController(Guid controllerGuid)
        {
            using (var context = new CommonModelContext())
            {
                var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
                var controller = GetControllerByControllerGuid(controllerGuid);
                if (controller != null)
                {
                    return doorRepository.GetDoorsWithController(context, controller.EntityId)
                        .FirstOrDefault(x => x.DoorType == Core.Enums.DoorType.Online && !x.DeleteFlag);
                }
            }

            return null;
        }

        public override void TriggerControllerDoorInfoPush(Guid controllerGuid)
        {
            // Does no push itself; it only hands the guid to
            // AddControllerGuidToOnlineDoorInfoPushPool.
            AddControllerGuidToOnlineDoorInfoPushPool(controllerGuid);
        }

        #endregion


        public override async Task<IEnumerable<LogFile>> GetLogFiles(int controllerId)
        {
            var cRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            var getLogFilesResponse = new GetLogFilesResponse();

            var controller = getControllerById(controllerId);
            if (controller != null)
            {
                this.Log("Requesting Log Files from controller: " + controller.ControllerGuid.ToString());
                // The sender only attaches an empty GetLogFilesCommand to the outgoing command
                // built by SendCommands.
                var sender = new Func<ControllerCommand, ControllerCommand>(cc =>
                {
                    cc.GetLogFilesCommand = new GetLogFilesCommand();
                    return cc;
                });

                // The receiver keeps the log files the controller answers with. A missing
                // controller or a failed send yields null.
                Func<ControllerResponse, bool> receiver = (cr =>
                {
                    if (cr.GetLogFilesResponse != null)
                        getLogFilesResponse.LogFile.AddRange(cr.GetLogFilesResponse.LogFile);
                    // Returns false after every response. Files from all responses that carry a
                    // GetLogFilesResponse are appended to one list.
                    return false;
                });

                var sendSuccess = await SendCommands(controller, sender, receiver);

                // The gathered list is copied out only if SendCommands reports success; files
                // received before a failed send are dropped.
                if (sendSuccess)
                    return getLogFilesResponse.LogFile.ToList();
            }
            return null;
        }

        #region Protected Methods

        public override bool TriggerControllerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming)
        {
            bool success = false;

            Func<Task<bool>> triggerOutput = async () =>
            {
                Controller controller = GetControllerByControllerGuid(controllerGuid);

                // Outputs are matched by Port, not by list position, so outputNumber must be a
                // configured port number.
                var Op = controller.ControllerIO.ControllerOutputs
                                .Where(x => x.Port == outputNumber)
                                .FirstOrDefault();

                if (Op is null)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"TriggerControllerAuxOutput Error: Port Number {outputNumber} not found ", null));
                    return false;
                }

                // Only the configured timing (a pulse) carries a toggle time. Keep on and turn off
                // send 0, which leaves the output in the chosen state.
                uint timeMillis = (uint)(actionAuxOutputTiming == ActionAuxOutputTiming.UseConfig ? Op.DriveTimeMillis : 0);
                // Turn off drives the opposite of the configured active level. If DriveOutputHigh
                // is true, TurnOff sends StateHigh false, while KeepOn and UseConfig send true.
                bool stateHigh = actionAuxOutputTiming == ActionAuxOutputTiming.TurnOff ? !Op.DriveOutputHigh : Op.DriveOutputHigh;
                // With the default IO (500 ms, drive high), UseConfig sends StateHigh true and
                // ToggleMillis 500, KeepOn sends true and 0, and TurnOff sends false and 0.
                OutputCommand outputCommand = new OutputCommand() { OutputId = (uint)Op.Port, StateHigh = stateHigh, ToggleMillis = timeMillis };

                this.Log($"OutputCommand: ControllerName {controller.Name} | OutputId {outputCommand.OutputId} | StateHigh {outputCommand.StateHigh} | ToggleMills {outputCommand.ToggleMillis} | ActionAuxOutputTiming {actionAuxOutputTiming}");

                SetOutputCommand setOuputCommand = new SetOutputCommand();
                setOuputCommand.OutputCommands.Add(outputCommand);
                // The result is written to the outer success variable as well as returned, because
                // the caller only waits on the task and reads that variable.
                success = await SendSetOutputCommandsToController(controllerGuid, controller, setOuputCommand);
                return success;
            };

            // Any exception, such as a missing controller or IO data, is logged and the method
            // returns false instead of throwing. Runs on the thread pool and blocks until the send ends.
            try
            {
                // Wait wraps failures in an AggregateException; the catch logs it and success
                // keeps its false value.
                Task.Run(triggerOutput).Wait();
            }

            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error,
                    $"Controller  {controllerGuid}: Action aux output failed to fire. Reason {e.StackTrace}",
                    e));
            }

            return success;
        }

        /// <summary>
        /// Returns true while the controller's last recorded connection lies within
        /// _cachedEventIgnoreWindow. Example: with a 5-minute window, a connection 3 minutes ago
        /// gives true and one 40 minutes ago gives false.
        /// </summary>
        private bool ShouldIgnoreHasChangesReset(Guid controllerGuid)
        {
            // All reads and removals on the shared connection-time map happen under a lock on the
            // map itself.
            lock (_controllerConnectionTimes)
            {
                if (_controllerConnectionTimes.TryGetValue(controllerGuid, out DateTime lastConnection))
                {
                    TimeSpan timeSinceConnection = DateTime.UtcNow - lastConnection;
                    bool shouldIgnore = timeSinceConnection < _cachedEventIgnoreWindow;
                    
                    if (shouldIgnore)
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, $"Ignoring HasChanges reset for controller {controllerGuid} - connected {timeSinceConnection.TotalMinutes:F1} minutes ago (within {_cachedEventIgnoreWindow.TotalMinutes} minute window)"));
                    }
                    
                    // Clean up old entries
                    if (timeSinceConnection > TimeSpan.FromHours(1))
                    {
                        // Entries older than an hour are pruned only when checked here; the method
                        // still returns the value computed before removal.
                        _controllerConnectionTimes.Remove(controllerGuid);
                    }
                    
                    return shouldIgnore;
                }
            }
            
            return false; // No connection record, don't ignore
        }



        #endregion
    }
}
