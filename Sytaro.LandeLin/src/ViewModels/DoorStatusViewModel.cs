/*
 * Tracks the progress of messages sent to one door's lock by polling the door state provider and
 * exposing the latest tracker item to the view. Whenever CurrentLockMessageUuid takes a non-empty
 * value, a throttled subscription runs TrackNewMessageCommand, which starts StartStatusPolling on
 * a worker thread. That loop invokes GetLatestLockMessageTrackerItemForDoorCommand every 750 ms on
 * the UI thread. Each non-null result replaces LastLockMessageTrackerItem and
 * CurrentLockMessageUuid, and the replacement raises PercentComplete and IsFirmwareUploading for
 * the view. A loop stops about a second after the latest item reaches a status that
 * IsActiveLockMessageStatus treats as finished; every command and subscription belongs to one
 * CompositeDisposable released in Dispose.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Extensions.Dialogs;
using System.Linq;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class DoorStatusViewModel : ReactiveObject, IActivatableViewModel, IDisposable, IFirmwarePushDoorStatusViewModel
    {
        /// <summary>
        /// Owns every command, the UUID subscription and each polling loop; disposing it stops a
        /// loop even if its message never reaches a finished status.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private ICustomDialogManager _dialogManager;
        private IDoorStateProvider _doorStateProvider;
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator(); 
        private Guid _currentLockMessageUuid;
        private bool _isLockMessageRunning;
        private LockMessageTrackerItem _lastLockMessageTrackerItem;
		private int _doorId;
        private LockMessageType _currentLockMessageType;
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
        private bool _clearLogs;
        /// <summary>
        /// Setting a different non-empty value starts a new polling loop after a 500 ms quiet
        /// period; Guid.Empty is filtered out by that subscription, and setting the same value
        /// raises nothing.
        /// </summary>
        public Guid CurrentLockMessageUuid
        {
            get
            {
                return _currentLockMessageUuid;
            }
            set
            {
                Console.WriteLine(string.Format("Setting CurrentLockMessageUuid  to {0}", value));
                this.RaiseAndSetIfChanged(ref _currentLockMessageUuid, value);
                Console.WriteLine(string.Format("Ensure setting CurrentLockMessageUuid  to {0}", _currentLockMessageUuid));

            }
        }

        public bool IsLockMessageRunning
        {
            get => _isLockMessageRunning;
            set => this.RaiseAndSetIfChanged(ref _isLockMessageRunning, value);
        }

        /// <summary>
        /// Besides its own change, the setter raises both derived properties, since they are
        /// computed from this item and have no backing field. For example, message union 3 of 12
        /// shows "25%", and 1 of 3 truncates to "33%".
        /// </summary>
        public LockMessageTrackerItem LastLockMessageTrackerItem
        {
            get => _lastLockMessageTrackerItem;
            set
            {
                this.RaiseAndSetIfChanged(ref _lastLockMessageTrackerItem, value);
                this.RaisePropertyChanged(nameof(PercentComplete));
                this.RaisePropertyChanged(nameof(IsFirmwareUploading));
            }
        }

        /// <summary>
        /// How far the tracked message has been sent, by message union ("25%"); empty before the
        /// first union.
        /// </summary>
        public string PercentComplete =>
            LastLockMessageTrackerItem == null || LastLockMessageTrackerItem.TotalMessageUnionCount == 0
                ? string.Empty
                : $"{LastLockMessageTrackerItem.CurrentMessageUnionNumber * 100 / LastLockMessageTrackerItem.TotalMessageUnionCount}%";

        /// <summary>
        /// A firmware message is being sent to the lock.
        /// </summary>
        public bool IsFirmwareUploading =>
            LastLockMessageTrackerItem != null && LastLockMessageTrackerItem.LockMessageType == LockMessageType.LM_FIRMWARE && IsActiveLockMessageStatus(LastLockMessageTrackerItem);

        /// <summary>
        /// Read on every poll, so a change redirects all later door queries.
        /// </summary>
        public int DoorId
        {
            get => _doorId;
            set => this.RaiseAndSetIfChanged(ref _doorId,value);
        }

        /// <summary>
        /// Passed with every door query; the constructor starts it at LM_GENERIC.
        /// </summary>
        public LockMessageType CurrentLockMessageType
        {
            get => _currentLockMessageType;
            set => this.RaiseAndSetIfChanged( ref _currentLockMessageType, value);
        }

        public bool ClearLogs
        {
            get => _clearLogs;
            set => this.RaiseAndSetIfChanged( ref _clearLogs, value);
        }

        public ReactiveCommand<Unit, Unit> TrackNewMessageCommand { get; private set; }
        public ReactiveCommand<Unit, LockMessageTrackerItem> GetLatestLockMessageTrackerItemForUuidCommand { get; }
        public ReactiveCommand<Unit, LockMessageTrackerItem> GetLatestLockMessageTrackerItemForUuidIfActiveCommand { get; }
        public ReactiveCommand<Unit, LockMessageTrackerItem> GetLatestLockMessageTrackerItemForDoorCommand { get; }


        /// <summary>
        /// Both provider parameters fall back to Splat's locator when null. The initial Guid.Empty
        /// does not start polling, because the UUID subscription filters it out.
        /// </summary>
        public DoorStatusViewModel( int doorId,
                                    IDoorStateProvider doorStateProvider = null,
                                    ICustomDialogManager dialogManager = null)
        {
            Console.WriteLine(string.Format("---   New DoorStatusViewModel Created - DoorID {0} ", doorId));
            CurrentLockMessageUuid = Guid.Empty;
            IsLockMessageRunning = true;
            DoorId = doorId;
            CurrentLockMessageType = LockMessageType.LM_GENERIC;
            _doorStateProvider = doorStateProvider ??  Splat.Locator.Current.GetService<IDoorStateProvider>();
            _dialogManager = dialogManager ?? Splat.Locator.Current.GetService<ICustomDialogManager>();




            _clearLogs = false;


            // Runs StartStatusPolling through Task.Run; the command completes as soon as the loop
            // is subscribed, and the loop then runs on its own subscription rather than inside the
            // command.
            TrackNewMessageCommand = ReactiveCommand.CreateFromTask( _ =>
            {
                Console.WriteLine(string.Format("TrackNewMessageCommand (Door Id: {0}", DoorId));
                return Task.Run(() => StartStatusPolling());
            })
                                                    .DisposeWith(_disposables);


            // Looks the tracker item up by the current UUID instead of by door; unlike the door
            // command, its result never changes CurrentLockMessageUuid.
            GetLatestLockMessageTrackerItemForUuidCommand = ReactiveCommand.CreateFromTask(async ( _) =>
            {
                Console.WriteLine("GetLatestLockMessageTrackerItemForUuidCommand");
                var getTask = _doorStateProvider.GetLatestLockMessageTrackerItemForUuidAsync(CurrentLockMessageUuid);
                return  await getTask;
            }).DisposeWith(_disposables);

            // Null results are only logged, and the previous item is kept. prevCurrent and
            // prevTotal fall back to -1 when there was no item, so a first result with
            // non-negative counts is reported as changed; the changed flag is only logged.
            GetLatestLockMessageTrackerItemForUuidCommand
                .Subscribe( lockMessageTrackerItem =>
                {
                    if (lockMessageTrackerItem != null)
                    {
                        this.Log().Debug(string.Format("GetLatestLockMessageTrackerItemForUuidCommand - item {0} LockMessageStatus {1}",
                            lockMessageTrackerItem.LockMessageUUID,lockMessageTrackerItem.LockMessageStatus));

                        this.Log().Debug(string.Format("Service Result (UUID) - CurrentResponseBundleCount: {0}, TotalExpectedReponseBundleCount: {1}",
                            lockMessageTrackerItem.CurrentResponseBundleCount, lockMessageTrackerItem.TotalExpectedReponseBundleCount));

                        int prevCurrent = LastLockMessageTrackerItem?.CurrentResponseBundleCount ?? -1;
                        int prevTotal = LastLockMessageTrackerItem?.TotalExpectedReponseBundleCount ?? -1;
                        this.Log().Debug(string.Format("Before update (UUID) - CurrentResponseBundleCount: {0}, TotalExpectedReponseBundleCount: {1}",
                            prevCurrent, prevTotal));

                        LastLockMessageTrackerItem = lockMessageTrackerItem;
                        LastLockMessageTrackerItem.LockMessageStatus = lockMessageTrackerItem.LockMessageStatus;
                        LastLockMessageTrackerItem.CurrentResponseBundleCount = lockMessageTrackerItem.CurrentResponseBundleCount;
                        LastLockMessageTrackerItem.TotalExpectedReponseBundleCount = lockMessageTrackerItem.TotalExpectedReponseBundleCount;
                        
                        
                        bool changed = prevCurrent != LastLockMessageTrackerItem.CurrentResponseBundleCount ||
                                      prevTotal != LastLockMessageTrackerItem.TotalExpectedReponseBundleCount;
                        
                        this.Log().Debug(string.Format("After update (UUID) - CurrentResponseBundleCount: {0}, TotalExpectedReponseBundleCount: {1}, Changed: {2}",
                            LastLockMessageTrackerItem.CurrentResponseBundleCount, 
                            LastLockMessageTrackerItem.TotalExpectedReponseBundleCount, 
                            changed));
                    }
                    else
                    {
                        this.Log().Debug("GetLatestLockMessageTrackerItemForUuidCommand - result is null");
                    }
                }).DisposeWith(_disposables);

            // Handled so a failed lookup is logged rather than passed to ReactiveUI's default
            // exception handler; the last item stays as it was.
            GetLatestLockMessageTrackerItemForUuidCommand
                .ThrownExceptions
                .Subscribe(x =>
                {
                    this.Log().ErrorException("Error getting tracker item", x);
                });

		    // Passes DoorId and CurrentLockMessageType to the provider; this is the command the
		    // polling loop runs on each tick.
		    GetLatestLockMessageTrackerItemForDoorCommand = ReactiveCommand.CreateFromTask<LockMessageTrackerItem>(async ( _) =>
		    {
                this.Log().Debug(string.Format("Calling  GetLatestLockMessageTrackerItemForDoorCommand for DoorId {0}", DoorId));
		        var getTask = _doorStateProvider.GetLatestLockMessageTrackerItemsForDoorAsync(DoorId, CurrentLockMessageType);
		        return  await getTask;
            }).DisposeWith(_disposables);

            // The Where drops null results, so the loop's stop condition only ever sees real items
            // and the last item survives an empty poll.
            GetLatestLockMessageTrackerItemForDoorCommand
			    .Where(x => x != null)
			    .Subscribe(result =>
            {   
                this.Log().Debug(string.Format("GetLatestLockMessageTrackerItemForDoorCommand found {1} for DoorId {0}",DoorId, result.LockMessageUUID));

                // Track the previous values locally
                this.Log().Debug(string.Format("Service Result - CurrentResponseBundleCount: {0}, TotalExpectedReponseBundleCount: {1}, Status: {2}", 
                    result.CurrentResponseBundleCount, result.TotalExpectedReponseBundleCount, result.LockMessageStatus));

                int prevCurrent = LastLockMessageTrackerItem?.CurrentResponseBundleCount ?? -1;
                int prevTotal = LastLockMessageTrackerItem?.TotalExpectedReponseBundleCount ?? -1;
                this.Log()
                    .Debug(string.Format("Before update - CurrentResponseBundleCount: {0}, TotalExpectedReponseBundleCount: {1}",
                    prevCurrent, prevTotal));

                // Copying the result's UUID here means a newer message on the same door switches
                // tracking to it; because a changed UUID passes the throttled subscription, it
                // also starts another polling loop beside the running one.
                CurrentLockMessageUuid = result.LockMessageUUID;
                // The assignment raises LastLockMessageTrackerItem, which the loop's TakeUntil
                // watches; a finished status here starts the one-second countdown to stopping.
                LastLockMessageTrackerItem = result;
                LastLockMessageTrackerItem.CurrentResponseBundleCount = result.CurrentResponseBundleCount;
                LastLockMessageTrackerItem.TotalExpectedReponseBundleCount = result.TotalExpectedReponseBundleCount;
                
                // Check if the values actually changed
                bool changed = prevCurrent != LastLockMessageTrackerItem.CurrentResponseBundleCount || 
                              prevTotal != LastLockMessageTrackerItem.TotalExpectedReponseBundleCount;
                
                this.Log().Debug(string.Format("After update - CurrentResponseBundleCount: {0}, TotalExpectedReponseBundleCount: {1}, Changed: {2}", 
                    LastLockMessageTrackerItem.CurrentResponseBundleCount, 
                    LastLockMessageTrackerItem.TotalExpectedReponseBundleCount,
                    changed));
            }).DisposeWith(_disposables);

    
	    // Handled so a failed poll is logged rather than sent to ReactiveUI's default exception
	    // handler; LastLockMessageTrackerItem keeps its previous value.
	    GetLatestLockMessageTrackerItemForDoorCommand
		    .ThrownExceptions
		    .Subscribe(ex =>
		    {
                this.Log().ErrorException("Error getting message tracking information", ex);
		    });


            // Every time CurrentLockMessageUuid changes, call the TrackNewMessageCommand  
            //  RxApp.MainThreadScheduler ensures that the method execution is last scheduled in the UI thread queue of events
            this.WhenAnyValue(x => x.CurrentLockMessageUuid)
                        .Where(x => x != Guid.Empty)
                        .Select(x => Unit.Default)
                        .Throttle(TimeSpan.FromMilliseconds(500), RxApp.MainThreadScheduler) // wait 500 ms to ensure everything has been initialized on the UI thread queue
                        .InvokeCommand(TrackNewMessageCommand)
                        .DisposeWith(_disposables);
            
        }


        /// <summary>
        /// Decides whether polling should continue for an item. Connection and sending stages count
        /// as active, while each listed end, failure or busy status counts as finished. A null item
        /// counts as active, since nothing has been received for it yet.
        /// </summary>
        public bool IsActiveLockMessageStatus(LockMessageTrackerItem item)
        {
            if (item == null)
            {
                return true;
            }

            switch (item.LockMessageStatus)
            {
                case LockMessageStatus.UNKNOWN:
                case LockMessageStatus.DONE:
                case LockMessageStatus.FAILURE_TRYAGAIN:
                case LockMessageStatus.FAILURE_STOP:
                case LockMessageStatus.FAILURE_INVALID_KEYS:
                case LockMessageStatus.FAILURE_NOT_IN_RANGE:
                case LockMessageStatus.BLE_BUSY:
                case LockMessageStatus.BLE_CANCELED:
                case LockMessageStatus.CANCELLED:
                case LockMessageStatus.ERROR:
                case LockMessageStatus.BUSY:
                {
                    Console.WriteLine(string.Format("LockMessageStatus {0} is NOT active",
                        item.LockMessageStatus));
                    return false;
                }
                case LockMessageStatus.BLE_INIT:
                case LockMessageStatus.BLE_CONNECTED:
                case LockMessageStatus.BLE_MTU_NEGOTIATED:
                case LockMessageStatus.BLE_AUTHENTICATED:
                case LockMessageStatus.SENT_PENDING:
                case LockMessageStatus.SYNCHRONIZING:
                case LockMessageStatus.SENDING_COMMAND:
                    Console.WriteLine(string.Format("LockMessageStatus {0} is active",
                                        item.LockMessageStatus));
                    return true;

                // Statuses missing from both lists end polling rather than keep it running, and a
                // warning is written.
                default:
                {
                    Console.WriteLine(string.Format("WARNING:LockMessageStatus Not mapped: {0}", item.LockMessageStatus));
                    return false;
                }
            }

        }
        /// <summary>
        /// Started once per tracked message through TrackNewMessageCommand. Each call adds a
        /// separate interval subscription to _disposables, which lives until its stop condition
        /// fires or the view model is disposed.
        /// </summary>
        public void StartStatusPolling()
        {

            //First thing we do is set the LockMessageStatus to SENDING_COMMAND
            //since we can't count on the message having already started running.
            //we have a poll to check and get the actual status every 750ms per message 
            if (LastLockMessageTrackerItem != null)
            {
                // WhenAnyValue hands TakeUntil the current item at once, so an item still marked
                // DONE from the previous message would stop the new loop after one second. Marking
                // it active prevents that; the mutation itself raises no property change.
                LastLockMessageTrackerItem.LockMessageStatus = LockMessageStatus.SENDING_COMMAND;
            }

            // The stop signal is delayed 1000 ms, so one or two more 750 ms ticks still fetch the
            // final status. While the door command is executing it reports that it cannot execute,
            // and InvokeCommand skips that tick instead of queuing it.
            Console.WriteLine("StartStatusPolling");
            //The ObserveOn() invokes the command on the main app thread
            Observable.Interval(TimeSpan.FromMilliseconds(750))
	            .Select(_ => Unit.Default)
	            .TakeUntil(
		            this.WhenAnyValue(x => x.LastLockMessageTrackerItem)
			            .Where( (item) => item != null && IsActiveLockMessageStatus(item) == false)
			            .Delay(TimeSpan.FromMilliseconds(1000), RxApp.MainThreadScheduler))
	            .ObserveOn(RxApp.MainThreadScheduler)
	            .InvokeCommand(GetLatestLockMessageTrackerItemForDoorCommand) // Get the status of the command while it is still active
                .DisposeWith(_disposables);
        }

        /// <summary>
        /// Ends all commands, the UUID subscription and any running polling loops in one call.
        /// </summary>
        public void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        /// Implemented explicitly, so the activator is reachable only through
        /// IActivatableViewModel.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;
    }
}
