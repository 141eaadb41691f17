/*
 * Pushes a controller's stored door update data to that controller. It reads the first door-type
 * cache row for the controller, parses its stored bytes into message packages and looks up the
 * row's latest door key. A beforeSend hook then wraps those packages and that key into a LockAcm
 * on the outgoing command, and every response is accepted. The outcome is the result of
 * SendCommands, or false if any exception is caught.
 */
using System;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using Models.AcsController;
using Models.AcsMpd;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using JailCamp = Models.AcsController.JailCamp;
using Smtp = Models.AcsController.Smtp;

namespace Sytaro.Communication.Server.Managers
{
    public partial class StandardControllerCommandManager: ControllerCommandManagerBase, IStandardControllerCommandManager
    {
        /// <summary>
        /// Description: Sends the online door info data to controller. 
        /// </summary>
        private async Task<bool> PushOnlineDoorInfoToController(Guid controllerGuid)
        {
            bool result = false;
            bool stopped = false;

            try
            {
                // The controller's id filters the cache query, and its numbers and location later
                // address the LockJoin.
                var controller = GetControllerByControllerGuid(controllerGuid);
                bool isDoor = false;
                RepeatedField<MessageUnionPackage> mups = new RepeatedField<MessageUnionPackage>();
                // These empty defaults remain when no usable cache row exists, and then beforeSend
                // returns commands unchanged.
                byte[] key = new byte[] { };

                using (CommonModelContext u = new CommonModelContext())
                {
                    // Only the first row matching both door type and controller is used;
                    // FirstOrDefault gives null when none match.
                    var doorCache = _doorUpdateInfoCacheRepository.GetAsQueryable(u)
                        .Where(d => d.Door.DoorType == (short)DoorTypes.Door && d.Door.ControllerId == controller.ControllerId)
                        .FirstOrDefault();
                    // A row with no stored LockUpdateInfo counts as no door, so isDoor stays
                    // false.
                    if (doorCache != null && doorCache.LockUpdateInfo != null)
                    {
                        isDoor = true;
                        // The stored bytes are a serialized LockUpdateInfo protobuf message.
                        var doorInfo = LockUpdateInfo.Parser.ParseFrom(doorCache.LockUpdateInfo);
                        mups = doorInfo.MessageUnionPackages;

                        // The key comes from the newest door key of this cache row.
                        var doorKey = _doorKeyManager.GetLatestDoorKey(doorCache.DoorUpdateInfoCacheId);
                        key = _doorKeyManager.GetKeyFromDoorKey(doorKey);

                        doorInfo = null;
                        doorKey = null;
                    }
                    doorCache = null;
                }
                
                int maxFailedAttemptsCount = 3;
                int failedAttempts = 0;

                // The hook passed to SendCommands swaps the command's Acm payload for a LockAcm
                // when door data was found.
                Func<ControllerCommand, ControllerCommand> beforeSend = (command) =>
                {
                    if (isDoor)
                    {
                        // Each .Value throws when the field is null, and Convert.ToByte throws
                        // OverflowException outside 0–255, so a controller number of 256 fails
                        // here.
                        var lockJoin = new LockJoin
                        {
                            LockADD = Convert.ToByte(controller.FirstControllerNumber.Value),
                            LockGroup = Convert.ToByte(controller.SecondControllerNumber.Value),
                            LockNumber = Convert.ToByte(controller.ThirdControllerNumber.Value),
                            LockLocation = Convert.ToInt32(controller.LocationId.Value),
                            StartIndexInGlobalRecord = 0,
                            SqlId = "",
                            Key = Google.Protobuf.ByteString.CopyFrom(key)
                        };

                        var lockAcm = new LockAcm
                        {
                            LockJoin = lockJoin,
                            Mups = { mups }
                        };

                        command.LockAcm = lockAcm;
                        // Clearing Acm leaves LockAcm as the only payload on the command.
                        command.Acm = null;
                    }

                    return command;
                };

                // Every response is accepted, so success depends only on SendCommands.
                Func<ControllerResponse, bool> responseVerify = (response) =>
                {
                    return true;
                };

                this.Log($"PushOnlineDoorInfoToController send");
                result = await SendCommands(controller, beforeSend, responseVerify);
                this.Log($"PushOnlineDoorInfoToController end");
            }
            catch (Exception ex)
            {
                // Any failure while loading data or sending is logged and reported as false.
                this.Log(new LogEntry(LoggingEventType.Error, $"Exception when trying to push offline lock message - {ex.Message}", ex));
                result = false;
            }

            return result && !stopped;
        }
    }
}
