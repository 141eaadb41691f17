using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Security;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Provides an observable collection of events related to the user. Disposing it lets go of
    /// the provider's shared audit log cache.
    /// </summary>
    public class ViewUserLogsViewModel : TabReactiveObject, IViewUserLogsViewModel, IDisposable
    {
        #region Setup   

        IUserProvider _userProvider;
        IAuditLogProvider _auditLogProvider;
        IVideoIntegrationProvider _videoIntegrationProvider;
        IDoorProvider _doorProvider;
        ICredentialProvider _credentialProvider;
        private User _currentUser;
        private Dictionary<int, string> _credentialNameCache; // Cache for credential names
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        /// <summary>
        /// Audit log object reference
        /// </summary>
        private readonly ReadOnlyObservableCollection<AuditLog> _auditLogs;
        public ReadOnlyObservableCollection<AuditLog> AuditLogs => _auditLogs;

        /// <summary>
        /// Gets or sets the filter start date
        /// </summary>
        private DateTime? _filterStartDate;
        public DateTime? FilterStartDate
        {
            get => _filterStartDate;
            set => this.RaiseAndSetIfChanged(ref _filterStartDate, value);
        }

        /// <summary>
        /// Gets or sets the filter end date
        /// </summary>
        private DateTime? _filterEndDate;
        public DateTime? FilterEndDate
        {
            get => _filterEndDate;
            set => this.RaiseAndSetIfChanged(ref _filterEndDate, value);
        }
        
        private bool _isDateFilterApplied;
        public bool IsDateFilterApplied
        {
            get => _isDateFilterApplied;
            set => this.RaiseAndSetIfChanged(ref _isDateFilterApplied, value);
        }
        private readonly ObservableAsPropertyHelper<bool> _hasMoreAuditLogs;
        public bool HasMoreAuditLogs => _hasMoreAuditLogs.Value;

        private bool _enableVideoIntegration;
        public bool EnableVideoIntegration
        {
            get => _enableVideoIntegration;
            set => this.RaiseAndSetIfChanged(ref _enableVideoIntegration, value);
        }

        /// <summary>
        /// Gets or sets whether to display times in local time (true) or UTC (false)
        /// </summary>
        private bool _showLocalTime;
        public bool ShowLocalTime
        {
            get => _showLocalTime;
            set
            {
                this.Log().Info($"ShowLocalTime property setter called. Old value: {_showLocalTime}, New value: {value}");
                this.RaiseAndSetIfChanged(ref _showLocalTime, value);
                this.Log().Info($"ShowLocalTime property updated. Current value: {_showLocalTime}");
            }
        }

        /// <summary>
        /// Gets or sets whether to show timezone offset information
        /// </summary>
        private bool _showTimeZoneOffset;
        public bool ShowTimeZoneOffset
        {
            get => _showTimeZoneOffset;
            set
            {
                this.Log().Info($"ShowTimeZoneOffset property updated. Current value: {_showTimeZoneOffset}");
                this.RaiseAndSetIfChanged(ref _showTimeZoneOffset, value);
                this.Log().Info($"ShowTimeZoneOffset property updated. Current value: {_showTimeZoneOffset}");
            }
        }

        /// <summary>
        /// Command for Apply Date
        /// </summary>
        public ReactiveCommand<Unit, Unit> ApplyDateFilter { get; private set; }

        /// <summary>
        /// Command for Clear date
        /// </summary>
        public ReactiveCommand<Unit, Unit> ClearDateFilter { get; private set; }

        #region Commands

        /// <summary>
        /// Command for Refresh
        /// </summary>
        public ReactiveCommand<Unit, Unit> RefreshCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> LoadMoreAuditLogs { get; private set; }

        /// <summary>
        /// Command for Timezone toggle
        /// </summary>
        public ReactiveCommand<int, Unit> ToggleTimeZoneCommand { get; private set; }

        /// <summary>
        /// Command for Loading Users Audit Report
        /// </summary>
        public ReactiveCommand<Unit, Unit> LoadTopUserSpecificAudits { get; private set; }

        /// <summary>
        /// Command for opening the Event Log Edit
        /// </summary>
        public ReactiveCommand<AuditLog, Unit> EditLogCommand { get; private set; }

        public ReactiveCommand<AuditLog, Unit> NavigateToDoorCommand { get; private set; }
        public ReactiveCommand<AuditLog, Unit> NavigateToUserCredentialCommand { get; private set; }
        public Dictionary<int, string> CredentialNameCache
        {
            get => _credentialNameCache; 
            set => this.RaiseAndSetIfChanged(ref _credentialNameCache, value);
        }

        /// <summary>
        /// Command for checking whether video integration is enabled
        /// </summary>
        public ReactiveCommand<Unit, bool> GetIsVideoIntegrationEnabled { get; private set; }

        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="user"></param>
        /// <param name="auditLogProvider"></param>
        public ViewUserLogsViewModel(IScreen screen, User user, IAuditLogProvider auditLogProvider = null, IVideoIntegrationProvider videoIntegrationProvider = null)
        {
            // Rows per page. The first load starts at offset 0 and each LoadMoreAuditLogs call
            // starts one page further on.
            const int PAGE_SIZE = 5000;

            HostScreen = screen;
            _currentUser = user;
            _userProvider = Locator.Current.GetService<IUserProvider>();
            _auditLogProvider = auditLogProvider ?? Locator.Current.GetService<IAuditLogProvider>();
            _videoIntegrationProvider = videoIntegrationProvider ?? Locator.Current.GetService<IVideoIntegrationProvider>();
            _doorProvider = Locator.Current.GetService<IDoorProvider>();
            _credentialProvider = Locator.Current.GetService<ICredentialProvider>();
            _credentialNameCache = new Dictionary<int, string>();

            // Get IDs of all credentials for this user
            var userCredentialIds = new HashSet<int>(
                _credentialProvider.GetCredentialList(user.UserId).Select(c => c.CredentialId));

            // Set the ViewModel's Title
            _title = Sytaro.Core.Properties.Resources.EventLogs;


            string userFullName = "";
            // A user with id 0 gets an empty first breadcrumb.
            if (user is not null && user.UserId != 0)
            {
                // Names are compared only with the empty string. A last name alone gives "Last", a
                // first name alone gives "First", and both give "Last, First".
                if (user.LastName != "" && user.FirstName != "")
                    userFullName = $"{user.LastName}, {user.FirstName}";
                else if (user.FirstName == "")
                    userFullName = $"{user.LastName}";
                else
                    userFullName = $"{user.FirstName}";
            }
            //BreadCrumb Url items
            Breadcrumbs = new List<string> { userFullName, _title };

            // Initialize UserPreferences before using it
            UserPreferences.EnsureInitialized();

            /// <summary>
            /// Load the saved preferences
            /// </summary>
            _showLocalTime = UserPreferences.Instance.ShowLocalTime;
            // The backing fields are set directly, so loading the saved preferences raises no
            // change and writes nothing back.
            _showTimeZoneOffset = UserPreferences.Instance.ShowTimeZoneOffset;

            /// <summary>
            /// Subscribe to preference updates (always save, not just changes)
            /// </summary>
            this.WhenAnyValue(x => x.ShowLocalTime)
                .Skip(1)
                .Subscribe(value => UserPreferences.Instance.ShowLocalTime = value);

            // WhenAnyValue emits the current value on subscribe. Skip(1) stops that first value
            // being saved again, so only later changes are stored.
            this.WhenAnyValue(x => x.ShowTimeZoneOffset)
                .Skip(1)
                .Subscribe(value => UserPreferences.Instance.ShowTimeZoneOffset = value);

            // This connects to the provider's shared audit log cache. Everything not about this
            // user is filtered out further down.
            var auditLogObservableConnection = _auditLogProvider.All.Connect();

            // Starts false and follows the provider's flag. It gates LoadMoreAuditLogs through
            // canLoadMoreLogsObservable.
            _hasMoreAuditLogs = this.WhenAnyValue(x => x._auditLogProvider.HasMoreAuditLogs)
                .ToProperty(this, vm => vm.HasMoreAuditLogs, initialValue: false)
                .DisposeWith(Disposables);


            /// <summary>
            /// Load the first page of user audit logs
            /// </summary>
            LoadTopUserSpecificAudits = ReactiveCommand.CreateFromTask(async () =>
            {
                // The first page always starts at offset 0.
                return await _auditLogProvider.PullTopUserSpecificAuditsAsync(user.UserId, PAGE_SIZE, 0);
            });

            // After each page is pulled, the credential name cache is extended. The handler is
            // async, so this subscription does not await it.
            LoadTopUserSpecificAudits.Subscribe(async _ =>
            {
                await BuildCredentialNameCacheAsync();
            });
            LoadTopUserSpecificAudits.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading door logs", ex));

            IObservable<bool> canLoadMoreLogsObservable = this.WhenAnyValue(x => x.HasMoreAuditLogs);

            /// <summary>
            /// Load the next page of user audit logs
            /// </summary>
            int loadCounter = 0;
            LoadMoreAuditLogs = ReactiveCommand.CreateFromTask(async () =>
            {
                // The offset grows by PAGE_SIZE each successful run. The first call asks for offset
                // 5000, the second for 10000. The counter is never reset while this view model lives.
                var result = await _auditLogProvider.PullTopUserSpecificAuditsAsync(user.UserId, PAGE_SIZE, PAGE_SIZE * (loadCounter + 1));
                loadCounter++;
                return result;
            }, canLoadMoreLogsObservable);

            LoadMoreAuditLogs.Subscribe(async _ =>
            {
                await BuildCredentialNameCacheAsync();
            });
            LoadMoreAuditLogs.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading more logs", ex));

            /// <summary>
            /// Check if the date filter can be applied
            /// </summary>
            IObservable<bool> canApplyDateFilter = this.WhenAnyValue(
                x => x.FilterStartDate,
                y => y.FilterEndDate,
                (startDate, endDate) => startDate.HasValue && endDate.HasValue && startDate < endDate);

            ApplyDateFilter = ReactiveCommand.Create(() =>
            {
                IsDateFilterApplied = true;
            }, canApplyDateFilter);
            ApplyDateFilter.Subscribe();

            IObservable<bool> canClearDateFilter = this.WhenAnyValue(
                        x => x.FilterStartDate,
                        y => y.FilterEndDate,
                        (startDate, endDate) => startDate.HasValue || endDate.HasValue);

            // Enabled while either date is set. Clearing both makes the date filters pass every
            // entry.
            ClearDateFilter = ReactiveCommand.Create(() =>
            {
                FilterStartDate = null;
                FilterEndDate = null;
            }, canClearDateFilter);
            ClearDateFilter.Subscribe();

            /// <summary>
            /// Refresh the audit logs
            /// </summary>
            RefreshCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                var viCacheDateTime = await _videoIntegrationProvider.GetDoorIdsWithHasCamerasCacheLastUpdatedAsync();

                // If audit logs were refreshed before the camera cache was updated, rebuild audit logs
                if(_auditLogProvider.LastRefreshDateTime != DateTime.MinValue && _auditLogProvider.LastRefreshDateTime < viCacheDateTime)
                {
                    await _auditLogProvider.RebuildAsync();
                }

                // The result of RefreshAsync is passed on to the Subscribe handler below.
                return await _auditLogProvider.RefreshAsync();
                
            });

            RefreshCommand.Subscribe(result =>
            {
                    /// <summary>
                    /// Update the status bar
                    /// </summary>
                    _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.Loaded;

                    // Log total memory used
                    this.Log().Debug("===User AuditLog: Total Memory after RefreshCommand " + GC.GetTotalMemory(true));
            });
            RefreshCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error returning users logs", ex);
                _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.UserErrorReturnLogs;
            });

            /// <summary>
            /// Allow user to edit logs
            /// </summary>
            EditLogCommand = ReactiveCommand.Create<AuditLog, Unit>((log) =>
            {
                string breadCrumb = "";
                //Set Breadcrumb
                if (user.LastName != "" && user.FirstName != "")
                {
                    breadCrumb = string.Format(Sytaro.Core.Properties.Resources.UserLogs + " ({0}, {1})", user.LastName, user.FirstName);
                }
                else if (user.FirstName == "" && user.LastName == "")
                {
                    breadCrumb = string.Format(Sytaro.Core.Properties.Resources.UserLogs);
                }
                else if (user.FirstName == "")
                {
                    breadCrumb = string.Format(Sytaro.Core.Properties.Resources.UserLogs + " ({0})", user.LastName);
                }
                else
                {
                    breadCrumb = string.Format(Sytaro.Core.Properties.Resources.UserLogs + " ({0})", user.FirstName);
                }
                HostScreen.Router.Navigate.Execute(new EditLogViewModel(screen, log, _auditLogProvider, 0, breadCrumb)).Subscribe();
                return Unit.Default;
            });

            NavigateToDoorCommand = ReactiveCommand.CreateFromTask(async (AuditLog log) =>
            {
                // Check for a null reference and if the SourceEntityId is null or is zero, then return. If this is the case we won't be able to look up the door
                if (log == null || log.SourceEntityId == null || log.SourceEntityId <= 0)
                {
                    return Unit.Default; // or appropriate fallback action
                }

                // Retrieve the door credential and navigate to the door view that was granted/denied
                var door = _doorProvider.GetDoor((int)log.SourceEntityId);
                if (door != null)
                {
                    // The door view is editable only if the current principal holds the door
                    // manage claim.
                    var manageDoors = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);
                    EditDoorViewModel vm = new EditDoorViewModel(HostScreen, door, manageDoors, _doorProvider);
                    await HostScreen.Router.Navigate.Execute(vm);
                }
                
                return Unit.Default;
            });
            NavigateToDoorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error navigating to door", ex));

            NavigateToUserCredentialCommand = ReactiveCommand.CreateFromTask(async (AuditLog log) =>
            {
                // Base credential ID
                int _credentialId = log?.SourceCredentialId ?? 0;

                // If the base ID is null or zero, AND this is a PrivilegeChange event,
                // we use the SourceEntityId as the credential ID.
                if ((_credentialId <= 0)
                    && log?.EventSourceType == EventSourceType.Credential
                    && log.SourceEntityId != null && log.SourceEntityId.Value > 0)
                {
                    _credentialId = log.SourceEntityId.Value;
                }

                // Check for a null reference and if the SourceCredentialId is null or is zero, then return. If this is the case we won't be able to look up the credential
                if (log == null
                    || ((log.SourceCredentialUserId == null || log.SourceCredentialUserId <= 0) && !userCredentialIds.Contains(_credentialId))
                    || ((log.SourceCredentialUserId != null && log.SourceCredentialUserId > 0) && log.SourceCredentialUserId != user.UserId)
                    || _credentialId <= 0)
                {
                    return Unit.Default; // or appropriate fallback action
                }

                // Retrieve the user credential and navigate to the user view that was granted/denied
                var credential = _credentialProvider.GetCredential(_credentialId);
                // _currentUser is the same user that this view was constructed with.
                if (_currentUser != null && credential != null)
                {
                    EditUserViewModel vm = new EditUserViewModel(HostScreen, _currentUser, _userProvider, 1); // set SelectedTab to "Credentails" (1) 
                    // The cast assumes tab 1 holds the credentials view model. If it does not, the
                    // cast throws and the error goes to ThrownExceptions.
                    var manageUserCredentialVM = (IManageUserCredentialsViewModel)vm.SelectedItem;
                    // The credential editor is opened inside the user view before that view is
                    // navigated to.
                    manageUserCredentialVM.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(credential)).Subscribe();
                    await HostScreen.Router.Navigate.Execute(vm);
                }

                return Unit.Default;
            });
            NavigateToUserCredentialCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error navigating to user credential", ex));

            // A new predicate is built every time a filter date changes.
            IObservable<Func<AuditLog, bool>> startDateFilter = this.WhenAnyValue(x => x.FilterStartDate).Select(BuildStartDateFilter);
            IObservable<Func<AuditLog, bool>> endDateFilter = this.WhenAnyValue(x => x.FilterEndDate).Select(BuildEndDateFilter);

            /// <summary>
            /// Load the filtered and sorted user audit logs
            /// </summary>
            auditLogObservableConnection
                .Filter(x => x.EventSourceType == EventSourceType.User
                            || x.EventSourceType == EventSourceType.Credential
                            || (x.EventSourceType == EventSourceType.LockAudit && x.EventCodeType != EventCodeType.REMOTE_ADMIN_ACTION))
                .Filter(x => x.SourceCredentialUserId == user.UserId
                            || (x.EventSourceType == EventSourceType.Credential
                                 && x.SourceEntityId != null
                                 && userCredentialIds.Contains(x.SourceEntityId.Value)
                                 && x.SourceDetails != null && x.SourceDetails.Contains("PrivilegeChange"))
                            || (x.EventSourceType == EventSourceType.User && x.SourceEntityId == user.UserId))
                .Filter(startDateFilter)
                .Filter(endDateFilter)
                .Filter(AuditLogFilters.TransformFutureDates)
                .Sort(SortExpressionComparer<AuditLog>.Descending(l => l.EventDateTime), resetThreshold: 100)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _auditLogs, 25, true, null)
                .DisposeMany()
                .Subscribe()
                .DisposeWith(Disposables);

            // This runs only after the pipeline above has bound _auditLogs.
            // BuildCredentialNameCacheAsync reads that collection when the command completes.
            LoadTopUserSpecificAudits.Execute().Subscribe(_ => { }, _ => { });

            GetIsVideoIntegrationEnabled = ReactiveCommand.CreateFromTask(async _ =>
            {
                EnableVideoIntegration = await _videoIntegrationProvider.IsVideoIntegrationEnabledAsync();
                return EnableVideoIntegration;
            });

            GetIsVideoIntegrationEnabled.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error checking video integration", ex));

            GetIsVideoIntegrationEnabled.Execute().Subscribe(_ => { }, _ => { }).Dispose();

            /// <summary>
            /// Toggle timezone parameters
            /// </summary>
            ToggleTimeZoneCommand = ReactiveCommand.Create<int, Unit>(selectedIndex =>
            {
                this.Log().Info($"ToggleTimeZoneCommand called with selectedIndex: {selectedIndex}");
                // Index 0 selects local time. Any other index selects UTC.
                bool showLocalTime = selectedIndex == 0;
                this.Log().Info($"Setting ShowLocalTime to: {showLocalTime}");
                ShowLocalTime = showLocalTime;
                this.Log().Info($"Current ShowLocalTime property value: {ShowLocalTime}");
                return Unit.Default;
            });

            ToggleTimeZoneCommand.Subscribe(_ =>
            {
                this.Log().Info("ToggleTimeZoneCommand completed successfully");
            });
            ToggleTimeZoneCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error in ToggleTimeZoneCommand", ex);
            });
        }

        private Func<AuditLog, bool> BuildStartDateFilter(DateTime? StartDate)
        {
            // A null start date keeps every entry. Otherwise the bound is inclusive: an entry
            // exactly at the start date is kept.
            if (StartDate == null)
                return entry =>
                {
                    return true;
                };
            else
                return entry =>
                {
                    return entry.EventDateTime >= StartDate;
                };
        }
        private Func<AuditLog, bool> BuildEndDateFilter(DateTime? EndDate)
        {
            // A null end date keeps every entry. Otherwise the bound is inclusive: an entry
            // exactly at the end date is kept.
            if (EndDate == null)
                return entry => true;
            else
                return entry =>
                {
                    return entry.EventDateTime <= EndDate;
                };
        }
        #endregion

        #region Actions
        /// <summary>
        /// Fetches names only for credential ids seen in the bound logs that are not cached yet.
        /// Errors are logged and swallowed, and the existing cache stays as it was.
        /// </summary>
        private async Task BuildCredentialNameCacheAsync()
        {
            try
            {
                // Get credential IDs from audit logs
                var credentialIds = _auditLogs
                    .SelectMany(log =>
                    {
                        var ids = new List<int>();
                        // A positive SourceCredentialId wins. Only when it is missing is a
                        // PrivilegeChange credential event's entity id used.
                        if (log.SourceCredentialId.HasValue && log.SourceCredentialId.Value > 0)
                        {
                            ids.Add(log.SourceCredentialId.Value);
                        }
                        else if (log.EventSourceType == EventSourceType.Credential && log.SourceEntityId.HasValue
                                && log.SourceEntityId.Value > 0 && log.SourceDetails != null && log.SourceDetails.Contains("PrivilegeChange"))
                        {
                            ids.Add(log.SourceEntityId.Value);
                        }
                        return ids;
                    })
                    .Distinct()
                    .Where(id => !_credentialNameCache.ContainsKey(id))
                    .ToList();

                // Skips the provider call entirely when every id is already cached.
                if (credentialIds.Any())
                {
                    // Fetch names in bulk
                    var newNames = await _credentialProvider.GetCredentialNamesAsync(credentialIds);

                    // Update cache
                    foreach (var kvp in newNames)
                    {
                        // The indexer overwrites, so a name returned again for an id already
                        // present does not throw.
                        _credentialNameCache[kvp.Key] = kvp.Value;
                    }

                    // Notify UI that cache is updated
                    this.RaisePropertyChanged(nameof(CredentialNameCache));
                }
            }
            catch (Exception ex)
            {
                this.Log().ErrorException("Error building credential name cache", ex);
            }
        }
        #endregion

        #region IRoutableViewModel Implementation
        /// <summary>
        /// Gets or sets the host screen, which in our case is the ShellViewModel.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Hosting URL for the controller
        /// </summary>
        public string UrlPathSegment
        {
            get { return "ViewUserLogs"; }
        }

        #endregion

        public void Dispose()
        {
            Disposables.Dispose();
        }

        #region IActivatableViewModel
        ViewModelActivator _viewModelActivator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator
        {
            get
            {
                return _viewModelActivator;
            }
        }
        #endregion
    }
}
