/*
 * Backs a settings tab that edits, saves and monitors a cloud mobile credential configuration
 * through an IMobileCredentialProvider. The constructor turns the editable properties into derived
 * flags for completeness, changes, saving and syncing. It also builds commands to load settings,
 * fetch status, save, rebuild and cancel a sync, and each command reports failures to the shell's
 * status line. Nothing is fetched until the view is activated. Activation binds command results
 * back onto the properties, starts a 5-second status poll with a 1-second burst mode driven by
 * FastPollingEnabled, and runs the first settings and status loads. Status changes become
 * localized messages and a FlowDocument listing the issues.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.Security;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Documents;
using Resources = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.ViewModels
{
    public class CloudConfigurationViewModel : TabReactiveObject, ICloudConfigurationViewModel
    {
        #region Private fields
        /// <summary>
        /// Baseline settings last loaded from or returned by the provider. The editable fields are
        /// compared against it to compute HasChanges. It starts as a fresh instance so the
        /// comparison has an object to read before the first load.
        /// </summary>
        private MobileCredentialSettings _settings = new MobileCredentialSettings();
        private MobileCredentialStatus _status;
        private bool _isEnabled = false;
        private string _host = "";
        private string _mcAcsId = "";
        private string _mcToken = "";
        private string _acsName = "";
        private string _integratorIdString = "";
        private bool _forceOnline = false;
        private int _mcRevailidationIntervalHours;
        /// <summary>
        /// Read-only derived values, each assigned once in the constructor from an observable via
        /// ToProperty. They stay unassigned if the constructor returns early on the module check.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _hasChanges;
        private readonly ObservableAsPropertyHelper<bool> _hasCompleteSettings;
        private readonly ObservableAsPropertyHelper<bool> _canSave;
        private readonly ObservableAsPropertyHelper<bool> _canCancelSync;
        private readonly ObservableAsPropertyHelper<bool> _canSync;
        private readonly ObservableAsPropertyHelper<bool> _isLoading;
        private bool _hasLoadingErrors = false;
        private int _availableCredentials;
        private int _usedCredentials;
        private List<McIssue> _issues;
        private UpdateStateInfo _updateStateInfo;
        private bool _fastPollingEnabled;
        private string _statusMessage;
        private string _issuesMessage;
        private FlowDocument _issuesMessageDetails = new FlowDocument();
        private IMobileCredentialProvider _mcProvider;
        private bool _hasManagementPermissions = false;
        /// <summary>
        /// Resolved when the instance is created and used by the command failure handlers to post
        /// localized error text to the shell.
        /// </summary>
        private ShellViewModel _shellViewModel = Splat.Locator.Current.GetService<ShellViewModel>();
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        #endregion

        #region Properties
        public MobileCredentialSettings MobileCredentialSettings { 
            get => _settings; 
            set => this.RaiseAndSetIfChanged(ref _settings, value); 
        }
        public MobileCredentialStatus MobileCredentialStatus 
        { 
            get => _status; 
            set => this.RaiseAndSetIfChanged(ref _status, value);
        }
        public bool IsEnabled
        {
            get => _isEnabled;
            set => this.RaiseAndSetIfChanged(ref _isEnabled, value);
        }
        public string Host
        {
            get => _host;
            set => this.RaiseAndSetIfChanged(ref _host, value);
        }
        public string McAcsId
        {
            get => _mcAcsId;
            set => this.RaiseAndSetIfChanged(ref _mcAcsId, value);
        }
        public string McToken
        {
            get => _mcToken;
            set => this.RaiseAndSetIfChanged(ref _mcToken, value);
        }
        public string AcsName
        {
            get => _acsName;
            set => this.RaiseAndSetIfChanged(ref _acsName, value);
        }
        public string IntegratorIdString
        {
            get => _integratorIdString;
            set => this.RaiseAndSetIfChanged(ref _integratorIdString, value);
        }
        public bool ForceOnline
        {
            get => _forceOnline;
            set => this.RaiseAndSetIfChanged(ref _forceOnline, value);
        }
        public int McRevalidationIntervalHours
        {
            get => _mcRevailidationIntervalHours;
            set => this.RaiseAndSetIfChanged(ref _mcRevailidationIntervalHours, value);
        }

        /// <summary>
        /// True when an edited field differs from the MobileCredentialSettings baseline; it feeds
        /// CanSave.
        /// </summary>
        public bool HasChanges => _hasChanges.Value;

        public bool HasCompleteSettings => _hasCompleteSettings.Value;

        /// <summary>
        /// Also the canExecute gate of UpdateSettingsCommand, since both come from the same
        /// observable.
        /// </summary>
        public bool CanSave => _canSave.Value;
        public bool CanCancelSync => _canCancelSync.Value;

        public bool CanSync => _canSync.Value;
        public bool IsLoading => _isLoading.Value;
        public bool HasLoadingErrors
        {
            get => _hasLoadingErrors;
            set => this.RaiseAndSetIfChanged(ref _hasLoadingErrors, value);
        }
        public int AvailableCredentials
        {
            get => _availableCredentials;
            set => this.RaiseAndSetIfChanged(ref _availableCredentials, value);
        }
        public int UsedCredentials
        {
            get => _usedCredentials;
            set => this.RaiseAndSetIfChanged(ref _usedCredentials, value);
        }
        /// <summary>
        /// Computed on each read from the two counts, so it raises no change notification of its
        /// own.
        /// </summary>
        public bool UsingTooManyCredentials => UsedCredentials > AvailableCredentials;
        public List<McIssue> Issues
        {
            get => _issues;
            set => this.RaiseAndSetIfChanged(ref _issues, value);
        }
        /// <summary>
        /// Drives CanSync and CanCancelSync. It is bound from polled status and is set to UPDATING
        /// locally right after a rebuild or an enabled save.
        /// </summary>
        public UpdateStateInfo UpdateStateInfo
        {
            get => _updateStateInfo;
            set => this.RaiseAndSetIfChanged(ref _updateStateInfo, value);
        }
        /// <summary>
        /// Turning this true during activation starts a ten-tick, one-second poll burst. It is
        /// turned off by a poll result that is not UPDATING, or by the 15-second reset timer.
        /// </summary>
        public bool FastPollingEnabled
        {
            get => _fastPollingEnabled;
            set => this.RaiseAndSetIfChanged(ref _fastPollingEnabled, value);
        }
        public string MobileCredentialStatusMessage
        {
            get => _statusMessage;
            set => this.RaiseAndSetIfChanged(ref _statusMessage, value);
        }
        public string IssuesMessage
        {
            get => _issuesMessage;
            set => this.RaiseAndSetIfChanged(ref _issuesMessage, value);
        }
        public FlowDocument IssuesMessageDetails
        {
            get => _issuesMessageDetails;
            set => this.RaiseAndSetIfChanged(ref _issuesMessageDetails, value);
        }
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            // Private setter: the value comes only from the current principal's claim, read in the
            // constructor.
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "cloudconfiguration";

        /// <summary>
        /// Handed to ReactiveUI so the WhenActivated block in the constructor runs when the view
        /// activates and its subscriptions are disposed on deactivation.
        /// </summary>
        public ViewModelActivator Activator => _viewModelActivator;

        #region Commands
        public ReactiveCommand<Unit, MobileCredentialSettings> UpdateSettingsCommand { get; private set; }
        public ReactiveCommand<Unit, MobileCredentialSettings> GetSettingsCommand { get; private set; }
        public ReactiveCommand<Unit, MobileCredentialStatus> GetStatusCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> RebuildAndSyncCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CancelSyncCommand { get; private set; }
        #endregion

        #endregion

        #region Private methods
        /// <summary>
        /// Turns a status into the tab's text. With no status or no UpdateStateInfo, it shows the
        /// localized no-status text and clears the issue details. Otherwise it picks a message for
        /// the update state and rebuilds the issue text. A state not listed in the switch leaves
        /// the previous message in place.
        /// </summary>
        private void UpdateStatusMessages(MobileCredentialStatus status)
        {
            if (status != null && status.UpdateStateInfo != null)
            {
                switch (status.UpdateStateInfo.UpdateState)
                {
                    case UpdateState.NONE:
                        MobileCredentialStatusMessage = Resources.ResourceManager.GetString("CloudSynchronized", TranslationSource.Instance.CurrentCulture);
                        break;
                    case UpdateState.UPDATING:
                        MobileCredentialStatusMessage = Resources.ResourceManager.GetString("CloudSynchronizing", TranslationSource.Instance.CurrentCulture);
                        break;
                    case UpdateState.CANCELED:
                        MobileCredentialStatusMessage = "CANCELED";
                        break;
                    case UpdateState.ERROR:
                        MobileCredentialStatusMessage = "ERROR";
                        break;
                }

                // Issues is read without a null check, so any status passed here needs a list; the
                // local UPDATING statuses built below supply an empty one.
                if (status.Issues.Count == 0)
                {
                    IssuesMessage = "";
                    IssuesMessageDetails = new FlowDocument();
                }
                else
                {
                    // Example: three issues give "3 " followed by the localized issues label.
                    IssuesMessage = String.Format("{0} ", status.Issues.Count) + Resources.ResourceManager.GetString("CloudIssues", TranslationSource.Instance.CurrentCulture);
                    FlowDocument issueDocument = new FlowDocument();
                    Paragraph issueParagraph = new Paragraph();
                    // All issues go into a single paragraph, each as a bold short-detail line
                    // followed by its long detail and a blank line.
                    status.Issues.ForEach(x =>
                    {
                        issueParagraph.Inlines.Add(new Bold(new Run(x.ShortDetail + "\r\n")));
                        issueParagraph.Inlines.Add(new Run(x.LongDetail + "\r\n\r\n"));
                    });
                    issueDocument.Blocks.Add(issueParagraph);
                    IssuesMessageDetails = issueDocument;
                }
            } else
            {
                MobileCredentialStatusMessage = Resources.ResourceManager.GetString("CloudNoStatus", TranslationSource.Instance.CurrentCulture);
                IssuesMessageDetails = new FlowDocument();
            }
        }

        #endregion

        /// <summary>
        /// The optional provider lets a caller inject one; otherwise it is resolved from the Splat
        /// locator further down.
        /// </summary>
        public CloudConfigurationViewModel(IScreen screen, IMobileCredentialProvider mobileCredentialProvider = null)
        {
            HostScreen = screen;
            // The title and breadcrumb trail are set before the permission check, so they exist
            // even when the rest of construction is skipped.
            _title = Resources.ResourceManager.GetString("CloudConfigurationTab", TranslationSource.Instance.CurrentCulture);
            var settingsBreadcrumb = Resources.ResourceManager.GetString("CloudSettings", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>() { settingsBreadcrumb, _title };

            //check for permissions
            var permissionService = Splat.Locator.Current.GetService<IPermissionService>();

            //Check for settings management module
            if (!permissionService.CheckPermission(helper => helper.SettingsManagementModuleEnabled))
            {
                // Without the settings management module, construction stops here. No provider,
                // derived property, command or activation logic is set up.
                return;
            }
            
            //Set management permission flag
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.SettingsManagementModuleManage.Type);

            // Permission flag as an observable, used as the only canExecute gate of
            // RebuildAndSyncCommand.
            var managementPermissions = this.WhenAnyValue(x => x.HasManagementPermissions);

            //injected provider overrides global provider
            _mcProvider = mobileCredentialProvider ?? Splat.Locator.Current.GetService<IMobileCredentialProvider>();

            // Settings count as complete when the feature is disabled, or when host, ACS name, id
            // and token are all non-blank. The integrator id, force-online flag and revalidation
            // interval are not required. For example, IsEnabled true with Host "  " gives false.
            var hasCompleteSettings = this.WhenAnyValue(t => t.IsEnabled, t => t.Host, t => t.AcsName, t => t.McAcsId, t => t.McToken,
                (x, a, b, c, d) => !x || 
                !string.IsNullOrWhiteSpace(a) &&
                !string.IsNullOrWhiteSpace(b) &&
                !string.IsNullOrWhiteSpace(c) &&
                !string.IsNullOrWhiteSpace(d));
            _hasCompleteSettings = hasCompleteSettings.ToProperty(this, x => x.HasCompleteSettings);

            // Compares each edited field with the matching member of the baseline settings,
            // re-evaluated whenever any of them or the baseline itself changes.
            var hasChangesObservable = this.WhenAnyValue(x => x.MobileCredentialSettings, x => x.IsEnabled, x => x.AcsName,
                x => x.Host, x => x.McAcsId, x => x.McToken, x => x.ForceOnline, x => x.McRevalidationIntervalHours, x => x.IntegratorIdString,
                (settings, enabled, name, host, id, token, online, revalidation, integrator) => {

                    // When the baseline is enabled but has a blank host, HasChanges is false
                    // whatever the edits are.
                    if (string.IsNullOrWhiteSpace(settings.Host) && settings.IsEnabled == true) return false;

                    var result = (settings.IsEnabled != enabled ||
                                      settings.AcsName != name ||
                                      settings.Host != host ||
                                      settings.McAcsId != id ||
                                      settings.McToken != token ||
                                      settings.ForceOnline != online ||
                                      settings.McRevalidationIntervalHours != revalidation) ||
                                        settings.IntegratorIdString != integrator;
                    return result;
                });
            _hasChanges = hasChangesObservable.WhereNotNull().DefaultIfEmpty(false).ToProperty(this, x => x.HasChanges);

            // Saving needs all three at once: a difference from the baseline, complete settings
            // and the manage claim.
            var canSaveObservable = this.WhenAnyValue(t => t.HasChanges, t => t.HasCompleteSettings, t => t.HasManagementPermissions, (x, y, p) => x && y && p);
            _canSave = canSaveObservable.ToProperty(this, x => x.CanSave);

            // Sync is possible while enabled and no update is known to be running. A null
            // UpdateStateInfo, as before the first status arrives, counts as not running.
            var canSyncObservable = this.WhenAnyValue(x => x.UpdateStateInfo, y => y.IsEnabled,
                (x, y) => y && (x == null || x.UpdateState != UpdateState.UPDATING));
            _canSync = canSyncObservable.ToProperty(this, x => x.CanSync);

            // Cancel is offered only while the last known state is UPDATING; this also gates
            // CancelSyncCommand.
            var canCancelSyncObservable = this.WhenAnyValue(x => x.UpdateStateInfo).Select(x => x != null && x.UpdateState == UpdateState.UPDATING);
            canCancelSyncObservable.Subscribe(x => Console.Write($"canCancelSync {x}"));
            _canCancelSync = canCancelSyncObservable.ToProperty(this, x => x.CanCancelSync);

            // Gated only by the manage permission, not by CanSync, so it can execute while an
            // update is reported as running.
            RebuildAndSyncCommand = ReactiveCommand.CreateFromTask(_ =>
            {
                return _mcProvider.RebuildAndSyncAsync();
            }, managementPermissions);

            // After a successful rebuild request, the state is set to UPDATING locally without
            // waiting for a poll. CanSync turns false, CanCancelSync turns true, and fast polling
            // starts. The empty issue list keeps UpdateStatusMessages from reading a null list.
            RebuildAndSyncCommand.Subscribe(result => 
            {
                //Flip fast polling fo 10 seconds
                var status = new MobileCredentialStatus();
                status.UpdateStateInfo = new UpdateStateInfo()
                {
                    UpdateState = UpdateState.UPDATING
                };

                UpdateStateInfo = new UpdateStateInfo()
                {
                    UpdateState = UpdateState.UPDATING
                };
                status.Issues = new List<McIssue>();
                MobileCredentialStatus = status;
                this.RaisePropertyChanged(nameof(MobileCredentialStatus));
                FastPollingEnabled = true;
            });
            // ReactiveCommand routes task failures here instead of to the caller; they are logged
            // and shown on the shell's status line.
            RebuildAndSyncCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error rebuilding and syncing", ex);
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("CloudStatusErrorRebuilding", TranslationSource.Instance.CurrentCulture);
            });

            CancelSyncCommand = ReactiveCommand.CreateFromTask(_ =>
            {
                return _mcProvider.CancelSyncAsync();
            }, canCancelSyncObservable);
            // A successful cancel request starts a fast-polling burst so the changed state shows
            // up within seconds.
            CancelSyncCommand.Subscribe(result => {
                //flip fast polling for 10 seconds
                FastPollingEnabled = true;
            });
            CancelSyncCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error canceling sync", ex);
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("CloudStatusErrorCancelling", TranslationSource.Instance.CurrentCulture);
            });

            // Builds a new settings object from the edited fields and sends it to the provider.
            // The settings the provider returns become the new baseline, so HasChanges goes false
            // when they match the fields.
            UpdateSettingsCommand = ReactiveCommand.CreateFromTask<MobileCredentialSettings>(async _ =>
            {
                var mcSettings = new MobileCredentialSettings()
                {
                    AcsName = AcsName,
                    Host = Host,
                    IsEnabled = IsEnabled,
                    McAcsId = McAcsId,
                    ForceOnline = ForceOnline,
                    IntegratorIdString = IntegratorIdString,
                    McRevalidationIntervalHours = McRevalidationIntervalHours,
                    McToken = McToken
                };

                var result = await _mcProvider.UpdateSettingsCommandAsync(mcSettings);

                // A sync is assumed to be running only when the saved configuration is enabled.
                // The local UPDATING state and fast polling mirror the rebuild path.
                if (IsEnabled)
                {
                    //Flip fast polling fo 10 seconds
                    var status = new MobileCredentialStatus();
                    status.UpdateStateInfo = new UpdateStateInfo()
                    {
                        UpdateState = UpdateState.UPDATING
                    };
                    UpdateStateInfo = new UpdateStateInfo()
                    {
                        UpdateState = UpdateState.UPDATING
                    };
                    status.Issues = new List<McIssue>();
                    MobileCredentialStatus = status;
                    this.RaisePropertyChanged(nameof(MobileCredentialStatus));
                    FastPollingEnabled = true;
                }

                MobileCredentialSettings = result;

                return result;
            }, canSaveObservable);

            UpdateSettingsCommand.Subscribe();
            UpdateSettingsCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error updating settings", ex);
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("CloudStatusErrorUpdating", TranslationSource.Instance.CurrentCulture);
            });

            // Has no canExecute gate, so it can run whenever it is not already running.
            GetSettingsCommand = ReactiveCommand.CreateFromTask<MobileCredentialSettings>(async _ =>
            {
                //call pipeline
                return await _mcProvider.GetMobileCredentialSettingsAsync();
            });

            // A successful load clears the error flag left by an earlier failed load.
            GetSettingsCommand.Subscribe(x => {
                HasLoadingErrors = false;
                this.Log().Debug("Got Cloud Settings. AcsName:" + x.AcsName);
                });
            GetSettingsCommand.ThrownExceptions.Subscribe(ex =>
            {
                // Setting this flag also keeps IsLoading true, because IsLoading combines the flag
                // with the command's execution state.
                HasLoadingErrors = true;
                this.Log().ErrorException("Error returning settings", ex);
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("CloudStatusErrorReturningSettings", TranslationSource.Instance.CurrentCulture);
            });

            //Is Loading?
            var isLoadingObservable = Observable
                .CombineLatest(
                this.WhenAnyValue(x => x.HasLoadingErrors),
                GetSettingsCommand.IsExecuting, 
                (hasErrors, isExecuting) => hasErrors || isExecuting);
            // IsLoading is true while settings are being fetched, and it stays true after a failed
            // fetch until a later fetch succeeds.
            _isLoading = isLoadingObservable.ToProperty(this, t => t.IsLoading);

            // Each poll fetches status and chooses the polling mode: UPDATING turns fast polling
            // on, and anything else, including null, turns it off. The result is stored in
            // MobileCredentialStatus, which drives UpdateStatusMessages after activation.
            GetStatusCommand = ReactiveCommand.CreateFromTask<MobileCredentialStatus>(
                async _ =>
                {
                    var result = await _mcProvider.GetMobileCredentialStatusAsync();
                    if (result != null && result.UpdateStateInfo != null && result.UpdateStateInfo.UpdateState == UpdateState.UPDATING)
                    {
                        this.Log().Debug("Update status is UPDATING. Enable Fast Polling");
                        FastPollingEnabled = true;
                    }
                    else {
                        FastPollingEnabled = false;
                    }
                    MobileCredentialStatus = result;
                    return result;
                });
                GetStatusCommand.ThrownExceptions
                .Subscribe(ex =>
                    {
                        this.Log().ErrorException("Error returning status", ex);
                        _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("CloudErrorReturningStatus", TranslationSource.Instance.CurrentCulture);
                    });
            
            // Everything in this block is created on each activation and disposed through d on
            // deactivation, so polling and the bindings stop when the view goes away.
            this.WhenActivated(d => {
                this.Log().Debug("Cloud Configuration View Activated");
                // Null statuses are skipped, and the messages are rebuilt on the main thread
                // because they create FlowDocument elements and set bound properties.
                this.WhenAnyValue(x => x.MobileCredentialStatus).WhereNotNull().ObserveOn(RxApp.MainThreadScheduler).Subscribe( x => UpdateStatusMessages(x)).DisposeWith(d);

                //poll for status
                var pollInterval = Observable.Interval(TimeSpan.FromSeconds(5));
                // A burst of ten ticks one second apart. Switch below restarts it each time
                // FastPollingEnabled becomes true and drops any burst still running.
                var fastPolling = Observable.Take(Observable.Interval(TimeSpan.FromSeconds(1)),10);
                // Slow ticks and burst ticks are merged, then throttled. A tick passes only when
                // no other tick follows within one second, so closely spaced ticks collapse into
                // one poll.
                var polls = Observable
                    .Merge(pollInterval,
                    this.WhenAnyValue(x => x.FastPollingEnabled).Where(x => x).Select(_ => fastPolling).Switch())
                    .Throttle(TimeSpan.FromSeconds(1));
                // Each tick that passes runs GetStatusCommand. InvokeCommand skips a tick while
                // the command cannot execute, such as while the previous fetch is still running.
                polls.Do(a => Console.WriteLine($"...poll... {a}")).Select(_ => Unit.Default).InvokeCommand(GetStatusCommand).DisposeWith(d);
                //flip back to slow polling if it takes too long
                var resetPollingTimer = Observable.Timer(TimeSpan.FromSeconds(15)).Do(a => FastPollingEnabled = false);
                // Each distinct change of FastPollingEnabled starts a 15-second timer that then
                // sets it to false. This ends a fast-polling phase even if no poll reports a
                // finished update. For example, turning it on at t=0 turns it off by t=15.
                this.WhenAnyValue(x => x.FastPollingEnabled).Where(x => true).DistinctUntilChanged().SelectMany(_ => resetPollingTimer.StartWith(0L)).ObserveOn(RxApp.MainThreadScheduler).Subscribe().DisposeWith(d);

                this.ThrownExceptions.ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(x => { Console.WriteLine("Error on ManageMobileCredentialsDynamicViewModel" + x.Message); })
                .DisposeWith(d);

                // Loaded settings overwrite the editable fields first and the baseline last. Once
                // the baseline arrives, HasChanges compares the fields with the values they were
                // just given.
                GetSettingsCommand.Select(x => x.IsEnabled).BindTo(this, x => x.IsEnabled).DisposeWith(d);
                GetSettingsCommand.Select(x => x.AcsName).BindTo(this, x => x.AcsName).DisposeWith(d);
                GetSettingsCommand.Select(x => x.Host).BindTo(this, x => x.Host).DisposeWith(d);
                GetSettingsCommand.Select(x => x.McAcsId).BindTo(this, x => x.McAcsId).DisposeWith(d);
                GetSettingsCommand.Select(x => x.McToken).BindTo(this, x => x.McToken).DisposeWith(d);
                GetSettingsCommand.Select(x => x.AcsName).BindTo(this, x => x.AcsName).DisposeWith(d);
                GetSettingsCommand.Select(x => x.IntegratorIdString).BindTo(this, x => x.IntegratorIdString).DisposeWith(d);
                GetSettingsCommand.Select(x => x.ForceOnline).BindTo(this, x => x.ForceOnline).DisposeWith(d);
                GetSettingsCommand.Select(x => x.McRevalidationIntervalHours).BindTo(this, x => x.McRevalidationIntervalHours).DisposeWith(d);
                GetSettingsCommand.Select(x => x).BindTo(this, x => x.MobileCredentialSettings).DisposeWith(d);
                GetSettingsCommand.Subscribe(x => { this.Log().Debug("Setting loaded. ACS Name: " + x.AcsName); }).DisposeWith(d);

                // Null status results are filtered out, so the counts, issues and update state
                // keep their previous values when the provider returns nothing.
                GetStatusCommand.WhereNotNull().Select(x => x.UsedCredentials).BindTo(this, x => x.UsedCredentials).DisposeWith(d);
                GetStatusCommand.WhereNotNull().Select(x => x.AvailableCredentials).BindTo(this, x => x.AvailableCredentials).DisposeWith(d);
                GetStatusCommand.WhereNotNull().Select(x => x.Issues).BindTo(this, x => x.Issues).DisposeWith(d);
                GetStatusCommand.WhereNotNull().Select(x => x.UpdateStateInfo).BindTo(this, x => x.UpdateStateInfo).DisposeWith(d);

                //kick-off settings retrieval
                GetSettingsCommand.Execute(Unit.Default).Subscribe().DisposeWith(d);

                //kick-off status retrieval
                GetStatusCommand.Execute().Subscribe().DisposeWith(d);
            });
            
        }
    }
}
