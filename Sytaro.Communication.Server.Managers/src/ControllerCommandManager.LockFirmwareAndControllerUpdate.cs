using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Security;
using Google.Protobuf;
using Google.Protobuf.Collections;

using Models.AcsController;
using Models.AcsMpd;
using Models.OfflineLock;
using AcsController = Models.AcsController;
using OfflineLock = Models.OfflineLock;

using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;

using Sytaro.Certificates;

using Sytaro.Communication.Common;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Servers.Entities;
using Sytaro.Communication.Entities;
using Sytaro.Communication.Entities.MultipartEntities;
using Sytaro.Communication.Logging;

using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Enums;

using Sytaro.Data.Contexts;

using Sytaro.Repositories.Interfaces;

using Sytaro.Firmware.Common;
using Sytaro.Communication.Server.Entities;

namespace Sytaro.Communication.Server.Managers
{
    /// <summary>
    /// Manager class for handling all Server->Controller messages
    /// </summary>
    public partial class ControllerCommandManager : ControllerCommandManagerBase, ILoggable
    {
        #region Fields

        /// <summary>
        /// Builds the \"LockMessage\" that is sent with the contained \"OfflineLock.ProtocolBundle\"."
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="messageUuid"></param>
        /// <returns></returns>
        private LockMessage buildLockConfigMessage(int doorId, Guid messageUuid)
        {
            //NOTE: LOCK UUID must stay consistent between tablet and controller
            //so, tablet must send a LockMessage with a uuid that is equal ACSServer lock message uuid
            //serializing tutorial: https://developers.google.com/protocol-buffers/docs/csharptutorial
            if (messageUuid == Guid.Empty)
            {
                // Sanity check -- tablet and controller would really like to have a message id for log tracking purposes
                messageUuid = Guid.NewGuid();
                // The generated UUID is returned inside the message, so the caller must take it
                // from the result if it needs to correlate.
                Log(new LogEntry(LoggingEventType.WARNING, "Message UUID was not supplied in LockConfigMessage. Generating one instead."));
            }

            LockMessage lockMessage = new LockMessage();


            List<byte[]> serializedLockConfigContent = new List<byte[]>();

            //there should be only one LockConfig per door, so just take first
            DoorUpdateInfoCache doorUpdate = _doorUpdateInfoCacheRepository.GetOfflineDoorCaches().Where(x => x.Door.DoorId == doorId).FirstOrDefault();

            //deserialize the LockUpdateInfo object from the door update
            LockUpdateInfo lui = LockUpdateInfo.Parser.ParseFrom(doorUpdate.LockUpdateInfo);
            RepeatedField<MessageUnionPackage> mups = lui.MessageUnionPackages;

            foreach (MessageUnionPackage mup in mups)
            {
                // hexContent is computed but not used.
                string hexContent = SerializationHelper.ByteArrayToHexString(mup.MessageUnion.ToArray());
                MessageUnion mU = new MessageUnionSerializer().Deserialize(mup.MessageUnion.ToArray());
                MessageUnion.Types.MessageType messageType = mU.Type;

                // Unknown-type unions are dropped from the update. Only recognised types are
                // passed on.
                if (messageType != MessageUnion.Types.MessageType.Unknown)
                {
                    Log(new LogEntry(LoggingEventType.INFORMATION, String.Format("Adding Message Union Type {0} for remote update", messageType)));
                    serializedLockConfigContent.Add(mup.MessageUnion.ToArray());
                }
            }

            Log(new LogEntry(LoggingEventType.INFORMATION, String.Format("Adding Message Union for getting updated lock info")));
            // A lock-info request always goes last, so once the config is applied the lock reports
            // its updated state.
            serializedLockConfigContent.Add(buildLockInfoRequestMessageUnionBytes());

            // buildLockMessage returns null when the door has no Bluetooth address, and that null
            // is returned as is.
            lockMessage = buildLockMessage(doorId, messageUuid, serializedLockConfigContent, LockMessage.Types.LockMessageType.Config);

            return lockMessage;
        }

        /// <summary>
        /// This builds the \"LockMessage\" that is sent that contains the \"FirmwareBundle\" list."
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="messageUuid"></param>
        /// <param name="firmwareId"></param>
        /// <returns>LockMessage to be sent to the controller</returns>
        public LockMessage buildLockFirmwareMessage(int doorId, Guid messageUuid, int firmwareId)
        {
            //NOTE: LOCK UUID must stay consistent between tablet and controller
            //so, tablet must send a LockMessage with a uuid that is equal ACSServer lock message uuid
            //serializing tutorial: https://developers.google.com/protocol-buffers/docs/csharptutorial
            if (messageUuid == Guid.Empty)
            {
                // Sanity check -- tablet and controller would really like to have a message id for log tracking purposes
                messageUuid = Guid.NewGuid();
                Log(new LogEntry(LoggingEventType.WARNING, "Message UUID was not supplied in LockFirmwareMessage. Generating one instead."));
            }
            LockMessage lockMessage = new LockMessage();
            // This assignment is overwritten when lockMessage is replaced by the result of
            // buildLockMessage.
            lockMessage.LockMessageType = LockMessage.Types.LockMessageType.Firmware;

            List<byte[]> serializedLockFirmwareContent = new List<byte[]>();

            string versionString = "";
            

            var fwm = new FirmwareManager(_dataRepositoryFactory);
            var firmware = fwm.GetControllerFirmware(firmwareId);
            var fwBinaryMedia = fwm.GetFirmwareBinary(firmwareId);
            var fwBytes = (byte[])fwBinaryMedia.Content;

            var count = fwBytes.Count();

            // Number of 1024-byte chunks, rounded up: a 2500-byte image gives 3 chunks (1024,
            // 1024, 452). An empty image gives 0 chunks, yet the loop below still runs once.
            var chunkCount = (int)Math.Ceiling(count / (double)1024);
            // This bundle only carries the version string. The bundles that are sent are built per
            // chunk in createFirmwareMessageUnion.
            FirmwareBundle firmwareBundle = new FirmwareBundle();
            var mus = new MessageUnionSerializer();

            var isLast = false;
            var isFirst = true;
            var doIteration = true;

            var iteration = 0;
            var chunkIndex = 0;

            // One buffer is reused for every chunk. Each chunk copies into its start, so bytes
            // past chunkSize still hold data from the previous chunk.
            var bytes = new byte[1024];


            versionString = string.Format("{0}.{1}.{2}", firmware.VersionMajor, firmware.VersionMinor, firmware.VersionBuild);
            // Versions are sent as ASCII "major.minor.build", for example "2.4.17".
            firmwareBundle.FirmwareVersion = ByteString.CopyFrom(versionString, Encoding.ASCII);

            while (doIteration)
            {
                iteration++;
                Log("Adding firmware chunk - " + (chunkIndex + 1 ) + " of " + chunkCount);
                // Byte offset of this chunk in the image. Chunk index 2 starts at 2048.
                var numBytes = chunkIndex * 1024;
                // The final chunk may be shorter than 1024. For 2500 bytes the third chunk copies
                // 2500 - 2048 = 452 bytes.
                var chunkSize = Math.Min(1024, count - numBytes);
                System.Buffer.BlockCopy(fwBytes, numBytes, bytes, 0, chunkSize);

                // The loop ends when the chunk just built is the last one. The check runs after
                // the copy, so the last chunk is still added before the loop stops.
                isLast = (chunkIndex + 1) == (chunkCount);

                if (isLast) { 
                    Log(new LogEntry(LoggingEventType.INFORMATION, $"Sending last firmware bundle. Last bundle count: {iteration}"));
                    doIteration = false;
                }

                
                Log(new LogEntry(LoggingEventType.INFORMATION, $"Adding firmware chunk:{iteration}. Chunk length:{bytes.Length}"));

                // Only the first chunkSize bytes of the buffer are passed as the chunk. isFirst is true
                // only on the first pass and isLast only on the final one, so the lock gets
                // exactly one wipe flag and one process flag.
                MessageUnion firmwareMessageUnion = createFirmwareMessageUnion(bytes, chunkSize, versionString, isFirst, isLast);
                byte[] serializedMessageUnionBytes = mus.Serialize(firmwareMessageUnion);
                serializedLockFirmwareContent.Add(serializedMessageUnionBytes);
                chunkIndex++;
                // After the first chunk, no later chunk may carry the wipe flag.
                isFirst = false;
                
            }

            lockMessage = buildLockMessage(doorId, messageUuid, serializedLockFirmwareContent, LockMessage.Types.LockMessageType.Firmware);

            return lockMessage;
        }

        /// <summary>
        /// Builds the google protobuffer MessageUnion  object containing the AcsBleFirmware.FirmwareBundle object
        /// </summary>
        /// <param name="firmwareData"></param>
        /// <param name="length"></param>
        /// <param name="firmwareVersion"></param>
        /// <param name="isFirst"></param>
        /// <param name="isLast"></param>
        /// <returns></returns>
        private MessageUnion createFirmwareMessageUnion(byte[] firmwareData, int length, string firmwareVersion, bool isFirst, bool isLast)
        {
            //This builds the FirmwareBundle object that is contained within the \"MessageUnion.bundle\" field
            var firmwareBundle = new FirmwareBundle();

            firmwareBundle.FirmwareVersion = ByteString.CopyFrom(firmwareVersion, System.Text.Encoding.ASCII);
            firmwareBundle.FirmwareUpdate = ByteString.CopyFrom(firmwareData, 0, length);
            // Wipe and Process are driven only by the chunk's position in the sequence. A
            // single-chunk image sets both on the same bundle.
            firmwareBundle.Wipe = isFirst; //boolean wipe data on the controller before receiving firmware, should be the first item we send when updating
            firmwareBundle.Process = isLast; //boolean for to signal end of firmware, and signal to controller to overwrite Main microprocessor with new firmware

            //This is the MessageUnion that holds FirmwareBundle which actually contains the firmware
            var mUnion = new MessageUnion();
            mUnion.Type = MessageUnion.Types.MessageType.Firmwarebundle;
            var firmwareBundleSerializer = new FirmwareBundleSerializer();
            byte[] serialized = firmwareBundleSerializer.Serialize(firmwareBundle);
            // The FirmwareBundle travels serialized inside the MessageUnion Bundle field, tagged
            // with the Firmwarebundle type so the receiver knows how to parse it.
            mUnion.Bundle = ByteString.CopyFrom(serialized);

            return mUnion;
        }

        /// <summary>
        /// Builds the \"OfflineLock.LockMessage\" that is sent with the contained \"OfflineLock.ProtocolBundle\"."
        /// </summary>
        /// <param name="doorId"></param>
        /// <param name="messageUuid"></param>
        /// <param name="serializedMessageUnionBytes"></param>
        /// <param name="bleEncrypt"></param>
        /// <returns>LockMessage object.</returns>
        private LockMessage buildLockMessage(int doorId, Guid messageUuid, IEnumerable<byte[]> serializedMessageUnionBytes, LockMessage.Types.LockMessageType lockMessageType, bool bleEncrypt = true)
        {
            //Retrieve the lock configuration info for this door
            DoorKeyManager dkm = new DoorKeyManager(DBKey, null);
            // The ACS key is fetched here, but only the Bluetooth key below is used to build the
            // message.
            byte[] ACSkey = GetACSKey(dkm, doorId);
            byte[] key = GetBLEKey(dkm, doorId);

            //Grab Bluetooth address out of Door Extended Properties
            var dxpRepo = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
            var doorXP = dxpRepo.Get(doorId);

            // Without a Bluetooth address the lock cannot be reached, so callers get null instead
            // of a message and must handle it.
            if (doorXP == null || doorXP.BluetoothAddresses.Count == 0)
            {
                Log(new LogEntry(LoggingEventType.ERROR, "Lock message failed because the door is missing a Bluetooth address!"));
                return null;
            }

            LockMessage lockMessage = new LockMessage();

            // Only the first Bluetooth address of the door is used.
            lockMessage.BluetoothAddress = doorXP.BluetoothAddresses.FirstOrDefault() ?? "";
            // If the door has no Bluetooth key, GetBLEKey returns null, and this line and the
            // encryption below receive that null.
            lockMessage.Key = ByteString.CopyFrom(key);
            lockMessage.NeedsTransportEncryption = bleEncrypt;
            // The UUID goes out as the Guid's 16-byte array, so the tablet and controller must use
            // this same byte form to match messages.
            lockMessage.Uuid = ByteString.CopyFrom(messageUuid.ToByteArray());
            lockMessage.LockMessageType = lockMessageType;

            //Message.Contents are the serialized MessageUnions with the commands embedded (like, UnlatchBolt"
            //finally, Message can only contain one MessageUnion, so add serialized commands to MessageUnion contents
            foreach (var c in serializedMessageUnionBytes)
            {
                // Each serialized MessageUnion is encrypted on its own with the door's Bluetooth
                // key, in input order, and becomes one entry in MessageUnions.
                if (bleEncrypt)
                {
                    byte[] encrypted = Cryptography.Encrypt(c, key);
                    lockMessage.MessageUnions.Add(ByteString.CopyFrom(encrypted));
                }
                else
                {
                    lockMessage.MessageUnions.Add(ByteString.CopyFrom(c));
                }
            }

            return lockMessage;
        }

        /// <summary>
        /// This builds the \"AcsMpd.MessageUnionPackage\"."
        /// </summary>
        /// <param name="mu"></param>
        /// <param name="key"></param>
        /// <returns>MessageUnionPackage to be sent to the controller</returns>
        private MessageUnionPackage GetMessageUnionPackage(MessageUnion mu, byte[] key)
        {
            // Only the Bundle payload is encrypted. The MessageUnion wrapper and its Type stay
            // readable after serialization.
            var encMu = Cryptography.Encrypt(mu.Bundle.ToByteArray(), key);
            // This changes the caller's MessageUnion in place, so after this call its Bundle holds
            // ciphertext.
            mu.Bundle = ByteString.CopyFrom(encMu);

            var mup = new MessageUnionPackage
            {
                MessageUnion = ByteString.CopyFrom(mus.Serialize(mu)),
            };

            return mup;
        }

        /// <summary>
        /// Converts an AcsController.Stimuli could to an OfflineLock.StimuliOptions value
        /// </summary>
        /// <param name="acsControllerStimuli"></param>
        /// <returns></returns>
        private static OfflineLock.StimuliBundle.Types.StimuliOptions StimuliConverter(AcsController.Stimuli acsControllerStimuli)
        {
            switch (acsControllerStimuli)
            {
                case AcsController.Stimuli.Constant:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.Constant;
                case AcsController.Stimuli.Flashing:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.Flashing;
                case AcsController.Stimuli.BeginDelay:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.BeginDelay;
                case AcsController.Stimuli.FinalDelay:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.FinalDelay;
                // Timeout has no counterpart of its own and is sent as FinalDelay.
                case AcsController.Stimuli.Timeout:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.FinalDelay;
                case AcsController.Stimuli.Patterned:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.Patterned;
                case AcsController.Stimuli.ClearDisplay:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.ClearDisplay;
                case AcsController.Stimuli.Advisory:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.Advisory;
                // Any stimulus not listed, including values added later, falls back to NoStim.
                default:
                    return OfflineLock.StimuliBundle.Types.StimuliOptions.NoStim;
            }
        }

        private byte[] GetACSKey(DoorKeyManager dkm, int doorId)
        {
            var dkt = DoorKeyType.ACS;
            // When a door has several keys of this type, the last one returned is used. Keys are
            // ACS type here and Bluetooth type in GetBLEKey.
            var dks = dkm.GetDoorKeys(doorId, dkt);
            var count = dks.Count();
            // No key gives null, not an empty array.
            if (count == 0)
            {
                return null;
            }
            return dkm.GetKeyFromDoorKey(dks.Last());
        }

        private byte[] GetBLEKey(DoorKeyManager dkm, int doorId)
        {
            var dkt = DoorKeyType.Bluetooth;
            var dks = dkm.GetDoorKeys(doorId, dkt);

            var count = dks.Count();
            if (count == 0)
            {
                return null;
            }
            return dkm.GetKeyFromDoorKey(dks.Last());
        }

        #endregion

        #region Command Sending Methods

        //currently, do not get timeout exception here, since time out logic does not place here
        public override async Task<IEnumerable<LogFile>> GetLogFiles(int controllerId)
        {
            IControllerRepository cRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            GetLogFilesResponse getLogFilesResponse = new GetLogFilesResponse();
            Controller controller = getControllerById(controllerId);

            if (controller != null)
            {
                Log("Requesting Log Files from controller: " + controller.ControllerGuid.ToString());

                Func<ControllerCommand, ControllerCommand> sender = cc =>
                {
                    cc.GetLogFilesCommand = new GetLogFilesCommand
                    {

                    };
                    return cc;
                };

                Func<ControllerResponse, bool> receiver = cr =>
                {
                    // Every branch returns false, so a response is never asked to be retried. Only
                    // an Accepted response stores the file list.
                    if (cr?.GetLogFilesResponse?.Response == GetLogFilesResponse.Types.Response.Accepted)
                    {
                        getLogFilesResponse = cr.GetLogFilesResponse;
                        var x = getLogFilesResponse.LogFile.ToList();
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                };

                bool sendSuccess = await SendCommands(controller, sender, receiver);

                // If the send succeeds with no Accepted response, the list comes from the empty
                // GetLogFilesResponse made above. A missing controller or a failed send returns
                // null.
                if (sendSuccess)
                {
                    return getLogFilesResponse.LogFile.ToList();
                }
            }

            return null;
        }

        //uses list of PendingLockMessage objects, which stores guid and time to track the time out of the message
        //at the end, removes pending lock messages from the list
        private async Task<bool> PushOfflineLockMessageCommandAsync(Guid controllerGuid)
        {
            var key = new byte[] { };
            RepeatedField<MessageUnionPackage> mups = null;

            var controller = GetControllerByControllerGuid(controllerGuid);

            // See if we need to push anything to this controller ... 
            var iddssList = GetOfflineDoorUpdateInfoCachesForController(controller);

            bool isDoor = false;

            if (iddssList != null && iddssList.Count() > 0)
            {
                foreach (var item in iddssList)
                {
                    Log($"Processing OnlineDoorInfoItem[{item.DoorUpdateInfoCacheId}]");

                    var di = DoorInfo.Parser.ParseFrom(item.DoorInfo);
                    var lui = LockUpdateInfo.Parser.ParseFrom(item.LockUpdateInfo);
                    var fui = FirmwareUpdateInfo.Parser.ParseFrom(item.FirmwareUpdateInfo);
                    var cui = ControllerUpdateInfo.Parser.ParseFrom(item.ControllerUpdateInfo);

                    // Key and isDoor are overwritten on each cache item, so the values sent come
                    // from the item where the loop broke, or from the last item if none had
                    // packages.
                    key = di.Key.ToArray();

                    isDoor = di.IsDoor;

                    Log($"Processing Door Systems: IsDoor = {di.IsDoor}, KeyCount = {di.CredentialKeys.Count}.");

                    // Lock update packages win over firmware packages, and the first cache item
                    // that has either ends the search. Only one set of packages is pushed per
                    // call.
                    if (lui.MessageUnionPackages.Count > 0)
                    {
                        mups = lui.MessageUnionPackages;
                        break;
                    }

                    if (fui.MessageUnionPackages.Count > 0)
                    {
                        mups = fui.MessageUnionPackages;
                        break;
                    }
                }
            }
            else
            {
                Log($"There were no door info records to process @ {controllerGuid}");
            }

            int failedAttempts = 0;
            int maxFailedAttemptsCount = 0;

            // A missing, unparsable or below-1 setting falls back to 5 attempts.
            int.TryParse(ConfigurationManager.AppSettings["OnlineDoorInfoSendMaxFailedAttemptsCount"], out maxFailedAttemptsCount);
            if (maxFailedAttemptsCount < 1)
            {
                maxFailedAttemptsCount = 5;
            }

            bool stopped = false;
            Func<ControllerCommand, ControllerCommand> sender = cc =>
            {
                cc.PushDoorInfoCommand = new PushDoorInfoCommand
                {
                    IsDoor = isDoor,
                    Key = ByteString.CopyFrom(key),
                };


                if (mups != null && mups.Count > 0)
                {
                    foreach (var mup in mups)
                    {
                        cc.PushDoorInfoCommand.MessageUnions.Add(mup.MessageUnion);
                    }
                }

                return cc;
            };

            Func<ControllerResponse, bool> receiver = (cr) =>
            {
                // Returning true from the receiver asks SendCommands to send again. Only Rejected
                // does so, and only until maxFailedAttemptsCount rejections have arrived.
                if (cr?.PushCredentialInfoResponse?.Response == PushCredentialInfoResponse.Types.Response.Accepted)
                {
                    return false;
                }
                else if (cr?.PushCredentialInfoResponse?.Response == PushCredentialInfoResponse.Types.Response.Rejected)
                {
                    Log("   OnlineDoorInfo send error, try again");

                    failedAttempts++;

                    if (failedAttempts >= maxFailedAttemptsCount)
                    {
                        // no need to do anything else since stopped is already set to false
                        return false;
                    }

                    // tell outer action to try again:
                    return true;
                }
                else if (cr?.PushCredentialInfoResponse?.Response == PushCredentialInfoResponse.Types.Response.Invalid)
                {
                    Log("   OnlineDoorInfo send error, stop");
                    // Only Invalid makes this method return true. Running out of retries or any
                    // other response returns false.
                    stopped = true;
                    return false;
                }
                else
                {
                    return false;
                }
            };

            await SendCommands(controller, sender, receiver);
            return stopped;
        }

        #endregion

        /// <summary>
        /// This updates the Controller in the case of the Hub, the Controller has been created via the Auto Register or Manual Create API
        /// </summary>
        /// <param name="o"></param>
        /// <param name="resetCodes"></param>
        /// <returns></returns>

        public override Controller UpdateController(Controller o, bool resetCodes)
        {
            IControllerRepository cRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            Controller controller = null;
            o = ManageVersions(o);
            //new controller pending registration may be saved instead of the dummy object
            //if this is the case, grab the actual object
            if (o.ControllerId == 0)
            {
                // get controller from memory
                var pendingControllerList = GetPendingControllerList();

                //find the controller in memory with matching guid
                var memoryController = pendingControllerList.Where(x => x.ControllerGuid == o.ControllerGuid).FirstOrDefault();

                if (memoryController == null)
                {
                    throw new NotFoundException("New controller was not found in pending list");
                }

                Controller controllerGuid = null;

                try
                {
                    controllerGuid = cRepository.GetByControllerGuid(o.ControllerGuid);
                }
                catch { }

                // then add the new controller to the database
                if (controllerGuid == null)
                {
                    // RSA exponent, modulus and fingerprint are copied together from the pending
                    // entry when any of them is missing. A partial set is never kept.
                    if (!(o.Exponent != null && o.Modulus != null) || o.Fingerprint == null)
                    {
                        o.Exponent = memoryController.Exponent;
                        o.Modulus = memoryController.Modulus;
                        o.Fingerprint = memoryController.Fingerprint;
                    }

                    // New controllers always get freshly generated codes and password before the
                    // first save.
                    o = GenerateNewPassword(o);

                    controller = cRepository.Add(o);
                    _auditLogManager.LogEvent(EventCodes.CONTROLLER_CREATE, o, "");

                }
                else
                {
                    throw new Exception("Cannot save a Controller with the same ControllerGuid - " + o.ControllerGuid.ToString());
                }
            }
            else
            {
                // Don't overwrite the ComCode and KeyCode if it is an update!
                // This will also retain the exponent and modulus necessary for cross referencing
                // incoming calls:
                if (!resetCodes)
                {
                    var c = cRepository.Get(o.ControllerId);
                    o.ComCode = c.ComCode;
                    o.KeyCodeEnc = c.KeyCodeEnc;

                    if (!(o.Exponent != null && o.Modulus != null) || o.Fingerprint == null)
                    {
                        o.Exponent = c.Exponent;
                        o.Modulus = c.Modulus;
                        o.Fingerprint = c.Fingerprint;
                    }
                }
                else
                {
                    o = GenerateNewPassword(o);
                }

                // kc is not used afterwards.
                var kc = o.GetKeyCode(DBKey);

                // An update that leaves the controller with a blank password gets a new one before
                // saving, whatever resetCodes says.
                if (String.IsNullOrWhiteSpace(o.GetPassword(DBKey)))
                {
                    o = GenerateNewPassword(o);
                }

                controller = cRepository.Update(o);
            }

            return controller;
        }

        private Controller ManageVersions(Controller o)
        {
            // Null or empty raw versions are stored as "" with zero parts, so the numeric fields
            // are never left stale.
            if (String.IsNullOrEmpty(o.FirmwareRawVersion))
            {
                o.FirmwareRawVersion = "";
                o.FirmwareMajorVersion = 0;
                o.FirmwareMinorVersion = 0;
                o.FirmwareBuildVersion = 0;
            }
            else
            {
                // Splits into exactly 3 parts for firmware and 2 for hardware. For example "1.2.3"
                // gives 1, 2, 3.
                var vList = FirmwareHelper.GetVersionNumberListFromString(o.FirmwareRawVersion, 3);

                o.FirmwareMajorVersion = vList[0];
                o.FirmwareMinorVersion = vList[1];
                o.FirmwareBuildVersion = vList[2];
            }

            if (String.IsNullOrEmpty(o.HardwareRawVersion))
            {
                o.HardwareRawVersion = "";
                o.HardwareMajorVersion = 0;
                o.HardwareMinorVersion = 0;
            }
            else
            {
                var vList = FirmwareHelper.GetVersionNumberListFromString(o.HardwareRawVersion, 2);
                o.HardwareMajorVersion = vList[0];
                o.HardwareMinorVersion = vList[1];
            }

            return o;
        }

        private Controller GenerateNewPassword(Controller o)
        {
            #region Generate Confirmation Code - 2 To 5 Characters

            Random rand = new Random();
            // Random.Next's upper bound is exclusive, so comCodeLength is 2 to 5.
            int comCodeLength = rand.Next(2, 6);

            #endregion
            #region Generate Password - 14 characters

            int length = 0;
            // A missing or unparsable setting leaves length at 0, which falls back to 14
            // characters.
            int.TryParse(ConfigurationManager.AppSettings["ControllerPasswordLength"], out length);
            if (length == 0) length = 14;
            string password = Membership.GeneratePassword(length, 1);
            //replace non alpha-numeric
            password = System.Text.RegularExpressions.Regex.Replace(password, @"[^a-zA-Z1-9]", delegate (System.Text.RegularExpressions.Match match) {
                return "!";
            });

            #endregion

            #region Update DB with encrypted values

            // The second argument is the minimum number of non-alphanumeric characters. With
            // comCodeLength 3, 13 of the 16 characters are non-alphanumeric.
            o.ComCode = Membership.GeneratePassword(16, 16 - comCodeLength);
            o.SetKeyCode(DBKey, Membership.GeneratePassword(16, 16 - comCodeLength));
            o.SetPassword(DBKey, password);

            #endregion

            return o;
        }

        // This is updated per controller, and used by the controller when it is deployed so that the "CONTROLLER_CONNECTING" can be logged with the correct controller
        public override string GetControllerPassword(Guid controllerId)
        {
            return getControllerPassword(controllerId);
        }

        /// <summary>
        /// get controller password and log
        /// </summary>
        /// <param name="controllerGuid"></param>
        /// <returns></returns>
        private string getControllerPassword(Guid controllerGuid)
        {
            AuditLogManager auditLogmanager = new AuditLogManager();
            // A Guid that matches no controller makes the next line throw, because controller is
            // dereferenced without a check.
            Controller controller = GetControllerByControllerGuid(controllerGuid);

            // Log before we do anything...
            auditLogmanager.CreateEvent(EventCodes.CONTROLLER_CONNECTING, controller.ControllerId, controller.Name, "", HelperFunctions.GetSourceNetworkAddressInformation());

            return controller.GetPassword(DBKey);
        }

        /// <summary>
        /// Retreive the Controller Entity assigned to the Door Entity
        /// </summary>
        /// <param name="doorId"></param>
        /// <returns>Entity Controller or null</returns>
        private Controller GetAssignedDoorController(int doorId)
        {
            Controller ControllerEntity = null;
            IControllerRepository ControllerRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            IDoorRepository DoorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

            Door DoorEntity = DoorRepository.Get(doorId);
            // Soft-deleted doors and doors with no controller resolve to null.
            if (DoorEntity != null && !DoorEntity.DeleteFlag && DoorEntity.ControllerId.HasValue)
            {
                ControllerEntity = getControllerById(DoorEntity.ControllerId.Value);
            }

            return ControllerEntity;
        }

        /// <summary>
        /// Return the doorId which the reader is attached to.  Start at the controller and determine what doors we want the reader
        /// for startup purposes because the BLE address should be a one-to-one relationship between a BLE controlled door and the reader
        /// </summary>
        /// <param name="controllerGuid"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        private int GetAssignedDoorIdByAddress(Guid controllerGuid, string address)
        {
            // get the controller
            var controller = GetControllerByControllerGuid(controllerGuid);

            // get the door extended properties for this controller
            IDoorExtendedPropertiesRepository DoorExtendedPropertiesRepository = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
            var doorExtendedProperties = DoorExtendedPropertiesRepository.GetDoorExtendedPropertiesForBLEAddress(address);

            if (doorExtendedProperties != null)
            {
                var OnlineDoorInfoCacheItem = GetOfflineDoorUpdateInfoCachesForController(controller)
                    .FirstOrDefault(x => x.DoorUpdateInfoCacheId == doorExtendedProperties.DoorId);

                if (OnlineDoorInfoCacheItem != null)
                {
                    IDoorRepository DoorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
                    Door DoorEntity = DoorRepository.Get(OnlineDoorInfoCacheItem.DoorUpdateInfoCacheId);
                    if (DoorEntity != null && !DoorEntity.DeleteFlag)
                    {
                        return DoorEntity.DoorId;
                    }
                }

            }

            // 0 means no live door was found for the address.
            return 0;
        }

        /// <summary>
        /// Find And Load Door Entity.
        /// </summary>
        /// <param name="doorId"></param>
        /// <returns></returns>
        private Door GetDoor(int doorId)
        {
            IDoorRepository DoorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();
            return DoorRepository.Get(doorId);
        }

        /// <summary>
        /// Gets the Door assigned to the Controller.  Doors are assigned BLE addresses, controllers have mac addresses and an assigned set of BLE addresses.
        /// We can get the doors assignedto the controller based on the BLEAddress, and from the BLEAddress we get the RFID too which is needed to generate the
        /// cache
        /// </summary>
        /// <param name="controllerGuid"></param>
        /// <returns></returns>
        private Door GetOnlineDoorForController(Guid controllerGuid)
        {
            using (CommonModelContext context = new CommonModelContext())
            {
                IDoorRepository DoorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

                var controller = GetControllerByControllerGuid(controllerGuid);

                if (controller != null)
                {
                    // Only the first non-deleted Bluetooth door of the controller is returned. Any
                    // others are ignored.
                    return DoorRepository.GetDoorsWithController(context, controller.EntityId).Where(x => x.DoorType == DoorType.Bluetooth && !x.DeleteFlag).FirstOrDefault();
                }
            }

            return null;
        }

        // Called when we know to poll an online door ...
        override public void TriggerControllerDoorInfoPush(Guid controllerGuid)
        {
            // This only queues the Guid. The push itself happens later, when the pool is
            // processed.
            AddControllerGuidToOnlineDoorInfoPushPool(controllerGuid);
        }
    }
}
