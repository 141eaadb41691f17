/*
 * Contract for controller-level operations: listing pending and connected controllers, reading
 * advertisement contexts, sending door, firmware, log, credential, reader and restart commands,
 * and updating controller records. Door commands take a door id and a message Guid, most also a
 * source context identifying who asked. Most operations are asynchronous and report success as a
 * bool.
 */
using Models.AcsController;
using Sytaro.Business.Entities;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Core.Context;
using System;
using Sytaro.Core.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Sytaro.Communication.Common.Server
{
	public interface IControllerCommandManager
	{
		ReadOnlyObservableCollection<Controller> GetPendingControllerList();
        IEnumerable<Guid> GetConnectedControllerGuids();
		IList<AdvertisementDataContext> GetAdvDataContexts();
		bool IsControllerConnected(Guid controllerGuid);
		Task<bool> UpdateFirmwareAsync(Guid controllerGuid, byte[] bytes);
		Task<bool> PushCredentialInfoAsync();
		Task<bool> UnlockDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid);
		Task<bool> ToggleDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid);
		Task<bool> LockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid);
		Task<bool> CancelLockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageUuid);
		Task<bool> RequestLockInfoUpdateAsync(ISourceContext sourceContext, int doorId, Guid messageUuid);
		Task<bool> RequestRemoteUpdateDoorAsync(int doorId, Guid messageUuid);
        Task<bool> RequestRemoteUpdateFirmwareAsync(int doorId, Guid messageUuid, int firmwareId);
		Task<bool> RequestRemotePullLogsAsync(int doorId, Guid messageUuid, bool includeClearLogs);
		Task<bool> ResetReaderComms(int doorId, List<int> readerIds);
        Task<bool> CancelLockMessageAsync(Guid lockMessageUUID);

		Task<IEnumerable<LogFile>> GetLogFiles(int controllerId);
		/// <summary>
		/// Synchronous, unlike most members here; overridePending defaults to false.
		/// </summary>
		Controller UpdateController(Controller o, bool resetCodes, bool overridePending = false);
		
		void TriggerControllerDoorInfoPush(Guid controllerGuid);
		/// <summary>
		/// Returns its bool synchronously rather than as a Task, unlike the restart and scan
		/// requests below it.
		/// </summary>
		bool TriggerControllerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming);
		Task<bool> RestartControllerAsync(Guid controllerGuid, bool osRestart);
		Task<bool> TryPushScanRequestToControllerAsync(Guid controllerGuid);
	}
}
