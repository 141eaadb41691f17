/*
 * Implements a controller command manager for test setups. It extends the standard manager and
 * changes its behaviour through flags and numbers read from the test configuration on each call.
 * Credential pushes are narrowed to credentials whose privileges name the controller's door or one
 * of its assigned door groups, optionally trimmed, then padded with generated dummy credentials.
 * IO configuration runs in a fixed order: check the feature flag and firmware, query input and
 * output counts, push an input/output config, then optionally start a background sequence that
 * drives outputs 1 to 3. Each controller command here is built by a sender delegate and handled by
 * a receiver delegate, which are passed to the base class's SendCommands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Test;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Server.Cache;
using Sytaro.Communication.Common.Shared;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Utils;
using Sytaro.Repositories.Interfaces;
using LandeVex;
using Models.AcsController;
using Models.Card;

using CredentialInfo = Models.AcsController.CredentialInfo;
using GetControllerInputsAndOutputsCommand = Models.AcsController.GetControllerInputsAndOutputsCommand;

namespace Sytaro.Communication.Server.Managers.Test
{
    /// <summary>
    /// MEF exports this class under the test interface, so a part that imports
    /// ITestControllerCommandManager gets this class.
    /// </summary>
    [Export(typeof(ITestControllerCommandManager))]
    public class TestControllerCommandManager : StandardControllerCommandManager, ILoggable, ITestControllerCommandManager
    {
        #region Private Fields
        /// <summary>
        /// Test switches and values are read from this configuration at call time rather than
        /// cached, so every overridden method follows the configuration's current values.
        /// </summary>
        private ITestControllerConfiguration _testControllerConfiguration = null;
        /// <summary>
        /// Source of all cached credential infos; GetRealCredentials filters its Items down to
        /// those relevant to one controller.
        /// </summary>
        private IUserCredentialInfoCacheManager _userCredentialInfoCacheManager = null;
        private IDataRepositoryFactory _dataRepositoryFactory = null;
        /// <summary>
        /// Used only to look up the door groups assigned to a controller's door update info cache
        /// entry when filtering credentials.
        /// </summary>
        private IDoorRepository _doorRepository = null;
        #endregion Private Fields

        #region Imports

        [Import]
        private IControllerCommandQueueManager _controllerCommandQueueManager;

        /// <summary>
        /// MEF supplies every argument; all but the last two are forwarded to the base constructor
        /// in the same order.
        /// </summary>
        [ImportingConstructor]
        public TestControllerCommandManager(
            IUserCredentialInfoCacheManager        credentialCardCacheManager,
            DoorKeyManager                         doorKeyManager,
            IRemovableDataRepositoryFactory        removableRepositoryFactory,
            IDataRepositoryFactory                 dataRepositoryFactory,
            IUserCredentialInfoCacheManager        userCredentialInfoCacheManager,
            ILockMessageTrackingService            lockMessageTrackingManager,
            ICardService                           cardService,
            ICredentialService                     credentialService,
            IDoorUpdateInfoCacheRepository         doorUpdateInfoCacheRepository,
            ISytaroCloudService                   sytaroCloudService,
            IAdvertisementDataContextCache         advertisementDataContextCache,
            ITestControllerConfiguration           testControllerConfiguration,
            IDoorRepository                        doorRepository) : base(
                credentialCardCacheManager,
                doorKeyManager,
                removableRepositoryFactory,
                dataRepositoryFactory,
                userCredentialInfoCacheManager,
                lockMessageTrackingManager,
                cardService,
                credentialService,
                doorUpdateInfoCacheRepository,
                sytaroCloudService,
                advertisementDataContextCache)
        {
            // The same cache interface arrives twice, as credentialCardCacheManager and
            // userCredentialInfoCacheManager; only the second is kept for this class's own use.
            _userCredentialInfoCacheManager = userCredentialInfoCacheManager;
            _testControllerConfiguration    = testControllerConfiguration;
            _doorRepository                 = doorRepository;
            _dataRepositoryFactory          = dataRepositoryFactory;
        }

        #endregion Imports

        /// <summary>
        /// Lets a test pose as a given ACS version: a null or empty override falls through to the
        /// base version, and anything else is parsed into the reply.
        /// </summary>
        protected override GetACSVersionResponse GetACSVersion()
        {
            if (string.IsNullOrEmpty(_testControllerConfiguration.ControllerTest_AcsVersionOverride))
            {
                return base.GetACSVersion();
            }

            // Indexes 0, 1 and 2 are read below, so the helper has to return at least three parts;
            // for an override of 2.5.1, major, minor and patch would become 2, 5 and 1 if the
            // parts come back in that order.
            int[] versions = VersionHelper.GetVersionParts(_testControllerConfiguration.ControllerTest_AcsVersionOverride, 3);

            var response = new GetACSVersionResponse();
            response.AcsVersionMajor = (uint)versions[0];
            response.AcsVersionMinor = (uint)versions[1];
            response.AcsVersionPatch = (uint)versions[2];

            this.Log(string.Format("Sending ACS Version: {0}.{1}.{2}", response.AcsVersionMajor, response.AcsVersionMinor, response.AcsVersionPatch));

            return response;
        }

        /// <summary>
        /// Returns an empty array whenever the controller, its door update info cache entry or its
        /// door group list cannot be found, so callers never get null.
        /// </summary>
        internal virtual CredentialInfo[] GetRealCredentials(Guid controllerGuid)
        {
            bool shouldFilter = true;

            if (shouldFilter)
            {
                var controller  = GetControllerByControllerGuid(controllerGuid);
                if (controller is null)
                {
                    return new CredentialInfo[0];
                }

                // The cache entry's id is matched against door numbers in each privilege file, so
                // it is this id, not the controller's, that decides which credentials match.
                var duic        = GetDoorUpdateInfoCacheForController(controller);
                if (duic is null)
                {
                    return new CredentialInfo[0];
                }

                IEnumerable<DoorGroup> assignedDoorGroups
                                = _doorRepository.GetAssignedDoorGroups(duic.DoorUpdateInfoCacheId);
                if (assignedDoorGroups is null)
                {
                    return new CredentialInfo[0];
                }

                // A credential is kept if any Door privilege names this door's cache id, or any
                // Zone privilege names a door group assigned to it. For example, with cache id 7
                // and assigned groups {3}, a card with Door 7 or with Zone 3 passes, while a card
                // with only Door 8 and Zone 4 is dropped.
                var filtered =
                    _userCredentialInfoCacheManager.Items.Where(ci => {
                        var card = new Card();
                        // Each cached credential's plain privilege file is parsed into a fresh
                        // Card on every call, so the cost grows with the number of cached
                        // credentials times their privileges.
                        ProtoBufCaster.SetCardPrivilegeFile(ci.PrivilegeFileStructPlain.ToList(), ref card);
                        var privDoorIds     = card.Privileges.AccessPrivileges.Where(ap => ap.DoorOrZone.Type == DoorZoneUnion.Types.DZType.Door)
                                                .Select(ap => ap.DoorOrZone.Number).ToList();
                        var privDoorGroupIds = card.Privileges.AccessPrivileges.Where(ap => ap.DoorOrZone.Type == DoorZoneUnion.Types.DZType.Zone)
                                                .Select(ap => ap.DoorOrZone.Number).ToList();
                        // Door and zone numbers are uint while the repository ids are cast from
                        // their own type, so the comparison works only for ids that fit in a uint.
                        return privDoorIds.Contains((uint)duic.DoorUpdateInfoCacheId)
                            || assignedDoorGroups.Any(adg => privDoorGroupIds.Contains((uint)adg.DoorGroupId)); 
                    }).ToArray();
                // The log shows how many of the total cached credentials survived the filter,
                // which helps to check door and group assignments during a test.
                this.Log($"Getting {filtered.Length} of {_userCredentialInfoCacheManager.Items.Count} credential infos for controller ({controller.Name})");
                return filtered;
            }
            else
            return _userCredentialInfoCacheManager.Items.ToArray();
        }

        /// <summary>
        /// When the upsert switch is on, IsUpsert is set before the base class sees the command, so
        /// any base changes are applied on top of the flagged command.
        /// </summary>
        internal override PushCredentialInfoCommand ModifyPushCredentialInfoCommand(PushCredentialInfoCommand command, System.Guid controllerGuid)
        {
            if (this._testControllerConfiguration.ControllerTest_SendCredsAsUpsert)
            {
                command.IsUpsert = true;
            }
            return base.ModifyPushCredentialInfoCommand(command, controllerGuid);
        }

        /// <summary>
        /// Builds the credential list pushed to a controller: filtered real credentials, trimmed by
        /// the configured limit, combined with freshly generated dummies either before or after
        /// them.
        /// </summary>
        internal override CredentialInfo[] GetCredentialInfosForController(System.Guid controllerGuid)
        {
            var realCreds   = GetRealCredentials(controllerGuid);

            var newCreds    = new List<CredentialInfo>();

            // A limit of -1 or less means no limit, 0 removes all real credentials, and a positive
            // value keeps only that many from the front; for example, limit 5 with 12 real
            // credentials keeps the first 5.
            if (_testControllerConfiguration.ControllerTest_RealCredLimit > -1)
            {
                if (_testControllerConfiguration.ControllerTest_RealCredLimit == 0)
                {
                    realCreds = new CredentialInfo[] { };
                }
                else
                {
                    realCreds = realCreds.Take(_testControllerConfiguration.ControllerTest_RealCredLimit).ToArray();
                }
            }
            
            // Order decides which credentials a controller sees first; with 5 real credentials and
            // 3 dummies, the top switch gives dummies at indexes 0 to 2 and real credentials at 3
            // to 7, and the reverse otherwise.
            if (_testControllerConfiguration.ControllerTest_AddDummyCredsToTop)
            {
                newCreds.AddRange(GetDummyInfos());
                newCreds.AddRange(realCreds);
            }
            else
            {
                newCreds.AddRange(realCreds);
                newCreds.AddRange(GetDummyInfos());
            }

            realCreds = newCreds.ToArray();

            return realCreds;
        }

        /// <summary>
        /// Delays the reply to a credential info request when the configured delay is positive;
        /// zero or negative values skip the delay.
        /// </summary>
        protected override GetCredentialInfoResponse HandleGetCredentialInfoCommand(Guid controllerGuid, GetCredentialInfoCommand command)
        {
            if (_testControllerConfiguration.ControllerTest_DelayGetCredentialInfoMillis > 0)
            {
                // Waiting on Task.Delay blocks the calling thread for the whole delay before the
                // base handler runs.
                Task.Delay(_testControllerConfiguration.ControllerTest_DelayGetCredentialInfoMillis).Wait();
            }

            return base.HandleGetCredentialInfoCommand(controllerGuid, command);
        }

        /// <summary>
        /// Generates the configured number of dummy credentials, new objects on every call, each
        /// with a distinct id and an all-zero payload; a count of zero or less yields an empty
        /// array.
        /// </summary>
        private CredentialInfo[] GetDummyInfos()
        {
            var infos = new List<CredentialInfo>();

            if (_testControllerConfiguration.ControllerTest_AddDummyCredsCount > 0)
            {
                for (int i = 0; i < _testControllerConfiguration.ControllerTest_AddDummyCredsCount; i++)
                {
                    // The id is i plus 30000 as 8 bytes; BitConverter gives host byte order, so on
                    // a little-endian host the reversal puts the most significant byte first, and
                    // i = 0 gives 00 00 00 00 00 00 75 30.
                    byte[] encId    = Enumerable.Reverse(BitConverter.GetBytes((long)i + 30000)).ToArray();

                    byte[] userFile = new byte[64];
                    // The CRC16 covers the first 62 bytes of the 64-byte user file and is written
                    // into the last two bytes, low byte first.
                    var crc         = WaveLynxCRC.CalculateCrc16(userFile.Take(userFile.Length - 2).ToArray());
                    userFile[userFile.Length - 2]  = (byte)(crc & 0xFF);
                    userFile[userFile.Length - 1]  = (byte)((crc & 0xFF00) >> 8);

                    byte[] privFile = new byte[560];
                    // The privilege file follows the same layout: 560 zero bytes, with the CRC16
                    // of the first 558 stored low byte first in the final two.
                    crc             = WaveLynxCRC.CalculateCrc16(privFile.Take(privFile.Length - 2).ToArray());
                    privFile[privFile.Length - 2]  = (byte)(crc & 0xFF);
                    privFile[privFile.Length - 1]  = (byte)((crc & 0xFF00) >> 8);

                    // The CRC fields use CRC.CalculateCrc16 over the whole array, including the
                    // two bytes just written, which is a different routine and range from the
                    // embedded WaveLynxCRC value.
                    var ci = new CredentialInfo() 
                    {
                        CryptoIdCredentialId    = ByteString.CopyFrom(encId),

                        UserFileStruct          = ByteString.CopyFrom(userFile),
                        UserFileStructCRC       = ByteString.CopyFrom(CRC.GetCrcBytes(CRC.CalculateCrc16(userFile))),
                        UserFileStructPlain     = ByteString.CopyFrom(userFile), 

                        PrivilegeFileStruct     = ByteString.CopyFrom(privFile), 
                        PrivilegeFileStructCRC  = ByteString.CopyFrom(CRC.GetCrcBytes(CRC.CalculateCrc16(privFile))),
                        PrivilegeFileStructPlain= ByteString.CopyFrom(privFile),

                        UserEncodedId           = ByteString.CopyFrom(new byte[8]),
                        HasChanges              = true,
                        LastModified            = 1707400861ul,
                    };

                    // Every dummy is marked HasChanges with a fixed LastModified value, so all
                    // dummies look alike apart from their ids.
                    infos.Add(ci);
                }
            }

            return infos.ToArray();
        }

        /// <summary>
        /// Sends one AV command to all six readers of a controller. It returns false if the send
        /// fails or if any exception is raised, including a null controller when its firmware
        /// fields are read.
        /// </summary>
        internal async Task<bool> PushAvCommandToController(Guid controllerGuid)
        {
            this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                $"Send LED Notify to (ControllerGuid: {controllerGuid})"));

            bool sendSuccess   = false;
            bool stopped       = false;

            try
            {
                var controller = GetControllerByControllerGuid(controllerGuid);
                Int32[] controllerVersion = {
                    controller.FirmwareMajorVersion,
                    controller.FirmwareMinorVersion,
                    controller.FirmwareBuildVersion,
                };

                // For firmware below 1.9.0, CompareVersions returns -1 here, as for 1.8.5; only an
                // error is logged, and the command is still sent afterwards.
                if (VersionHelper.CompareVersions(controllerVersion, new Int32[] { 1, 9, 0 }) == -1)
                {
                    this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Error,
                        "******************************************" +
                        "Controller " + controller.Name +
                        " has firmware version " +
                        $"{controller.FirmwareMajorVersion}.{controller.FirmwareMinorVersion}.{controller.FirmwareBuildVersion}. " +
                        "It does not support direct AV commands. Must be version 1.9.0 or greater." +
                        "******************************************"));
                }

                // The AV pattern is red plus blue, 500 ms on and 500 ms off, repeated 10 times
                // without a beep, on readers 1 to 6 and the board.
                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    cc.AvCommand = new AvCommand();
                    cc.AvCommand.Beep   = false;
                    cc.AvCommand.Red    = true;
                    cc.AvCommand.Green  = false;
                    cc.AvCommand.Blue   = true;
                    cc.AvCommand.MsOn   = 500;
                    cc.AvCommand.MsOff  = 500;
                    cc.AvCommand.RepeatCount = 10;
                    cc.AvCommand.BoardReserved = true;
                    cc.AvCommand.Reader1 = true;
                    cc.AvCommand.Reader2 = true;
                    cc.AvCommand.Reader3 = true;
                    cc.AvCommand.Reader4 = true;
                    cc.AvCommand.Reader5 = true;
                    cc.AvCommand.Reader6 = true;
                    return cc;
                };
                // The receiver ignores the response's content and always returns false.
                Func<ControllerResponse, bool> receiver = (cr) => false;

                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Sending AV command (ControllerGuid: {controllerGuid})"));
                sendSuccess = await base.SendCommands(controller, sender, receiver);
                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Sent AV command (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception ex)
            {
                this.Log("Exception when trying to send ConnectorConfig info - " + ex.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Returns false without contacting the controller when the IO feature switch is off, when
        /// the controller is not found, or when its firmware fails SupportsControllerIOConfig.
        /// </summary>
        internal override async Task<bool> TryPushIOConfigToControllerAsync(Guid controllerGuid)
        {
            if (!_testControllerConfiguration.ControllerTest_ControllerIoEnabled) return false; 

            var controller = GetControllerByControllerGuid(controllerGuid);
            if (controller == null)
            {
                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Error,
                    "******************************************" +
                    $"Controller {controllerGuid} not found." + 
                    "******************************************"));
                return false;
            }

            if (!controller.SupportsControllerIOConfig())
            {
                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Error,
                    "******************************************" +
                    "Controller " + controller.Name +
                    " has firmware version " +
                    $"{controller.FirmwareMajorVersion}.{controller.FirmwareMinorVersion}.{controller.FirmwareBuildVersion}. " +
                    "It does not support controller IO configuration. Must be version " +
                    $"{Business.Managers.Util.ControllerExtensions.MIN_CONTROLLER_VERSION_TO_CONFIG_IO_STRING} or greater." + 
                    "******************************************"));
                return false;
            }

            // The query runs before the push, and neither call's boolean result is checked, so
            // true is returned once both finish even if a send failed.
            await GetControllerInputsAndOutputs(controllerGuid, controller);
            await PushControllerIOConfigToController(controllerGuid, controller);

            if (_testControllerConfiguration.ControllerTest_TestOutputsAfterReconnect)
            {
                // The output test is started and not awaited, so this method returns true before
                // it runs, and faults inside it are not seen here. Outputs 1 to 3 toggle high with
                // 3000 ms, then after 7 s they go high, and 2 s later they go low, about 9 s plus
                // send times.
                Task t = Task.Run(async () =>
                {
                    await SendSetOutputCommandsToController(controllerGuid, controller, GetHighToggleOutputCommand(3000));
                    await Task.Delay(7000);
                    await SendSetOutputCommandsToController(controllerGuid, controller, GetSetHighOutputCommand());
                    await Task.Delay(2000);
                    await SendSetOutputCommandsToController(controllerGuid, controller, GetSetLowOutputCommand());
                });
            }

            return true;
        }

        /// <summary>
        /// Asks the controller for its input and output totals and only logs them; nothing from the
        /// response is stored or returned.
        /// </summary>
        internal override async Task<bool> GetControllerInputsAndOutputs(Guid controllerGuid, Controller controller)
        {
            this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                $"Get controller inputs and outputs (ControllerGuid: {controllerGuid})"));

            bool sendSuccess   = false;
            bool stopped       = false;

            try
            {
                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    cc.GetControllerInputsAndOutputsCommand = new GetControllerInputsAndOutputsCommand();
                    return cc;
                };
                Func<ControllerResponse, bool> receiver = (cr) => 
                {
                    // A response without the inputs-and-outputs part is logged at Information
                    // level as a missing answer, not as an error.
                    if (cr.GetControllerInputsAndOutputsResponse == null)
                    {
                        this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                            "Controller " + controller.Name + " did not return inputs and outputs"));
                    }
                    else
                    {
                        var inputs = cr.GetControllerInputsAndOutputsResponse.TotalInputs;
                        var outputs = cr.GetControllerInputsAndOutputsResponse.TotalOutputs;
                        this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                            $"Controller {controller.Name} has {inputs} inputs and {outputs} outputs"));
                    }
                    return false;
                };

                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Getting inputs and outputs (ControllerGuid: {controllerGuid})"));
                sendSuccess = await base.SendCommands(controller, sender, receiver);
                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Done getting inputs and outputs (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception ex)
            {
                this.Log("Exception when trying to send ConnectorConfig info - " + ex.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Pushes a 30-byte input config and a 30-byte output config. Both are rebuilt inside the
        /// sender from the defaults and the current configuration each time the sender is invoked.
        /// </summary>
        internal override async Task<bool> PushControllerIOConfigToController(Guid controllerGuid, Controller controller)
        {
            this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                $"Push Controller IO Config (ControllerGuid: {controllerGuid})"));

            bool sendSuccess   = false;
            bool stopped       = false;

            try
            {
                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    // default values
                    byte[] inputsConfig = GetDefaultInputsConfig();
                    byte[] outputsConfig = GetDefaultOutputsConfig();

                    // apply overrides
                    int newAllInputsConfig = _testControllerConfiguration.ControllerTest_SetAllControllerInputTo;
                    // A positive value overwrites all 30 input bytes with that value; zero or
                    // negative keeps the defaults. The byte cast keeps only the low 8 bits in the
                    // default unchecked context, so 300 would be sent as 44.
                    if (newAllInputsConfig > 0)
                    {
                        inputsConfig = Enumerable.Repeat((byte)newAllInputsConfig, 30).ToArray();
                    }

                    bool newAllOutputsConfigToAux = _testControllerConfiguration.ControllerTest_SetAllControllerOutputToAux;
                    // When set, every output byte becomes 0xFF, replacing the default Room state
                    // on all 30 outputs.
                    if (newAllOutputsConfigToAux)
                    {
                        byte value = 0xFF;
                        outputsConfig = Enumerable.Repeat(value, 30).ToArray();
                    }

                    // config params
                    cc.ConfigureIOCommand = new ConfigureIOCommand();
                    cc.ConfigureIOCommand.InputsConfig = ByteString.CopyFrom(inputsConfig);
                    cc.ConfigureIOCommand.OutputsConfig = ByteString.CopyFrom(outputsConfig);

                    return cc;
                };

                Func<ControllerResponse, bool> receiver = (cr) =>
                {
                    // Null-conditional access sends a null response, a missing ConfigureIOResponse
                    // and any non-Success code alike to the failure log, and both outcomes are
                    // logged at Information level.
                    if (cr?.ConfigureIOResponse?.Response == ConfigureIOResponse.Types.Response.Success)
                    {
                        this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                            "Controller " + controller.Name + 
                            " - IO configuration successful"));
                    }
                    else
                    {
                        this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                            "Controller " + controller.Name + 
                            " -  IO configuration failed"));
                    }

                    return false;
                };

                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Sending controller IO configuration (ControllerGuid: {controllerGuid})"));
                sendSuccess = await base.SendCommands(controller, sender, receiver);
                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Sent controller IO configuration (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception ex)
            {
                this.Log("Exception when trying to send ConnectorConfig info - " + ex.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Wraps a prepared SetOutputCommand in a controller command; the caller's instance is
        /// assigned as is, so changes made to it before the sender runs are what gets sent.
        /// </summary>
        internal override async Task<bool> SendSetOutputCommandsToController(Guid controllerGuid, Controller controller, SetOutputCommand setOuputCommand)
        {
            this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                $"Push Output Command (ControllerGuid: {controllerGuid})"));

            bool sendSuccess   = false;
            bool stopped       = false;

            try
            {
                Func<ControllerCommand, ControllerCommand> sender = (cc) =>
                {
                    cc.SetOutputCommand = setOuputCommand;
                    return cc;
                };

                Func<ControllerResponse, bool> receiver = (cr) =>
                {
                    // Same success test as the IO config receiver: anything other than an explicit
                    // Success, including a null response, is logged as a failure.
                    if (cr?.SetOutputResponse?.Response == SetOutputResponse.Types.Response.Success)
                    {
                        this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                            "Controller " + controller.Name + 
                            " - Set output successful"));
                    }
                    else
                    {
                        this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                            "Controller " + controller.Name + 
                            " -  Set output failed"));
                    }

                    return false;
                };

                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Sending output command (ControllerGuid: {controllerGuid})"));
                sendSuccess = await base.SendCommands(controller, sender, receiver);
                this.Log(new Sytaro.Communication.Logging.LogEntry(LoggingEventType.Information,
                    $"Sent output command (ControllerGuid: {controllerGuid}) - Success: {sendSuccess}"));
            }
            catch (Exception ex)
            {
                this.Log("Exception when trying to send output command - " + ex.Message);
                sendSuccess = false;
            }

            return sendSuccess && !stopped;
        }

        /// <summary>
        /// Output ids run 1 to 3, so only the first three outputs are driven; each is set high with
        /// the given toggle time, such as 3000 ms from the reconnect test.
        /// </summary>
        internal SetOutputCommand GetHighToggleOutputCommand(uint millis)
        {
            var setOuputCommand = new SetOutputCommand();

            for (int i = 1; i <= 3; i++)
            {
                setOuputCommand.OutputCommands.Add(new OutputCommand()
                {
                    OutputId = (uint)i,
                    StateHigh = true,
                    ToggleMillis = millis,
                });
            }

            return setOuputCommand;
        }

        /// <summary>
        /// Same three outputs set high with no toggle time.
        /// </summary>
        internal SetOutputCommand GetSetHighOutputCommand()
        {
            var setOuputCommand = new SetOutputCommand();

            for (int i = 1; i <= 3; i++)
            {
                setOuputCommand.OutputCommands.Add(new OutputCommand()
                {
                    OutputId = (uint)i,
                    StateHigh = true,
                });
            }

            return setOuputCommand;
        }

        /// <summary>
        /// Same three outputs set low, which ends the reconnect output test.
        /// </summary>
        internal SetOutputCommand GetSetLowOutputCommand()
        {
            var setOuputCommand = new SetOutputCommand();

            for (int i = 1; i <= 3; i++)
            {
                setOuputCommand.OutputCommands.Add(new OutputCommand()
                {
                    OutputId = (uint)i,
                    StateHigh = false,
                });
            }

            return setOuputCommand;
        }

        /// <summary>
        /// Starts from 30 zero bytes and sets the states of three inputs, using the enum values as
        /// array indexes.
        /// </summary>
        private byte[] GetDefaultInputsConfig()
        {
            // supervised in, default offset (default 10k) resistors
            byte[] inputsConfig = Enumerable.Repeat((byte)0, 30).ToArray();
            // Each enum value used as an index has to be below 30, or the assignment throws
            // IndexOutOfRangeException.
            inputsConfig[(int)DoorConnectorRuleInput.ExitDevice] = (byte)DoorConnectorState.NormallyClosedWithResistor;
            inputsConfig[(int)DoorConnectorRuleInput.DoorStatusMonitor] = (byte)DoorConnectorState.NormallyOpenWithResistor;
            inputsConfig[(int)DoorConnectorRuleInput.ForcedArming] = (byte)DoorConnectorState.NormallyOpenWithoutResistor;

            return inputsConfig;
        }

        /// <summary>
        /// All 30 output slots get the same Room state; only the Aux switch in
        /// PushControllerIOConfigToController replaces them.
        /// </summary>
        private byte[] GetDefaultOutputsConfig()
        {
            // normal grounding
            byte value = (byte)DoorOutputState.Room;
            return Enumerable.Repeat(value, 30).ToArray();
        }
    }
}
