/*
 * Builds protobuf controller commands and sends them through SendCommandRepeatedly. Each call
 * passes one callback that fills the command container and one that reads the controller's reply;
 * the reply callbacks here return true to ask for another send and false to finish. Paged senders
 * (credential infos, firmware chunks) keep their position in captured locals that the reply
 * callback advances on success, so the next build picks up the next slice. Retry limits come from
 * Globals.Configurations.ControllerCommandManagerMaxFailedAttemptsCount.
 * SendCommandListToController chains the IO, time zone, credential and door senders according to
 * the controller's connection state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Sytaro.Certificates;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Shared;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Data.Contexts;
using Sytaro.Repositories;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Sytaro.Communication.Common;
using Sytaro.Business.Entities;
using Sytaro.Business.Entities.Enums;
using Sytaro.Business.Managers;
using Sytaro.Business.Contracts;
using Sytaro.Business.Enums;
using Sytaro.Security;
using Models.AcsMpd;
using Models.AcsController;
using Sytaro.Core.Enums;
using Controller = Sytaro.Business.Entities.Controller;

namespace Sytaro.Communication.Server.Managers
{
    [Export(typeof(IStandardControllerCommandManager)), PartCreationPolicy(CreationPolicy.Shared),UsedImplicitly]
    public partial class StandardControllerCommandManager : ControllerCommandManagerBase, IStandardControllerCommandManager
    {
        /// <summary>
        /// Sends infos in pages of end - begin items, starting at begin and at push number
        /// iteration out of pushTotal. The build callback reads start and iteration each time it
        /// runs, and the reply callback moves them forward only on Success, so a try-again resends
        /// the same page. Example: begin 0, end 50, iteration 0, pushTotal 3 sends items 0–49, then
        /// 50–99, then 100–149. The third Success makes iteration 3, which is not below 3, and that
        /// ends the run.
        /// </summary>
        public async Task<bool> GenericSendCredentialInfo(Guid controllerGuid, Models.AcsController.CredentialInfo[] infos, int begin, int end, int iteration, int pushTotal)
        {
            int start = begin;
            // The page size is fixed here from the first range and every later page reuses it;
            // Take simply yields fewer items when the array runs out.
            int count = end - begin;
            Controller controller = GetControllerByControllerGuid(controllerGuid);
            int failedAttempts = 0;
            // One budget for the whole call: it is not reset after a successful page, so
            // try-agains on different pages add up.
            int maxFailedAttemptsCount = Globals.Configurations.ControllerCommandManagerMaxFailedAttemptsCount;
            bool stopped = false;
            // Returns whatever SendCommandRepeatedly reports; the callbacks only steer how many
            // rounds it runs.
            return await SendCommandRepeatedly(controllerGuid, (cc) =>
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "sending user credentialinfos - " + (iteration + 1).ToString() + " of " + pushTotal.ToString(), null));
                cc.PushCredentialInfoCommand = new PushCredentialInfoCommand
                {
                    PushNum = iteration,
                    PushCount = pushTotal
                };
                // Skip/Take reads the captured start, which the reply callback advances after each
                // Success.
                cc.PushCredentialInfoCommand.UserCredentialInfos.Add(infos.Skip(start).Take(count));
                // The helper's result replaces the command on the container, so whatever it
                // returns is what goes out.
                cc.PushCredentialInfoCommand = ModifyPushCredentialInfoCommand(cc.PushCredentialInfoCommand, controllerGuid);
                return cc;
            }, (cr) =>
            {
                // The null-conditional chain makes a missing reply or response field fail all
                // three checks and fall through to return false.
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.Success)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, $"UserCredentialInfos iteration {iteration + 1} of {pushTotal} sent successfully to {controller.Name} ", null));
                    // iteration successfully sent, send next iteration
                    iteration++;
                    start = start + count;
                    // continue while there are iterations to send
                    return iteration < pushTotal;
                }
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.FailureTryagain)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, $"Try again received sending Credentials. Error FAILURE_TRYAGAIN for controller {controller.Name}", null));
                    // Pre-increment counts this reply before comparing: with a limit of 3, the
                    // first two try-agains return true and the third returns false.
                    return (++failedAttempts) < maxFailedAttemptsCount;
                }
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.FailureStop)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"Error sending Credentials. Error FAILURE_STOP for controller {controller.Name}", null));
                    stopped = true;
                }
                // FailureStop, an unknown response or a missing reply all end up here and stop the
                // sends.
                return false;
            });
        }

        /// <summary>
        /// Same paging and retry scheme as GenericSendCredentialInfo, but each page carries
        /// IsUpsert = true. A FailureStop reply here ends the run without a log entry.
        /// </summary>
        public async Task<bool> GenericSendUpsertCredentialInfo(Guid controllerGuid, Models.AcsController.CredentialInfo[] infos, int begin, int end, int iteration, int pushTotal)
        {
            int start = begin;
            int count = end - begin;
            Controller controller = GetControllerByControllerGuid(controllerGuid);
            int failedAttempts = 0;
            int maxFailedAttemptsCount = Globals.Configurations.ControllerCommandManagerMaxFailedAttemptsCount;
            bool stopped = false;
            return await SendCommandRepeatedly(controllerGuid, (cc) =>
            {
                this.Log(new LogEntry(LoggingEventType.Debug, $"Sending UserCredentialInfo (upsert) - Iteration {iteration + 1} of {pushTotal} ", null));
                cc.PushCredentialInfoCommand = new PushCredentialInfoCommand
                {
                    PushNum = iteration,
                    PushCount = pushTotal,
                    IsUpsert = true
                };
                cc.PushCredentialInfoCommand.UserCredentialInfos.Add(infos.Skip(start).Take(count));
                cc.PushCredentialInfoCommand = ModifyPushCredentialInfoCommand(cc.PushCredentialInfoCommand, controllerGuid);
                return cc;
            }, (cr) =>
            {
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.Success)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, $"UserCredentialInfos (upsert) iteration {iteration + 1} of {pushTotal} sent successfully to {controller.Name} ", null));
                    // Moving to the next page only after Success keeps pages in order; a failure
                    // never skips a page.
                    iteration++;
                    start = start + count;
                    return iteration < pushTotal;
                }
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.FailureTryagain)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, $"Try again received sending Credentials (upsert). Error FAILURE_TRYAGAIN for controller {controller.Name}", null));
                    return (++failedAttempts) < maxFailedAttemptsCount;
                }
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.FailureStop)
                {
                    stopped = true;
                }
                return false;
            });
        }


        /// <summary>
        /// Sends one PushDoorInfoCommand holding the key, the door flag and the message union of
        /// each package in mups. The reply is judged by its PushCredentialInfoResponse field, and
        /// only FailureTryagain leads to another send, up to the configured attempt limit.
        /// </summary>
        public async Task<bool> SendOnlineDoorInfoCommand(byte[] key, bool isDoor, RepeatedField<MessageUnionPackage> mups, Guid controllerGuid)
        {
            bool stopped = false;
            int failedAttempts = 0;
            int maxFailedAttemptsCount = Globals.Configurations.ControllerCommandManagerMaxFailedAttemptsCount;
            return await SendCommandRepeatedly(controllerGuid, (cc) =>
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "Sending OnlineDoorInfo)", null));
                cc.PushDoorInfoCommand = new PushDoorInfoCommand();
                cc.PushDoorInfoCommand.IsDoor = isDoor;
                // ByteString.CopyFrom copies the key bytes, so later changes to the caller's array
                // do not alter the command.
                cc.PushDoorInfoCommand.Key = ByteString.CopyFrom(key);
                // A null or empty mups just sends the command without message unions.
                if (mups != null && mups.Count > 0)
                {
                    foreach (var packageUnion in mups)
                    {
                        cc.PushDoorInfoCommand.MessageUnions.Add(packageUnion.MessageUnion);
                    }
                }
                return cc;
            }, (cr) =>
            {
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.Success)
                {
                    return false; // all done
                }
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.FailureTryagain)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, "OnlineDoorInfo send failure. Try again...", null));
                    return (++failedAttempts) < maxFailedAttemptsCount;
                }
                if (cr?.PushCredentialInfoResponse?.Response != null && cr.PushCredentialInfoResponse.Response == PushCredentialInfoResponse.Types.Response.FailureStop)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "Failed to send online door info. Stopping", null));
                    stopped = true;
                }
                return false;
            });
        }

        /// <summary>
        /// Sends the connector configuration from GetConnectorConfig in a single round. Every
        /// branch of the reply callback returns false, so no reply, including a failure, leads to a
        /// resend.
        /// </summary>
        public async Task<bool> SendConnectorConfigCommand(Guid controllerGuid)
        {
            bool stopped = false;

            return await SendCommandRepeatedly(controllerGuid, (cc) =>
            {
                this.Log(new LogEntry(LoggingEventType.Information, "sending connectorConfig (Temp static mock config)", null));
                cc.ConfigureConnectorsCommand = new ConfigureConnectorsCommand();
                cc.ConfigureConnectorsCommand.ConnectorConfig = GetConnectorConfig();
                return cc;
            }, (cr) =>
            {
                if (cr?.ConfigureConnectorsResponse?.Response != null && cr.ConfigureConnectorsResponse.Response == ConfigureConnectorsResponse.Types.Response.Success)
                {
                    return false; // all done
                }
                if (cr?.ConfigureConnectorsResponse?.Response != null && cr.ConfigureConnectorsResponse.Response == ConfigureConnectorsResponse.Types.Response.FailureStop)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "ConnectorConfig send error, stop", null));
                    stopped = true;
                }
                return false;
            });
        }


        /// <summary>
        /// Requests the controller's log files once. On Success the reply is kept in
        /// getLogFilesResponse and its LogFile entries are copied into a list inside the callback;
        /// any other reply just ends the exchange.
        /// </summary>
        public async Task PrintLogFiles(System.Guid controllerGuid)
        {
            GetLogFilesResponse getLogFilesResponse = null;
            await SendCommandRepeatedly(controllerGuid, (cc) =>
            {
                this.Log(new LogEntry(LoggingEventType.Information, "sending GetLogFilesCommand", null));
                cc.GetLogFilesCommand = new GetLogFilesCommand();
                return cc;
            }, (cr) =>
            {
                if (cr?.GetLogFilesResponse?.Response != null && cr.GetLogFilesResponse.Response == GetLogFilesResponse.Types.Response.Success)
                {
                    getLogFilesResponse = cr.GetLogFilesResponse;
                    var logList = getLogFilesResponse.LogFile.ToList();
                    return false; // all done
                }
                return false;
            });
        }

        /// <summary>
        /// Builds the default 256-entry input type table: entries 0–2 DoNotUse, 3–100 Local,
        /// 101–103 System, 104–205 Custom, 206–208 System and 209–254 DoNotUse.
        /// SendIOTypesToController then overwrites entries 0–2 with the controller's own input
        /// types.
        /// </summary>
        protected byte[] GetDefaultInputsConfig()
        {
            byte[] inputsConfig = new byte[256];
            inputsConfig[0] = (byte)IoTypesEnum.DoNotUse;
            inputsConfig[1] = (byte)IoTypesEnum.DoNotUse;
            inputsConfig[2] = (byte)IoTypesEnum.DoNotUse;
            // A byte counter is enough here because every loop bound stays below 256.
            for (byte a = 3; a < 101; a++)
            {
                inputsConfig[a] = (byte)IoTypesEnum.Local; 
            }

            inputsConfig[101] = (byte)IoTypesEnum.System;
            inputsConfig[102] = (byte)IoTypesEnum.System;
            inputsConfig[103] = (byte)IoTypesEnum.System;
            for (byte a = 104; a < 206; a++)
            {
                inputsConfig[a] = (byte)IoTypesEnum.Custom;
            }

            inputsConfig[206] = (byte)IoTypesEnum.System;
            inputsConfig[207] = (byte)IoTypesEnum.System;
            inputsConfig[208] = (byte)IoTypesEnum.System;
            for (byte a = 209; a < 255; a++)
            {
                inputsConfig[a] = (byte)IoTypesEnum.DoNotUse;
            }

            return inputsConfig;
        }

        /// <summary>
        /// Same layout as the input table up to entry 103, then 104–120 Custom and 121–254
        /// DoNotUse. SendIOTypesToController overwrites entries 0–2 with the controller's output
        /// types.
        /// </summary>
        protected byte[] GetDefaultOutputsConfig()
        {
            byte[] outputsConfig = new byte[256];
            outputsConfig[0] = (byte)IoTypesEnum.DoNotUse;
            outputsConfig[1] = (byte)IoTypesEnum.DoNotUse;
            outputsConfig[2] = (byte)IoTypesEnum.DoNotUse;
            for (byte a = 3; a < 101; a++)
            {
                outputsConfig[a] = (byte)IoTypesEnum.Local;
            }

            outputsConfig[101] = (byte)IoTypesEnum.System;
            outputsConfig[102] = (byte)IoTypesEnum.System;
            outputsConfig[103] = (byte)IoTypesEnum.System;
            for (byte a = 104; a < 121; a++)
            {
                outputsConfig[a] = (byte)IoTypesEnum.Custom;
            }

            for (byte a = 121; a < 255; a++)
            {
                outputsConfig[a] = (byte)IoTypesEnum.DoNotUse;
            }

            return outputsConfig;
        }
        /// <summary>
        /// Sends one ConfigureIOCommand whose two tables start from the defaults and take the
        /// controller's first three input and output types. ControllerInputs and ControllerOutputs
        /// must each hold at least three entries, or the indexing throws. The reply is only logged
        /// as success or failure, and the callback always returns false, so nothing is resent.
        /// </summary>
        public async Task<bool> SendIOTypesToController(Guid controllerGuid, Controller controller)
        {
            return await SendCommandRepeatedly(controllerGuid, (cc) =>
            {
                // The tables are rebuilt inside the build callback, so each command gets fresh
                // arrays.
                byte[] inputsConfig = GetDefaultInputsConfig();
                byte[] outputConfig = GetDefaultOutputsConfig();
                //First Update The Output expected String with the data from the UI.
                outputConfig[0 + 0] = (byte)controller.ControllerIO.ControllerOutputs[0].OutputType; // Applying Relay 1 Out 1
                outputConfig[0 + 1] = (byte)controller.ControllerIO.ControllerOutputs[1].OutputType; // Applying Relay 1 Out 2
                outputConfig[0 + 2] = (byte)controller.ControllerIO.ControllerOutputs[2].OutputType; // Applying Relay 1 Out 3
                //Then Our Input Array With The UI Data
                inputsConfig[0 + 0] = (byte)controller.ControllerIO.ControllerInputs[0].InputType; // Applying Relay 1 In 1
                inputsConfig[0 + 1] = (byte)controller.ControllerIO.ControllerInputs[1].InputType; // Applying Relay 1 In 2
                inputsConfig[0 + 2] = (byte)controller.ControllerIO.ControllerInputs[2].InputType; // Applying Relay 1 In 3

                cc.ConfigureIOCommand = new ConfigureIOCommand();

                // CopyFrom copies the arrays into the protobuf message.
                cc.ConfigureIOCommand.InputsConfig = ByteString.CopyFrom(inputsConfig);
                cc.ConfigureIOCommand.OutputsConfig = ByteString.CopyFrom(outputConfig);

                return cc;
            }, (cr) =>
            {
                // Through the null-conditional chain a missing reply compares unequal to Success
                // and is logged as a failure.
                if (cr?.ConfigureIOResponse?.Response == ConfigureIOResponse.Types.Response.Success)
                    this.Log(new LogEntry(LoggingEventType.Debug,
                        "Controller " + controller.Name + " - IO configuration successful", null));


                else
                    this.Log(new LogEntry(LoggingEventType.Debug,
                        "Controller " + controller.Name + " -  IO configuration failed", null));


                return false; // all done
            });


        }

        /// <summary>
        /// Sends the caller's SetOutputCommand object as is in one round. The outcome is only
        /// logged, and the callback always returns false.
        /// </summary>
        public async Task<bool> SendSetOutputCommandsToController(Guid controllerGuid, Controller controller,
            SetOutputCommand setOuputCommand)
        {
            return await SendCommandRepeatedly(controllerGuid, (cc) =>
            {
                cc.SetOutputCommand = setOuputCommand;

                return cc;
            }, (cr) =>
            {
                if (cr?.SetOutputResponse?.Response == SetOutputResponse.Types.Response.Success)
                    this.Log(new LogEntry(LoggingEventType.Debug,
                        "Controller " + controller.Name + " - Set output successful", null));


                else
                    this.Log(new LogEntry(LoggingEventType.Debug,
                        "Controller " + controller.Name + " -  Set output failed", null));


                return false; // all done
            });

        }

        /// <summary>
        /// Looks up the output whose Port equals outputNumber and builds one OutputCommand from the
        /// timing. Pulse sets ToggleMillis to DriveTimeMillis, Off sends the inverse of
        /// DriveOutputHigh, and the state and toggle time otherwise come from the output's
        /// settings. Returns false when the port is missing or the attempt throws.
        /// </summary>
        public async Task<bool> TriggerControllerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming)
        {
            // The lambda captures this variable, so the send result is read here even though the
            // lambda's own return value is discarded. It stays false if the port is missing or an
            // exception is thrown first.
            bool success = false;

            Func<Task<bool>> triggerOutput = async () =>
            {
                Controller controller = GetControllerByControllerGuid(controllerGuid);

                var Op = controller.ControllerIO.ControllerOutputs
                                .Where(x => x.Port == outputNumber)
                                .FirstOrDefault();

                if (Op is null)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"TriggerControllerAuxOutput Error: Port Number {outputNumber} not found ", null));
                    return false;
                }

                // Example: Pulse with DriveTimeMillis 500 gives ToggleMillis 500; any other timing
                // gives 0.
                uint timeMillis = (uint)(actionAuxOutputTiming == ActionAuxOutputTiming.Pulse ? Op.DriveTimeMillis : 0);
                // Example: DriveOutputHigh true with Off gives StateHigh false, while every other
                // timing keeps true.
                bool stateHigh = actionAuxOutputTiming == ActionAuxOutputTiming.Off ? !Op.DriveOutputHigh : Op.DriveOutputHigh;
                OutputCommand outputCommand = new OutputCommand() { OutputId = (uint)Op.Port, StateHigh = stateHigh, ToggleMillis = timeMillis };

                this.Log($"OutputCommand: ControllerName {controller.Name} | OutputId {outputCommand.OutputId} | StateHigh {outputCommand.StateHigh} | ToggleMills {outputCommand.ToggleMillis} | ActionAuxOutputTiming {actionAuxOutputTiming}");

                SetOutputCommand setOuputCommand = new SetOutputCommand();
                setOuputCommand.OutputCommands.Add(outputCommand);
                success = await SendSetOutputCommandsToController(controllerGuid, controller, setOuputCommand);
                return success;
            };

            // Any exception from the lookup or the send is logged with its stack trace and turned
            // into a false result instead of propagating.
            try
            {
                await triggerOutput();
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
        /// Pushes configuration to a controller depending on its connection state. Unmanaged and
        /// ConnectionNotReady enable all four command groups, ConnectionReady disables all of them,
        /// and any other state returns before logging. Enabled groups go out in the order IO, time
        /// zones, credentials, doors, each awaited before the next starts.
        /// </summary>
        public async Task SendCommandListToController([NotNull] Controller controller)
        {
            ConnectionState connectionState = ControllerManager.GetControllerConnectionState(controller);

            Dictionary<CommandType, bool> commandsToSend = null;
            switch (connectionState)
            {
                case ConnectionState.Unmanaged:
                    commandsToSend = new Dictionary<CommandType, bool>()
                    {
                        {CommandType.Timezone,true },
                        {CommandType.Credential,true },
                        {CommandType.Door,true },
                        {CommandType.IO, true }
                    };
                    break;
                case ConnectionState.ConnectionNotReady:
                    commandsToSend = new Dictionary<CommandType, bool>()
                    {
                        {CommandType.Timezone,true },
                        {CommandType.Credential,true },
                        {CommandType.Door,true },
                        {CommandType.IO, true }
                    };
                    break;
                case ConnectionState.ConnectionReady:
                    commandsToSend = new Dictionary<CommandType, bool>()
                    {
                        {CommandType.Timezone,false},
                        {CommandType.Credential,false},
                        {CommandType.Door,false},
                        {CommandType.IO, false }
                    };
                    break;
            }
            // Null means the state matched no case above.
            if (commandsToSend == null)
                return;

            // Logged whenever a command list exists, including ConnectionReady, where every entry
            // is false.
            this.Log(new LogEntry(LoggingEventType.Information, $"CommandManager: Synchronizing configuration data with client {controller.GetControllerGuid()}", null));

            // ContainsKey guards the indexer, which throws KeyNotFoundException for an absent key.
            if (commandsToSend.ContainsKey(CommandType.IO) && commandsToSend[CommandType.IO])
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"CommandManager: Sending IO to {controller.GetControllerGuid()}", null));

                await SendIOTypesToController(controller.GetControllerGuid(), controller);
            }
            if (commandsToSend.ContainsKey(CommandType.Timezone) && commandsToSend[CommandType.Timezone])
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"CommandManager: Sending Timezones to {controller.GetControllerGuid()}", null));
                await SendTimeZonesToController(null,controller);
            }
            if (commandsToSend.ContainsKey(CommandType.Credential) && commandsToSend[CommandType.Credential])
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"CommandManager: Sending Credentials to {controller.GetControllerGuid()}", null));
                await SendAllCredentialInfosToControllerPaginated(controller);
            }
            if (commandsToSend.ContainsKey(CommandType.Door) && commandsToSend[CommandType.Door])
            {
                this.Log(new LogEntry(LoggingEventType.Information, $"CommandManager: Sending Doors to {controller.GetControllerGuid()}", null));
                await SendDoorsToController(null, controller);
            }
        }

       
        /// <summary>
        /// Builds a configuration key by appending individualConfig to the door-type prefix; for
        /// example, Online with 2 gives ONLINE_DOOR_INFO followed by 2. Any door type other than
        /// Online or Offline yields an empty string.
        /// </summary>
        protected string GetConfigCommandIdForLocation(Common.Server.DoorTypeEnum doorType, int individualConfig)
        {
            string commandKey = "";
            switch (doorType)
            {
                case Common.Server.DoorTypeEnum.Online:
                    commandKey = ControllerConfigurationKeys.ONLINE_DOOR_INFO + individualConfig;
                    break;
                case Common.Server.DoorTypeEnum.Offline:
                    commandKey = ControllerConfigurationKeys.OFFLINE_DOOR_INFO + individualConfig;
                    break;
            }
            return commandKey;
        }

        /// <summary>
        /// Renames a controller and pushes the new name to it. It needs a stored
        /// DEFAULT_CONTROLLER_NAME_COMMAND configuration matching the agent code and the hardware
        /// and firmware revisions; without one it changes nothing and returns false. With one, it
        /// saves the new name to the database first, then sends the template with the name filled
        /// in. It returns true only after a Success reply.
        /// </summary>
        public async Task<bool> SetControllerNameCommand(System.Guid controllerGuid, System.Guid controllerId, string newControllerName, string agentCode, string hardwareRevision, string firmwareRevision)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"Calling reboot from Standard Controller Command Manager.", null));
            
            var controllerConfiguration = _unitOfWork.GetControllerConfigurationRepositoryAsync().GetNoTrack();
            // All four fields must match; FirstOrDefault takes the first match and gives null when
            // there is none.
            var specificControllerConfiguration = controllerConfiguration
                .Where(x => x.Key == ControllerConfigurationKeys.DEFAULT_CONTROLLER_NAME_COMMAND && x.AgentCode == agentCode && x.HardwareVer == hardwareRevision && x.FirmwareVer == firmwareRevision)
                .FirstOrDefault();
            bool success = false;
            if (specificControllerConfiguration is not null)
            {
                var controller = _unitOfWork.GetControllerRepositoryAsync().GetNoTrack()
                    .Where(x => x.Id == controllerId)
                    .FirstOrDefault();
                string commandContent = specificControllerConfiguration.Value;
              

                controller.Name = newControllerName;
                // Every {controllerName} placeholder in the stored template becomes the new name
                // before the generic values are applied.
                commandContent = commandContent.Replace(@"{controllerName}", controller.Name);
                commandContent = ModifyCommandContentGenericValues(commandContent, controllerGuid);
                //Save controller & Default controller name command for the new name 
                _unitOfWork.GetControllerRepositoryAsync().Update(controller);
                // The commit happens before the command is sent, so a failed or unanswered send
                // does not undo the rename.
                await _unitOfWork.CommitAsync();

              

                CommandAlertItem commandedAlert = new CommandAlertItem(Sytaro.Communication.Common.Shared.CommandType.DefaultControllerName, commandContent);
                CommandItem ci = new CommandItem(controllerGuid, ControllerConfigurationKeys.DEFAULT_CONTROLLER_NAME_COMMAND, commandContent, false);

                success = await SendCommandRepeatedly(controllerGuid, (cc) =>
                {
                    this.Log(new LogEntry(LoggingEventType.Information, "sending DefaultControllerName", null));

                    cc.PushControllerConfigurationCommand = new PushControllerConfigurationCommand();
                    cc.PushControllerConfigurationItemExtendedCommand =
                        new Sytaro.Communication.CloudServerProxy.PushControllerConfigurationItemExtendedCommand();

                    Sytaro.Communication.CloudServerProxy.ControllerConfigurationItem cfgItem =
                        new Sytaro.Communication.CloudServerProxy.ControllerConfigurationItem();
                    // One item copied from ci goes into both the plain and the extended
                    // configuration commands, so both carry the same item.
                    cfgItem.CopyIn(ci);

                    cc.PushControllerConfigurationCommand.ControllerConfigurationItems.Add(cfgItem);
                    cc.PushControllerConfigurationItemExtendedCommand.ControllerConfigurationItems.Add(cfgItem);
                    this.Log(new LogEntry(LoggingEventType.Information, "   " + ci.CommandKey + ": " + ci.CommandData, null));

                    return cc;
                }, (cr) =>
                {
                    // Only a Success on the regular response sets success. A Fail on the only-fail
                    // response, or any other reply, ends the exchange with success still false.
                    if (cr?.PushControllerConfigurationCommandResponse?.Response != null &&
                        cr.PushControllerConfigurationCommandResponse.Response ==
                        PushControllerConfigurationCommandResponse.Types.Response.Success)
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, "batched reset controller name command", null));
                        success = true;
                        return false; // sent single controller config item, stop here
                    }
                    if (cr?.PushControllerConfigurationOnlyFailCommandResponse?.Response != null &&
                        cr.PushControllerConfigurationOnlyFailCommandResponse.Response ==
                        PushControllerConfigurationOnlyFailCommandResponse.Types.Response.Fail)
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, "PushControllerConfigurationOnlyFailCommand reset controller name failed", null));
                        return false; // all done
                    }
                    return false;
                });
            }

            return success;
          
        }

        /// <summary>
        /// Splits the firmware image into chunkSize pieces, sends one per command and attaches
        /// md5Hash only to the last. Example: 1000 bytes with chunkSize 300 gives 3 full chunks
        /// plus a remainder of 100, so chunkCount is 4. The offsets are then 0, 300, 600 and 900,
        /// and the last chunk is 100 bytes long. chunkSize must be non-zero, since it is used as a
        /// divisor.
        /// </summary>
        public async Task<bool> GenericSendPushFirmwareCommand(System.Guid controllerGuid, byte[] bytes, int chunkSize, string md5Hash)
        {
            var numBytes = bytes.Length;
            int iteration = 0;
            int chunkCount = numBytes / chunkSize;
            // Rounds up so a partial final chunk is still counted.
            if ((numBytes % chunkSize) != 0) { ++chunkCount; }
            int failedAttempts = 0;
            // Shared by all chunks: try-agains across the whole upload count against one limit.
            int maxFailedAttemptsCount = Globals.Configurations.ControllerCommandManagerMaxFailedAttemptsCount;
            bool stopped = false;
            await SendCommandRepeatedly(
                controllerGuid, (cc) =>
                {
                    this.Log("sending firmware - " + (iteration + 1).ToString() + " of " + chunkCount.ToString());

                    // init command components
                    var offset = iteration * chunkSize;
                    // Math.Min trims the last chunk to the bytes that remain after offset.
                    var remaining = Math.Min(chunkSize, (numBytes - offset));
                    byte[] buf = new byte[remaining];
                    Buffer.BlockCopy(bytes, offset, buf, 0, remaining);
                    cc.FirmwareUpgradeCommand = new FirmwareUpgradeCommand
                    {
                        ChunkCount = chunkCount,
                        ChunkNum = iteration,
                        ChunkBytes = ByteString.CopyFrom(buf)
                    };

                    // Only the final chunk, where iteration + 1 equals chunkCount, carries
                    // md5Hash.
                    if ((iteration + 1) == chunkCount)
                    {
                        cc.FirmwareUpgradeCommand.Md5Hash = md5Hash;
                    }
                    return cc;
                }, (cr) =>
                {
                    if (cr?.FirmwareUpgradeResponse?.Response != null && cr.FirmwareUpgradeResponse.Response == FirmwareUpgradeResponse.Types.Response.Success)
                    {
                        // iteration successfully sent, send next iteration
                        this.Log("   firmware chunk sent");
                        iteration++;

                        // continue while there are chunks to send
                        return iteration < chunkCount;
                    }
                    if (cr?.FirmwareUpgradeResponse?.Response != null && cr.FirmwareUpgradeResponse.Response == FirmwareUpgradeResponse.Types.Response.FailureTryagain)
                    {
                        this.Log("   firmware chunk error");
                        return (++failedAttempts) < maxFailedAttemptsCount;
                    }
                    // FailureReset is the only reply that sets stopped. Any other unexpected reply
                    // just ends the loop, and the final check on iteration still reports that as a
                    // failure.
                    if (cr?.FirmwareUpgradeResponse?.Response != null && cr.FirmwareUpgradeResponse.Response == FirmwareUpgradeResponse.Types.Response.FailureReset)
                    {
                        stopped = true;
                    }
                    return false;
                });

            if (!stopped)
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "firmware chunk transmission finished", null));
            }

            // True only when no FailureReset arrived and every chunk was acknowledged. Running out
            // of try-agains leaves iteration below chunkCount and gives false.
            return !stopped && iteration >= chunkCount;
        }
    }
}
