/*
 * Shows the audit log entries for one door, taken from the audit-log provider's shared cache, and
 * offers commands to page in more logs, refresh, pull logs from the lock through a bridge, edit an
 * entry and jump to the user and credential behind an entry. The constructor does all the wiring.
 * It resolves providers, either injected or from Splat's Locator, and restores the time-display
 * preferences. It then builds the commands and binds a DynamicData pipeline that filters the
 * provider's All cache by event source, door, date range and future dates into AuditLogs on the
 * main thread. Last, it starts the first page load and the video-integration check. Most
 * subscriptions are collected in Disposables, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using Sytaro.Communication.Common;
using Sytaro.Core.Enums;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.Core;
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Acts as a routable, activatable tab whose list contents come from the provider's cache
    /// rather than from data held here.
    /// </summary>
    public class ViewDoorLogsViewModel : TabReactiveObject, IViewDoorLogsViewModel, IRoutableViewModel, IDisposable, IActivatableViewModel
    {
        /// <summary>
        /// Resolved once when the object is built and used only to post localized status text after
        /// a refresh succeeds or fails.
        /// </summary>
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        private IAuditLogProvider _auditLogProvider;
        private IDoorProvider _doorProvider;
        private IUserProvider _userProvider;
        private ICredentialProvider _credentialProvider;
        private ICustomDialogManager _dialogManager;
        private IVideoIntegrationProvider _videoIntegrationProvider;

        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        public ReadOnlyObservableCollection<AuditLog> AuditLogs => _auditLogs;
        /// <summary>
        /// Exposes the same bound collection as AuditLogs, so both properties show identical
        /// entries.
        /// </summary>
        public ReadOnlyObservableCollection<AuditLog> Operators => _auditLogs;
        /// <summary>
        /// Assigned by the Bind call in the constructor's pipeline, which is why it can be readonly
        /// and is never null after construction.
        /// </summary>
        private readonly ReadOnlyObservableCollection<AuditLog> _auditLogs;

        private string _selectedItemsText = string.Empty;
        public string SelectedItemsText
        {
            get
            {
                return _selectedItemsText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedItemsText, value);
            }
        }

        private DoorStatusViewModel _currentDoorStatusVM;
        public DoorStatusViewModel CurrentDoorStatusVM
        {
            get
            {
                return _currentDoorStatusVM;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _currentDoorStatusVM, value);
            }
        }

        private bool _isBridgeAvailable;
        public bool IsBridgeAvailable
        {
            get
            {
                return _isBridgeAvailable;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _isBridgeAvailable, value);
            }
        }

        private DateTime? _filterStartDate;
        public DateTime? FilterStartDate
        {
            get
            {
                return _filterStartDate;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _filterStartDate, value);
            }
        }

        private DateTime? _filterEndDate;
        public DateTime? FilterEndDate
        {
            get
            {
                return _filterEndDate;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _filterEndDate, value);
            }
        }

        private bool _isDateFilterApplied;
        public bool IsDateFilterApplied
        {
            get
            {
                return _isDateFilterApplied;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _isDateFilterApplied, value);
            }
        }

        private bool _enableVideoIntegration;
        public bool EnableVideoIntegration
        {
            get
            {
                return _enableVideoIntegration;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _enableVideoIntegration, value);
            }
        }

        private bool _showLocalTime;
        public bool ShowLocalTime
        {
            get => _showLocalTime;
            set
            {
                // Each change is logged before and after assignment, and a constructor
                // subscription writes every later value back to UserPreferences.
                this.Log().Info($"ShowLocalTime property setter called. Old value: {_showLocalTime}, New value: {value}");
                this.RaiseAndSetIfChanged(ref _showLocalTime, value);
                this.Log().Info($"ShowLocalTime property updated. Current value: {_showLocalTime}");
            }
        }

        private bool _showTimeZoneOffset;
        public bool ShowTimeZoneOffset
        {
            get => _showTimeZoneOffset;
            set
            {
                this.Log().Info($"ShowTimeZoneOffset property setter called. Old value: {_showTimeZoneOffset}, New value: {value}");
                this.RaiseAndSetIfChanged(ref _showTimeZoneOffset, value);
                this.Log().Info($"ShowTimeZoneOffset property updated. Current value: {_showTimeZoneOffset}");
            }
        }

        /// <summary>
        /// Mirrors the provider's HasMoreAuditLogs flag and gates whether LoadMoreAuditLogs can
        /// run.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _hasMoreAuditLogs;
        public bool HasMoreAuditLogs => _hasMoreAuditLogs.Value;

        private ObservableAsPropertyHelper<bool> _hasExternalLogs;
        /// <summary>
        /// True only while the current door's LockType is SwitchTechCore.
        /// </summary>
        public bool HasExternalLogs => _hasExternalLogs.Value;

        public ReactiveCommand<Unit, Unit> ApplyDateFilter { get; private set; }
        public ReactiveCommand<Unit, Unit> ClearDateFilter { get; private set; }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> LoadMoreAuditLogs { get; private set; }
        public ReactiveCommand<Unit, Unit> LoadTopDoorSpecificAudits { get; private set; }

        public ReactiveCommand<AuditLog, Unit> EditLogCommand { get; private set; }
        /// <summary>
        /// Yields the provider's report of whether the remote pull message was started, not the
        /// progress dialog's result.
        /// </summary>
        public ReactiveCommand<Unit, bool> RemotePullLogs { get; private set; }
        public ReactiveCommand<Unit, Unit> RequestExternalEventUpdate { get; private set; }
        public ReactiveCommand<Unit, bool> GetIsVideoIntegrationEnabled { get; private set; }

        /// <summary>
        /// Takes the selected index of a time-zone choice: 0 means local time, and any other index
        /// turns local time off.
        /// </summary>
        public ReactiveCommand<int, Unit> ToggleTimeZoneCommand { get; private set; }
        
        public ReactiveCommand<AuditLog, Unit> NavigateToUserCredentialCommand { get; private set; }

        /// <summary>
        /// Answered by the view before a remote pull, and its bool is sent with the pull request as
        /// the clear-logs flag.
        /// </summary>
        private readonly Interaction<string, bool> _clearLogsAfterPullPrompt;
        public Interaction<string, bool> ClearLogsAfterPullPrompt => _clearLogsAfterPullPrompt;

        /// <summary>
        /// Set once in the constructor and read by the commands for the door id and the name used
        /// in titles.
        /// </summary>
        private Door CurrentDoor { get; set; }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get
            {
                return "ViewDoorLogs";
            }
        }

        ViewModelActivator IActivatableViewModel.Activator
        {
            get
            {
                return _viewModelActivator;
            }
        }

        /// <summary>
        /// The audit-log, door, dialog and video providers fall back to the Locator when null is
        /// passed, while the user and credential providers are always resolved from the Locator.
        /// </summary>
        public ViewDoorLogsViewModel(IScreen screen, Door door, bool isBridgeAvailable, IAuditLogProvider auditLogProvider = null, IDoorProvider doorProvider = null, ICustomDialogManager dialogManager = null, IVideoIntegrationProvider videoIntegrationProvider = null)
        {
            // Number of entries asked for per pull, shared by the first load and every later page.
            const int PAGE_SIZE = 50000;
            // Counts completed LoadMoreAuditLogs pulls and lives on in the command's closure, so
            // it is not reset for the lifetime of this view model.
            int loadCounter = 0;

            HostScreen = screen;

            _auditLogProvider = auditLogProvider ?? Locator.Current.GetService<IAuditLogProvider>();
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _userProvider = Locator.Current.GetService<IUserProvider>();
            _credentialProvider = Locator.Current.GetService<ICredentialProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _videoIntegrationProvider = videoIntegrationProvider ?? Locator.Current.GetService<IVideoIntegrationProvider>();
            
            this.CurrentDoor = door;
            IsBridgeAvailable = isBridgeAvailable;

            _clearLogsAfterPullPrompt = new Interaction<string, bool>();

            // The title is looked up in the current UI culture, and the breadcrumbs read door
            // name, then title.
            _title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("EventLogs", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { CurrentDoor.Name, _title };
            
            // Initialize user preferences from stored data
            UserPreferences.EnsureInitialized();
            
            // Initialize display preferences from stored preferences
            _showLocalTime = UserPreferences.Instance.ShowLocalTime;
            // Both backing fields are set directly, so the setters' logging and change
            // notification are skipped. WhenAnyValue below starts from these stored values, and
            // Skip(1) drops that first emission so only changes made afterwards are saved back to
            // UserPreferences.
            _showTimeZoneOffset = UserPreferences.Instance.ShowTimeZoneOffset;
            
            // Handle user interactions to auto-save preferences
            this.WhenAnyValue(x => x.ShowLocalTime)
                .Skip(1) // Skip the initial value
                .Subscribe(value => UserPreferences.Instance.ShowLocalTime = value)
                .DisposeWith(Disposables);
                
            this.WhenAnyValue(x => x.ShowTimeZoneOffset)
                .Skip(1) // Skip the initial value
                .Subscribe(value => UserPreferences.Instance.ShowTimeZoneOffset = value)
                .DisposeWith(Disposables);

            // Tracks the provider's flag through the private field path; until the provider emits,
            // the property reads false.
            this
                .WhenAnyValue(x => x._auditLogProvider.HasMoreAuditLogs)
                .ToProperty(this, x => x.HasMoreAuditLogs, out _hasMoreAuditLogs, initialValue: false)
                .DisposeWith(Disposables);

            // The selector maps the lock type to a bool, so HasExternalLogs updates whenever
            // CurrentDoor.LockType changes.
            this.WhenAnyValue(x => x.CurrentDoor.LockType, (t) => t == LockType.SwitchTechCore)
                .ToProperty(this, x => x.HasExternalLogs, out _hasExternalLogs, initialValue: false)
                .DisposeWith(Disposables);
            // A change-set stream of the provider's cache, consumed by the filtering and binding
            // pipeline further down.
            var auditLogsSource = _auditLogProvider.All.Connect();


            // Always pulls the first page, offset 0, for the current door; the results arrive
            // through the provider's cache rather than through this command's return value.
            LoadTopDoorSpecificAudits = ReactiveCommand.CreateFromTask(() => 
            {
                return _auditLogProvider
                    .PullTopDoorSpecificAuditsAsync(CurrentDoor.DoorId, PAGE_SIZE, 0);
            });

            LoadTopDoorSpecificAudits
                .Subscribe()
                .DisposeWith(Disposables);

            LoadTopDoorSpecificAudits.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading door logs", ex);
            });

            // LoadMoreAuditLogs stays disabled while the provider reports no more entries.
            var canLoadMore = this
                .WhenAnyValue(x => x.HasMoreAuditLogs)
                .WhereNotNull();

            // Offsets continue from the first page that LoadTopDoorSpecificAudits pulls at offset
            // 0. loadCounter is captured by this closure and incremented after a successful pull, so
            // the first call asks for offset 50000, the second for 100000, and so on.
            LoadMoreAuditLogs = ReactiveCommand.CreateFromTask(async () => 
            {
                await _auditLogProvider
                    .PullTopDoorSpecificAuditsAsync(CurrentDoor.DoorId, PAGE_SIZE, PAGE_SIZE * (loadCounter + 1));
                // The counter advances only after the pull completes. If the pull throws, the
                // counter is unchanged, so the next attempt asks for the same offset again, for
                // example 50000 once more.
                loadCounter++;
            }, canLoadMore);

            LoadMoreAuditLogs
                .Subscribe()
                .DisposeWith(Disposables);

            LoadMoreAuditLogs.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading more logs", ex);
            }).DisposeWith(Disposables);

            // Both dates must be set and the start strictly earlier than the end; a start and end
            // of the same instant keep the command disabled.
            var canApplyFilter = this.WhenAnyValue(
                x => x.FilterStartDate,
                y => y.FilterEndDate,
                (startDate, endDate) => 
                    startDate.HasValue && endDate.HasValue && startDate < endDate);
            ApplyDateFilter = ReactiveCommand.Create(() =>
            {
                // Only raises the flag. The list itself is already narrowed by the sourceDate and
                // topDate filters as soon as either date changes.
                IsDateFilterApplied = true;
            }, canApplyFilter);
            
            // Enabled when at least one date is set, so a half-filled range can still be cleared.
            var canClearFilter = this.WhenAnyValue(
                x => x.FilterStartDate,
                y => y.FilterEndDate,
                (startDate, endDate) => 
                    startDate.HasValue || endDate.HasValue);
            ClearDateFilter = ReactiveCommand.Create(() =>
            {
                // Setting both to null makes the date filter builders return pass-all predicates,
                // so every entry for the door shows again.
                FilterStartDate = null;
                FilterEndDate = null;
            }, canClearFilter);
            
            // Before refreshing, the provider's data is rebuilt when it was refreshed at least
            // once and that refresh is older than the last update of the camera cache. For
            // example, a last refresh at 10:00 with a camera cache update at 10:05 leads to a
            // rebuild, then a refresh. DateTime.MinValue, meaning no refresh yet, skips the
            // rebuild.
            RefreshCommand = ReactiveCommand.CreateFromTask(async (_) => 
            {
                var viCacheDateTime = await _videoIntegrationProvider.GetDoorIdsWithHasCamerasCacheLastUpdatedAsync();

                if (_auditLogProvider.LastRefreshDateTime != DateTime.MinValue && _auditLogProvider.LastRefreshDateTime < viCacheDateTime)
                {
                     await  _auditLogProvider.RebuildAsync();
                }
                
                return await _auditLogProvider.RefreshAsync();
            }, null);
            // On success, shows the localized "Loaded" status and logs the managed heap size after
            // a forced collection.
            RefreshCommand.Subscribe(result =>
            {
                _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Loaded", TranslationSource.Instance.CurrentCulture);
                this.Log().Debug("===Door AuditLog: " + GC.GetTotalMemory(true).ToString());
            }).DisposeWith(Disposables);

            // Failures in the video check, rebuild or refresh all land here and replace the status
            // with a localized error text.
            RefreshCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error returning doors logs", ex);
                _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorErrorReturningLogs", TranslationSource.Instance.CurrentCulture);
            }).DisposeWith(Disposables);
            
            EditLogCommand = ReactiveCommand.Create((AuditLog log) =>
            {
                // Calling Subscribe on Execute is what starts the navigation; the edit view gets
                // the provider and a title built from the door name.
                HostScreen.Router.Navigate.Execute(new EditLogViewModel(screen, log, _auditLogProvider, 0, string.Format(Sytaro.Core.Properties.Resources.DoorLogsForDoor, CurrentDoor.Name))).Subscribe();
                return Unit.Default;
            });

            EditLogCommand
                .Subscribe()
                .DisposeWith(Disposables);
            
            NavigateToUserCredentialCommand = ReactiveCommand.CreateFromTask(async (AuditLog log) =>
            {
                // A lookup runs only when its id is above zero. A null log or a missing id gives
                // null, and navigation happens only when both the user and the credential are
                // found; otherwise the command finishes without doing anything.
                var user = log?.SourceCredentialUserId > 0 ? await _userProvider.GetUserAsync(log.SourceCredentialUserId.Value) : null;
                var credential = log?.SourceCredentialId > 0 ? _credentialProvider.GetCredential(log.SourceCredentialId.Value) : null;
                if (user != null && credential != null)
                {
                    var vm = new EditUserViewModel(HostScreen, user, _userProvider);
                    // The new user view's selected item is cast to the credentials view model, and
                    // its edit command is run with the credential's DTO before navigating to the
                    // user view.
                    var tvm = (IManageUserCredentialsViewModel)vm.SelectedItem;

                    tvm.EditCredentialCommand
                        .Execute(_credentialProvider.MapCredentialToDTO(credential))
                        .Subscribe();

                    await HostScreen.Router.Navigate.Execute(vm);
                }

                return Unit.Default;
            });
            
            NavigateToUserCredentialCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error navigating to user credential", ex);
            }).DisposeWith(Disposables);

            // The remote pull can run only while a bridge is reported as available.
            var canRemoteRefresh = this.WhenAnyValue(x => x.IsBridgeAvailable);

            RemotePullLogs = ReactiveCommand.CreateFromTask(async (_) =>
            {
                // A fresh id for this lock message. It is sent with the request and given to the
                // status view model, so the progress dialog follows this particular message.
                Guid lockMessageGuid = Guid.NewGuid();
                // Waits for the view to answer the prompt, and that answer becomes the clear flag
                // passed to the door provider.
                var clearLogsBeforePull = await _clearLogsAfterPullPrompt.Handle("");
                bool clearLogsBeforePullQueueItem = clearLogsBeforePull;
                bool hasStarted = await _doorProvider.SendRemotePullLogsMessageAsync(CurrentDoor.DoorId, lockMessageGuid, clearLogsBeforePullQueueItem);

                // The status view model is created on the first pull and reused afterwards, with
                // its door id reset to the constructor's door.
                if (CurrentDoorStatusVM == null)
                    CurrentDoorStatusVM = new DoorStatusViewModel(door.DoorId);
                else
                    CurrentDoorStatusVM.DoorId = door.DoorId;
                
                CurrentDoorStatusVM.CurrentLockMessageType = LockMessageType.LM_REQUEST_AUDITS;
                CurrentDoorStatusVM.CurrentLockMessageUuid = lockMessageGuid;
                
                var vm = new BridgeProgressDialogViewModel(HostScreen, Sytaro.Core.Properties.Resources.DoorBridgePullingLogs, "", CurrentDoorStatusVM);
                // The dialog's result is not used; the command's value is only whether the pull
                // message started.
                bool isAllowedDialogResult = await _dialogManager.ShowDialogAsync(vm);
                
                return hasStarted;
            }, canRemoteRefresh);
            
            RemotePullLogs.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error Pulling Remote Logs", ex);
            }).DisposeWith(Disposables);
        
            // Logs success when the request was accepted and an error when the provider reported
            // that it did not start.
            RemotePullLogs.Subscribe(status =>
            {
                if (status)
                {
                    this.Log().Debug("Successfully submitted Pull Remote Logs request");
                }
                else
                {
                    this.Log().Error("Failure Pulling Remote Logs");
                }
            }).DisposeWith(Disposables);


            // Passes straight through to the provider, which owns the external event request.
            RequestExternalEventUpdate = ReactiveCommand.Create(() =>
            {
                _auditLogProvider.RequestExternalEventUpdate();
                return Unit.Default;
            });
            
            RequestExternalEventUpdate.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error in RequestExternalEventUpdate", ex);
            });

            RequestExternalEventUpdate
                .Subscribe()
                .DisposeWith(Disposables);

            // Each date change emits a new predicate, and DynamicData's observable Filter
            // reapplies it to every cached entry, so the list follows the date fields without
            // running a command.
            var sourceDate = this
                .WhenAnyValue(x => x.FilterStartDate)
                .Select(BuildStartDateFilter);

            var topDate = this
                .WhenAnyValue(x => x.FilterEndDate)
                .Select(BuildEndDateFilter);

            // Keeps only LockAudit or Door events for this door, where a missing source type
            // counts as the enum's default value. Entries then pass the inclusive date bounds and
            // the future-date filter, are sorted newest first and are moved to the UI thread.
            // Bind's reset threshold of 25 turns any change set larger than 25 into a single
            // collection reset instead of one notification per item.
            auditLogsSource
                .Filter(x => x.EventSourceType.GetValueOrDefault() == EventSourceType.LockAudit || x.EventSourceType.GetValueOrDefault() == EventSourceType.Door)
                .Filter(x => x.SourceEntityId == door.DoorId)
                .Filter(sourceDate)
                .Filter(topDate)
                .Filter(AuditLogFilters.TransformFutureDates)
                .Sort(SortExpressionComparer<AuditLog>.Descending(l => l.EventDateTime))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _auditLogs, 25)
                .DisposeMany()
                .Subscribe()
                .DisposeWith(Disposables);

            // Starts only after the pipeline is bound, so entries added by this first pull reach
            // AuditLogs. The empty error handler keeps a failure from being rethrown, and
            // ThrownExceptions logs it.
            LoadTopDoorSpecificAudits.Execute().Subscribe(_ => { }, _ => { }).DisposeWith(Disposables);
            
            GetIsVideoIntegrationEnabled = ReactiveCommand.CreateFromTask(async (_) => 
            {
                // The result is stored on the bindable property as well as returned.
                EnableVideoIntegration = await _videoIntegrationProvider.IsVideoIntegrationEnabledAsync();
                return EnableVideoIntegration;
            });
            GetIsVideoIntegrationEnabled.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error checking video integration", ex);
            }).DisposeWith(Disposables);
            // Runs once at construction; errors are absorbed here and logged through
            // ThrownExceptions.
            GetIsVideoIntegrationEnabled.Execute().Subscribe(_ => { }, _ => { }).DisposeWith(Disposables);

            ToggleTimeZoneCommand = ReactiveCommand.Create((int selectedIndex) =>
            {
                this.Log().Info($"ToggleTimeZoneCommand called with selectedIndex: {selectedIndex}");
                // Index 0 gives true and any other index, such as 1, gives false; the
                // ShowLocalTime setter then triggers the preference save.
                bool showLocalTime = selectedIndex == 0;
                this.Log().Info($"Setting ShowLocalTime to: {showLocalTime}");
                ShowLocalTime = showLocalTime;
                this.Log().Info($"Current ShowLocalTime property value: {ShowLocalTime}");
                
                return Unit.Default;
            });

            ToggleTimeZoneCommand
                .Subscribe(_ =>
                {
                    this.Log().Info("ToggleTimeZoneCommand completed successfully");
                })
                .DisposeWith(Disposables);

            ToggleTimeZoneCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error in ToggleTimeZoneCommand", ex);
            }).DisposeWith(Disposables);
        }
        
        /// <summary>
        /// Without a start date every entry passes; otherwise the bound is inclusive, so an entry
        /// stamped exactly at the start date is kept.
        /// </summary>
        private Func<AuditLog, bool> BuildStartDateFilter(DateTime? StartDate)
        {
            if (!StartDate.HasValue)
                return entry => true; // No filter applied

            return entry => entry.EventDateTime >= StartDate;
        }

        /// <summary>
        /// Mirrors the start builder: with no end date every entry passes, and an entry stamped
        /// exactly at the end date is kept.
        /// </summary>
        private Func<AuditLog, bool> BuildEndDateFilter(DateTime? EndDate)
        {
            if (!EndDate.HasValue)
                return entry => true; // No filter applied

            return entry => entry.EventDateTime <= EndDate;
        }

        /// <summary>
        /// Releasing Disposables ends the pipeline, the preference savers and the command
        /// subscriptions collected in the constructor.
        /// </summary>
        public void Dispose()
        {
            Console.WriteLine("ViewDoorLogs Disposed");
            Disposables.Dispose();
        }
    }
}
