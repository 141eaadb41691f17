/*
 * Shows audit log entries as a filtered, sorted list that the view can bind to, and sets up the
 * commands that act on those entries. The constructor resolves providers from the Splat locator
 * and links the provider's audit log cache to AuditLogs through a DynamicData pipeline:
 * organization filter, search text filter, date transform, per-item IncludeInResults, then
 * newest-first sorting on the main thread. Selected rows go through a separate path, from the
 * SelectionController into SelectedAuditLogs. Advanced search hands its work to a child view model
 * and passes the returned log ids to the provider through SetFilterResults. The time display
 * choices are loaded from UserPreferences and written back there when they change.
 */
#region Using Directives

using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Linq.Expressions;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Identity;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Text;
using Sytaro.Core.UI;
using Sytaro.Security;
using Unit = System.Reactive.Unit;
#endregion

namespace Sytaro.LandeLin.ViewModels
{
	public class ManageLogsViewModel : DisposableReactiveObject, IDisposableRoutableViewModel, IManageLogsViewModel,
		IContainsHeader, ReactiveUI.IActivatableViewModel
	{
		/// <summary>
		/// Holds the row selection; the view reaches it as Selector, and its SelectedItems cache is
		/// published into SelectedAuditLogs.
		/// </summary>
		private readonly SelectionController<AuditLog> _selectionController = new SelectionController<AuditLog>();

			#region Providers

			private IAuditLogProvider _auditLogProvider;
			private IOrganizationProvider _organizationProvider;
			private IClientStateProvider _clientStateProvider;
			private IDoorProvider _doorProvider;
			private IUserProvider _userProvider;
			private ICredentialProvider _credentialProvider;
			private IVideoIntegrationProvider _videoIntegrationProvider;
			#endregion

			#region UI Interactions
			/// <summary>
			/// Created in the constructor and exposed through ConfirmRemove; a handler registered
			/// on it turns a string input into a bool answer.
			/// </summary>
			private readonly Interaction<string, bool> _confirmRemove;
		public Interaction<string, bool> ConfirmRemove => _confirmRemove;

		#endregion

		#region Properties

		private HeaderViewModel _header;
		private readonly ReadOnlyObservableCollection<AuditLog> _auditLogs;
		private readonly ReadOnlyObservableCollection<AuditLog> _selectedAuditLogs;
		/// <summary>
		/// Collects the GetIsVideoIntegrationEnabled execution, the EnableOrganizations helper and
		/// the organization-change subscription; it stays null if the parameterless constructor is
		/// used or the permission check returns early.
		/// </summary>
		private readonly CompositeDisposable _cleanUp;
		private bool _allSelected;
		private string _searchText;

		private IAuditLogAdvancedSearchViewModel _auditLogAdvancedSearchVM;
		private bool _showAdvancedSearch;
		private ObservableCollectionExtended<int> _advancedSearchResults;

		private ObservableCollectionExtended<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>
		_savedAdvancedSearchCriteriaList;

		/// <summary>
		/// Mirrors the provider's HasMoreAuditLogs and also serves as the can-execute signal of
		/// LoadMoreAuditLogs.
		/// </summary>
		private readonly ObservableAsPropertyHelper<bool> _hasMoreAuditLogs;
		private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
		private bool _enableVideoIntegration;
		/// <summary>
		/// Both time display fields are overwritten from UserPreferences in the constructor before
		/// any subscription observes them.
		/// </summary>
		private bool _showLocalTime = false;
		private bool _showTimeZoneOffset = false;
		private readonly ObservableAsPropertyHelper<Guid> _selectedOrgGuid;

		public ReactiveUI.IScreen HostScreen { get; protected set; }
		/// <summary>
		/// The title of the View Model
		/// </summary>
		public string Title => Resources.ResourceManager.GetString("AuditsEvents", TranslationSource.Instance.CurrentCulture);

		/// <summary>
		/// A fixed string that does not depend on the current culture, unlike Title.
		/// </summary>
		public string ExportTitle => "Audits_Events";

		/// <summary>
		/// Builds a new one-element list holding the localized title on each access; the
		/// constructor hands it to Header.
		/// </summary>
		public IEnumerable<string> Breadcrumbs => new List<string> { Title };
		public HeaderViewModel Header
		{
			get => _header;
			set => this.RaiseAndSetIfChanged(ref _header, value);
		}

		public ReadOnlyObservableCollection<AuditLog> AuditLogs => _auditLogs;

		public ReadOnlyObservableCollection<AuditLog> SelectedAuditLogs => _selectedAuditLogs;

		public IAttachedSelector Selector => _selectionController;

		public bool AllSelected
		{
			get => _allSelected;
			set => this.RaiseAndSetIfChanged(ref _allSelected, value);
		}

		public string UrlPathSegment => "viewlogs";

		public string SearchText
		{
			get => _searchText;
			set => this.RaiseAndSetIfChanged(ref _searchText, value);
		}

		public IAuditLogAdvancedSearchViewModel AuditLogAdvancedSearchVM
		{
			get => _auditLogAdvancedSearchVM;
			set => this.RaiseAndSetIfChanged(ref _auditLogAdvancedSearchVM, value);
		}

		public bool ShowAdvancedSearch
		{
			get => _showAdvancedSearch;
			set => this.RaiseAndSetIfChanged(ref _showAdvancedSearch, value);
		}

		/// <summary>
		/// Plain auto-property with no change notification; SubmitAdvancedSearch sets it true when
		/// at least one id comes back.
		/// </summary>
		public bool AdvancedSearchHasResults { get; set; }

		public ObservableCollectionExtended<int> AdvancedSearchResults
		{
			get => _advancedSearchResults;
			set => this.RaiseAndSetIfChanged(ref _advancedSearchResults, value);
		}

		public ObservableCollectionExtended<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>
		SavedAdvancedSearchCriteriaList
		{
			get => _savedAdvancedSearchCriteriaList;
			set => this.RaiseAndSetIfChanged(ref _savedAdvancedSearchCriteriaList, value);
		}

		public bool HasMoreAuditLogs => _hasMoreAuditLogs.Value;
		public bool EnableOrganizations => _enableOrganizations.Value;

		public bool EnableVideoIntegration
		{
			get => _enableVideoIntegration;
			set => this.RaiseAndSetIfChanged(ref _enableVideoIntegration, value);
		}

		public bool ShowLocalTime
		{
			get
			{
				return _showLocalTime;
			}
			set
			{
				// Changes made through this setter reach the constructor's WhenAnyValue
				// subscription, which writes them to UserPreferences.
				this.Log().Info($"ShowLocalTime property setter called. Old value: {_showLocalTime}, New value: {value}");
				this.RaiseAndSetIfChanged(ref _showLocalTime, value);
				this.Log().Info($"ShowLocalTime property updated. Current value: {_showLocalTime}");
			}
		}
		public bool ShowTimeZoneOffset
		{
			get
			{
				return _showTimeZoneOffset;
			}
			set
			{
				this.Log().Info($"ShowTimeZoneOffset property setter called. Old value: {_showTimeZoneOffset}, New value: {value}");
				this.RaiseAndSetIfChanged(ref _showTimeZoneOffset, value);
				this.Log().Info($"ShowTimeZoneOffset property updated. Current value: {_showTimeZoneOffset}");
			}
		}
		/// <summary>
		/// Follows the client state provider's selected organization on the main thread and feeds
		/// BuildOrgFilter.
		/// </summary>
		public Guid SelectedOrgGuid => _selectedOrgGuid.Value;

		#endregion

		#region Commands

		public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
		public ReactiveCommand<AuditLog, Unit> EditLogCommand { get; private set; }
		public ReactiveCommand<Unit, Unit> LoadMoreAuditLogs { get; private set; }
		public ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; private set; }
		public ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; private set; }
		public ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; private set; }

		public ReactiveCommand<Unit, List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>>
		LoadSavedAdvancedSearchCriteria
		{ get; private set; }

		public ReactiveCommand<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit>
		RemoveSavedAdvancedSearchCriteria
		{ get; private set; }

		public ReactiveCommand<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit>
		LoadSelectedSavedAdvancedSearch
		{ get; private set; }

		public ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; private set; }
		public ReactiveCommand<Unit, bool> GetIsVideoIntegrationEnabled { get; private set; }

		public ReactiveCommand<int, Unit> ToggleTimeZoneCommand { get; private set; }

		public ReactiveCommand<AuditLog, Unit> NavigateToDoorCommand { get; private set; }
		public ReactiveCommand<AuditLog, Unit> NavigateToUserCredentialCommand { get; private set; }
		#endregion

		private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

		/// <summary>
		/// Leaves every provider, collection and command unset.
		/// </summary>
		public ManageLogsViewModel()
		{

		}
		/// <summary>
		/// When auditLogProvider is null, the instance registered with the locator is used, and the
		/// child advanced-search view model shares that same provider.
		/// </summary>
		public ManageLogsViewModel(ReactiveUI.IScreen screen, IAuditLogProvider auditLogProvider = null,
			string navigationSource = "Reporting")
		{
			// Check permission view
			var principalHelper = Locator.Current.GetService<IPermissionService>();
			// When the log management module is not enabled, the constructor returns here, so no
			// provider, collection or command is assigned.
			if (!principalHelper.CheckPermission(helper => helper.LogManagementModuleEnabled))
			{
				return;
			}

			// The incoming navigationSource is replaced with the localized "Reporting" string,
			// which becomes the header's back text.
			navigationSource = Resources.ResourceManager.GetString("Reporting", TranslationSource.Instance.CurrentCulture);

			_cleanUp = new CompositeDisposable();
			HostScreen = screen;

			_auditLogProvider = auditLogProvider ?? Locator.Current.GetService<IAuditLogProvider>();
			_clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
			_organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
			_videoIntegrationProvider = Locator.Current.GetService<IVideoIntegrationProvider>();

			// Our other providers
			_doorProvider = Locator.Current.GetService<IDoorProvider>();
			_userProvider = Locator.Current.GetService<IUserProvider>();
			_credentialProvider = Locator.Current.GetService<ICredentialProvider>();

			// Must be created before any WhenAnyValue on SelectedOrgGuid, because those read this
			// helper's Value.
			_selectedOrgGuid = this.WhenAnyValue(x => x._clientStateProvider.SelectedOrganizationGuid)
			.ObserveOn(RxApp.MainThreadScheduler)
			.ToProperty(this, x => x.SelectedOrgGuid);
			_confirmRemove = new Interaction<string, bool>();
			Header = new HeaderViewModel(screen);
			Header.Breadcrumbs = Breadcrumbs;
			Header.BackText = navigationSource;

			// Time zone preference binding
			// Ensure UserPreferences are initialized before loading values and binding
			UserPreferences.EnsureInitialized();
			// Load the saved preference for showing local time
			_showLocalTime = UserPreferences.Instance.ShowLocalTime;
			// Load the saved preference for showing time zone offset
			_showTimeZoneOffset = UserPreferences.Instance.ShowTimeZoneOffset;

			// Save changes back to the preferences
			this.WhenAnyValue(x => x.ShowLocalTime)
				.Skip(1) // Skip the initial value set from preferences
				.Subscribe(value => UserPreferences.Instance.ShowLocalTime = value);

			// The preference fields above are assigned directly rather than through the setters,
			// so the loads neither log nor notify; with Skip(1), a preference is written only
			// after a later change.
			this.WhenAnyValue(x => x.ShowTimeZoneOffset)
				.Skip(1) // Skip initial value set from preferences
				.Subscribe(value => UserPreferences.Instance.ShowTimeZoneOffset = value);

			#region Advanced Search

			AuditLogAdvancedSearchVM = new AuditLogAdvancedSearchViewModel(screen, _auditLogProvider);
			AdvancedSearchResults = new ObservableCollectionExtended<int>();
			SavedAdvancedSearchCriteriaList =
				new ObservableCollectionExtended<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>();

			#endregion

			// The text must stay unchanged for 250 ms before a new predicate is built; the initial
			// null text yields a match-all predicate.
			var filterStringObs =
				this.WhenAnyValue(x => x.SearchText)
					.Throttle(TimeSpan.FromMilliseconds(250))
					.Select(BuildStringFilter);

			var orgFilter = this.WhenAnyValue(x => x.SelectedOrgGuid).Select(BuildOrgFilter);

			// Each new predicate from orgFilter or filterStringObs re-evaluates the whole cache.
			// IncludeInResults is re-checked per item, throttled by 250 ms on the main thread,
			// whenever that property changes. The sort puts the latest EventDateTime first, and
			// DisposeMany disposes items once they leave the pipeline.
			_auditLogProvider.All.Connect()
				.Filter(orgFilter)
				.Filter(filterStringObs)
				.Filter(AuditLogFilters.TransformFutureDates)
				.FilterOnProperty(x => x.IncludeInResults, x => x.IncludeInResults, TimeSpan.FromMilliseconds(250),
					RxApp.MainThreadScheduler)
				.Sort(SortExpressionComparer<AuditLog>.Descending(t => t.EventDateTime))
				.ObserveOn(RxApp.MainThreadScheduler)
				.Bind(out _auditLogs)
				.DisposeMany()
				.Subscribe();

			// Selected audit logs to list
			IConnectableObservable<IChangeSet<AuditLog>> connect = _selectionController.SelectedItems.Connect().Publish();
			// Publish plus Connect shares one subscription to the selection cache; Bind applies
			// any change set larger than 25 changes as a single reset of SelectedAuditLogs.
			IDisposable connection = connect.Connect();
			var auditLogList = connect.
				ObserveOn(RxApp.MainThreadScheduler).
				Bind(out _selectedAuditLogs, 25).
				DisposeMany().
				Subscribe();

			// When the provider has refreshed before (not MinValue) and that refresh is older than
			// the camera cache update, it is rebuilt first. Example: last refresh 10:00 and cache
			// updated 10:05 means rebuild then refresh; on a first run only the refresh happens.
			RefreshCommand = ReactiveCommand.CreateFromTask(
				async ct =>
				{
					var viCacheDateTime = await _videoIntegrationProvider.GetDoorIdsWithHasCamerasCacheLastUpdatedAsync();
					if (_auditLogProvider.LastRefreshDateTime != DateTime.MinValue && 
						_auditLogProvider.LastRefreshDateTime < viCacheDateTime)
					{
						await _auditLogProvider.RebuildAsync();
					}
					await _auditLogProvider.RefreshAsync();
				});

			RefreshCommand.Subscribe(
				a =>
				{
					this.Log().Debug("Refreshed Log List");
					// GetTotalMemory(true) forces a full garbage collection before measuring, here
					// and in BuildStringFilter.
					this.Log().Debug("===Log: Total Memory after RefreshCommand " + GC.GetTotalMemory(true));
				});

			RefreshCommand.ThrownExceptions.Subscribe(
				ex => this.Log().ErrorException("Error refreshing log list", ex));

			EditLogCommand = ReactiveCommand.Create<AuditLog, Unit>(log =>
			{
				// Execute returns a lazy observable, so Subscribe is what actually starts the
				// navigation; the view model gets the fixed arguments 0 and "Logs".
				HostScreen.Router.Navigate.Execute(new EditLogViewModel(screen, log, _auditLogProvider, 0, "Logs")).Subscribe();
				return Unit.Default;
			});

			NavigateToDoorCommand = ReactiveCommand.CreateFromTask<AuditLog, Unit>(async log =>
			{
				// Nothing happens for a null log, a missing or non-positive SourceEntityId, or an
				// id the door provider cannot resolve.
				if (log?.SourceEntityId.HasValue != true || log.SourceEntityId <= 0)
					return Unit.Default;

				var door = _doorProvider.GetDoor(log.SourceEntityId.Value);
				if (door != null)
				{
					// The edit view's manage flag comes from whether the current principal holds
					// the door module manage claim.
					var hasManagePermission = Identity.IdentityManager.Instance.CurrentPrincipal.HasClaim(
						SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);
					var editViewModel = new EditDoorViewModel(HostScreen, door, hasManagePermission, _doorProvider);
					await HostScreen.Router.Navigate.Execute(editViewModel);
				}
				return Unit.Default;
			});

			NavigateToDoorCommand.ThrownExceptions.Subscribe(
				ex => this.Log().ErrorException("Error navigating to door", ex));

			NavigateToUserCredentialCommand = ReactiveCommand.CreateFromTask<AuditLog, Unit>(async log =>
			{
				// Both a positive user id and a positive credential id are required; otherwise the
				// command completes without navigating.
				if (log?.SourceCredentialUserId.HasValue != true
				|| log.SourceCredentialUserId <= 0
				|| log?.SourceCredentialId.HasValue != true
				|| log.SourceCredentialId <= 0)
				{
					return Unit.Default;
				}

				var user = await _userProvider.GetUserAsync(log.SourceCredentialUserId.Value);
				var credential = _credentialProvider.GetCredential(log.SourceCredentialId.Value);
				if (user != null && credential != null)
				{
					var editViewModel = new EditUserViewModel(HostScreen, user, _userProvider, 1);
					// The cast throws if SelectedItem is another type; that exception, like any
					// other here, is logged through ThrownExceptions. The credential DTO is passed
					// to EditCredentialCommand before the user view is navigated to.
					var manageUserCredentialsViewModel = (IManageUserCredentialsViewModel)editViewModel.SelectedItem;
					manageUserCredentialsViewModel.EditCredentialCommand.Execute(
						_credentialProvider.MapCredentialToDTO(credential)).Subscribe();

					await HostScreen.Router.Navigate.Execute(editViewModel);
				}
				return Unit.Default;
			});

			NavigateToUserCredentialCommand.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().ErrorException("Error navigating to user credential", ex);
			});

			// When the provider reports no more logs, LoadMoreAuditLogs is disabled.
			this.WhenAnyValue(x => x._auditLogProvider.HasMoreAuditLogs)
				.ToProperty(this, x => x.HasMoreAuditLogs, out _hasMoreAuditLogs);

			// LoadMore command loads more logs.
			LoadMoreAuditLogs = ReactiveCommand.CreateFromTask(
				async () => await _auditLogProvider.GetMoreAuditLogsAsync(),
				this.WhenAnyValue(x => x.HasMoreAuditLogs));

			LoadMoreAuditLogs.Subscribe();

			LoadMoreAuditLogs.ThrownExceptions.Subscribe(ex =>
			{
				this.Log().ErrorException("Error loading more logs", ex);
			});

			// Runs once during construction through the AuditLogs subscription near the end of the
			// constructor.
			LoadSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(
				async _ => await _auditLogProvider.GetSavedAdvancedSearchFiltersAsync());

			LoadSavedAdvancedSearchCriteria.Subscribe(
				results =>
				{
					// The list is cleared before the results are added, so repeated loads replace
					// its contents instead of duplicating them.
					SavedAdvancedSearchCriteriaList.Clear();
					foreach (var result in results)
					{
						SavedAdvancedSearchCriteriaList.Add(result);
					}
				});

			LoadSavedAdvancedSearchCriteria.ThrownExceptions.Subscribe(
				ex =>
				{
					this.Log().ErrorException("Error loading saved advanced search criteria", ex);
				});

			// Waits for the child view model's SubmitSearch. Count() and Select both enumerate the
			// returned sequence, and AdvancedSearchHasResults changes without raising a
			// notification.
			SubmitAdvancedSearch = ReactiveCommand.CreateFromTask(async x =>
			{
				var returnedAuditLogIds =
					await AuditLogAdvancedSearchVM
						.SubmitSearch.Execute();

				AdvancedSearchHasResults = returnedAuditLogIds.Count() > 0;
				return returnedAuditLogIds.Select(y => y);
			});

			SubmitAdvancedSearch.ObserveOn(RxApp.MainThreadScheduler).Subscribe(results =>
			{
				// The ids are handed to the provider on the main thread.
				_auditLogProvider.SetFilterResults(results);
			});

			SubmitAdvancedSearch.ThrownExceptions.Subscribe(
				ex =>
				{
					this.Log().ErrorException("Error with advanced door search", ex);
				});

			ShowAdvancedSearch = false;

			// The child command returns the full saved list, which replaces the local contents
			// just as LoadSavedAdvancedSearchCriteria does.
			SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async () =>
			{
				var results = await AuditLogAdvancedSearchVM.SaveAdvancedSearchCriteria.Execute();
				SavedAdvancedSearchCriteriaList.Clear();
				foreach (var result in results)
				{
					SavedAdvancedSearchCriteriaList.Add(result);
				}
			});

			// Opens the panel, subscribes to the child's load of the chosen criteria and then
			// starts SubmitAdvancedSearch; neither result is awaited here.
			LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create<
				AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit>(item =>
			{
				ShowAdvancedSearch = true;
				AuditLogAdvancedSearchVM.
				LoadSelectedSavedAdvancedSearch.
				Execute(item).Subscribe();

				SubmitAdvancedSearch.Execute().Subscribe();
				return Unit.Default;
			});
			LoadSelectedSavedAdvancedSearch.Subscribe();

			// The child removes the criteria, then the same instance is removed locally; Remove
			// matches by equality and does nothing when the item is absent.
			RemoveSavedAdvancedSearchCriteria = ReactiveCommand.Create<
				AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit>(item =>
				{
					AuditLogAdvancedSearchVM.RemoveSavedAdvancedSearchCriteria.Execute(item).Subscribe();
					var removeSavedAdvancedFilter = item;
					SavedAdvancedSearchCriteriaList.Remove(removeSavedAdvancedFilter);
					return Unit.Default;
				});
			RemoveSavedAdvancedSearchCriteria.Subscribe();

			// Executed once during construction; the empty handlers on that execution absorb its
			// completion and error notifications, and the error itself is logged through
			// ThrownExceptions.
			GetIsVideoIntegrationEnabled = ReactiveCommand.CreateFromTask(async x =>
			{
				var result = await _videoIntegrationProvider.IsVideoIntegrationEnabledAsync();
				EnableVideoIntegration = result;
				return EnableVideoIntegration;
			});
			GetIsVideoIntegrationEnabled.ThrownExceptions.Subscribe(
				ex => this.Log().ErrorException("Error reading video integration setting", ex));
			GetIsVideoIntegrationEnabled.Execute().Subscribe(_ => { }, _ => { }).DisposeWith(_cleanUp);

			// Example: index 1 gives ShowLocalTime false, which the preference subscription writes
			// back; ShowTimeZoneOffset is left as it is.
			ToggleTimeZoneCommand = ReactiveCommand.Create<int, Unit>(selectedIndex =>
			{
				this.Log().Info($"ToggleTimeZoneCommand called with selectedIndex: {selectedIndex}");
				
				// The parameter is the index of the selected option
				// 0 = Local time is selected
				// 1 = Original Time is selected
				bool showLocalTime = selectedIndex == 0;
				this.Log().Info($"Setting ShowLocalTime to: {showLocalTime}");
				
				ShowLocalTime = showLocalTime;
				
				// Log the current value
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

			// AuditLogs is fixed once the constructor finishes, so this emits once on subscription
			// and loads the saved criteria right away.
			this.WhenAnyValue(x => x.AuditLogs)
				.Select(_ => Unit.Default)
				.InvokeCommand(this, x => x.LoadSavedAdvancedSearchCriteria);

			// Track whether organizations are enabled
			this.WhenAnyValue(x => x._clientStateProvider.EnableOrganizations)
				.ToProperty(this, x => x.EnableOrganizations, out _enableOrganizations)
				.DisposeWith(_cleanUp);

			// Clear any cached filter results when the organization changes
			this.WhenAnyValue(x => x.SelectedOrgGuid)
				.Skip(1)
				.Subscribe(_ =>
				{
					// Skip(1) ignores the organization in place at construction; each later switch
					// drops the provider's advanced-search results and hides the panel.
					_auditLogProvider.ClearFilterResults();
					ShowAdvancedSearch = false;
				})
				.DisposeWith(_cleanUp);

			ViewAdvancedSearch = ReactiveCommand.Create(() =>
			{
				ShowAdvancedSearch = true;
				// Logged at error level each time the panel is opened.
				this.Log().Error("NEED TO UPDATE FILTER: ViewAdvancedSearch logs");
			});
			ViewAdvancedSearch.Subscribe();

			// Closing hides the panel, clears the provider's filter results and refreshes; refresh
			// errors go to RefreshCommand's ThrownExceptions logging.
			CloseAdvancedSearch = ReactiveCommand.Create(() =>
			{
				ShowAdvancedSearch = false;
				_auditLogProvider.ClearFilterResults();
				RefreshCommand.Execute().Subscribe(_ => { }, _ => { });
			});
			CloseAdvancedSearch.Subscribe();
		}

		private void HandleActivation()
		{
		}

		private void HandleDeactivation()
		{
		}

		/// <summary>
		/// Example: AllOrganizationFilterGuid matches every entry; any other Guid matches only
		/// entries whose OrganizationGuid equals it exactly.
		/// </summary>
		private Func<AuditLog, bool> BuildOrgFilter(Guid input) =>
			input == SytaroConstants.AllOrganizationFilterGuid
			? new Func<AuditLog, bool>(entry => true) // Return all logs when "All" is selected
			: new Func<AuditLog, bool>(entry => entry.OrganizationGuid == input);
			
		/// <summary>
		/// Null or empty text matches everything. Otherwise an entry matches when the text appears,
		/// ignoring case, in SourceDetails or in one of three renderings of EventDateTime. Because
		/// &amp;&amp; binds tighter than ||, a null SourceDetails still allows date matches. Under
		/// an English culture, "monday" matches any Monday entry through the dddd pattern.
		/// </summary>
		private Func<AuditLog, bool> BuildStringFilter(string searchText)
		{
			this.Log().Debug("AuditLogs: Total Memory at String Filter Start= " + GC.GetTotalMemory(true));
			if (string.IsNullOrEmpty(searchText))
			{
				return new Func<AuditLog, bool>(entry => true);
			}

			return new Func<AuditLog, bool>(entry => 
				!string.IsNullOrEmpty(entry.SourceDetails) && entry.SourceDetails.Contains(searchText, StringComparison.OrdinalIgnoreCase)
				|| entry.EventDateTime.ToString("M/d/yyyy h:mm:ss tt").Contains(searchText, StringComparison.OrdinalIgnoreCase) 
				|| entry.EventDateTime.ToString("dddd, MMMM dd, yyyy").Contains(searchText, StringComparison.OrdinalIgnoreCase)
				|| entry.EventDateTime.ToShortTimeString().Contains(searchText, StringComparison.OrdinalIgnoreCase)
				);
		}

		/// <summary>
		/// An empty id set matches no entry; otherwise Contains walks the sequence once for each
		/// entry tested.
		/// </summary>
		private Func<AuditLog, bool> AdvancedSearchFilter(IEnumerable<int> returnedAuditLogIds)
		{
			if (returnedAuditLogIds.Count() == 0)
			{
				// Always return false if there are no results
				return new Func<AuditLog, bool>(entry => false);
			}

			return new Func<AuditLog, bool>(entry => returnedAuditLogIds.Contains(entry.AuditLogId));
		}

		/// <summary>
		/// Explicit implementation so ReactiveUI activation finds the activator.
		/// </summary>
		ReactiveUI.ViewModelActivator ReactiveUI.IActivatableViewModel.Activator
		{
			get
			{
				return _viewModelActivator;
			}
		}

		/// <summary>
		/// Returns a disposable that calls OnDispose when it is disposed; creating it does not run
		/// OnDispose.
		/// </summary>
		private IDisposable Dispose()
		{
			return Disposable.Create(() => OnDispose());
		}
		private void OnDispose()
		{
		}
	}
}
