/*
 * Presents the credential list screen: it filters and sorts the credential provider's live list
 * for display, tracks which credentials are selected, and offers commands for search, bulk edit,
 * saved search criteria and navigation to credential editing. The displayed list is a DynamicData
 * pipeline fed by six predicate streams, each rebuilt by a Build…Filter method whenever its bound
 * property changes. Advanced search and advanced edit are handled by two child view models; this
 * class runs their commands, passes search results to the credential provider, and refreshes the
 * provider afterwards. Most commands are created in the constructor, so the commands and lists
 * exist only if the module permission check passes there.
 */
using Akavache;
using DynamicData;
using DynamicData.Binding;
using NLog;
using Sytaro.Client.Entities;
using Sytaro.Communication;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Security;
using ReactiveUI;
using Serilog;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View model for the credential management page; Dispose releases the subscriptions collected
    /// in _cleanUp.
    /// </summary>
    class ManageCredentialsDynamicViewModel : ReactiveObject,
        IDisposableRoutableViewModel, IManageCredentialsDynamicViewModel, IActivatableViewModel
    {
        /// <summary>
        /// Provider of the credential list, single credentials, saved advanced filters and filter
        /// results; an injected instance takes priority over the locator.
        /// </summary>
        ICredentialProvider _credentialProvider;
        ICustomDialogManager _dialogManager;
        IUserProvider _userProvider;
        IClientStateProvider _clientStateProvider;
        IOrganizationProvider _organizationProvider;
        /// <summary>
        /// Holds the credential list pipeline subscription and the EnableOrganizations helper;
        /// disposing it in OnDispose stops both.
        /// </summary>
        readonly CompositeDisposable _cleanUp;

        public string Title
        {
            get
            {
                // Looked up on every read, so the title follows the current culture of
                // TranslationSource.
                return Resources.ResourceManager.GetString("Credentials", TranslationSource.Instance.CurrentCulture);
            }
        }

        HeaderViewModel _header;
        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        /// <summary>
        /// A single breadcrumb holding the localized title; a new list is built on each read.
        /// </summary>
        public IEnumerable<string> Breadcrumbs
        {
            get
            {
                return new List<string>
                {
                    Title
                };
            }
        }

        /// <summary>
        /// Filled and kept in sync by the Bind call in the constructor, and updated on the main
        /// thread.
        /// </summary>
        public ReadOnlyObservableCollection<CredentialDTO> Credentials => _credentials;
        ReadOnlyObservableCollection<CredentialDTO> _credentials;

        /// <summary>
        /// Mirrors the selection controller's SelectedItems list, bound on the main thread.
        /// </summary>
        public ReadOnlyObservableCollection<CredentialDTO> SelectedCredentials => _selectedCredentials;
        ReadOnlyObservableCollection<CredentialDTO> _selectedCredentials;

        /// <summary>
        /// Exposes the selection controller through IAttachedSelector so a view can attach to it;
        /// its SelectedItems feed SelectedCredentials and SelectedItemsText.
        /// </summary>
        public IAttachedSelector Selector => _selectionController;
        readonly SelectionController<CredentialDTO> _selectionController = new SelectionController<CredentialDTO>();

        /// <summary>
        /// Resolved from the locator when the field initializer runs, before the constructor body;
        /// it receives status text and the loading flag.
        /// </summary>
        ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        /// <summary>
        /// Localized summary of the selection, computed in the constructor from the selected item
        /// count.
        /// </summary>
        public string SelectedItemsText
        {
            get
            {
                return _selectedItemsText.Value;
            }
        }

        readonly ObservableAsPropertyHelper<string> _selectedItemsText;

        string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set { this.RaiseAndSetIfChanged(ref _searchText, value); }
        }


        bool _showAdvancedSearch;
        public bool ShowAdvancedSearch
        {
            get { return _showAdvancedSearch; }
            set { this.RaiseAndSetIfChanged(ref _showAdvancedSearch, value); }
        }

        bool _showAdvancedEdit;
        public bool ShowAdvancedEdit
        {
            get { return _showAdvancedEdit; }
            set { this.RaiseAndSetIfChanged(ref _showAdvancedEdit, value); }
        }

        bool _showDefault;
        public bool ShowDefault
        {
            get { return _showDefault; }
            set { this.RaiseAndSetIfChanged(ref _showDefault, value); }
        }

        /// <summary>
        /// Set once in the constructor from the current principal's credential manage claim; it
        /// controls whether NewCredentialCommand can execute.
        /// </summary>
        bool _hasManagementPermissions = false;
        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        /// <summary>
        /// Created empty in the constructor; nothing else in this class adds to it.
        /// </summary>
        ObservableCollectionExtended<int> _advancedSearchResults;
        public ObservableCollectionExtended<int> AdvancedSearchResults
        {
            get { return _advancedSearchResults; }
            set { this.RaiseAndSetIfChanged(ref _advancedSearchResults, value); }
        }

        /// <summary>
        /// Cleared and refilled whole by LoadSavedAdvancedSearchCriteria and
        /// SaveAdvancedSearchCriteria; RemoveSavedAdvancedSearchCriteria removes single entries.
        /// </summary>
        ObservableCollectionExtended<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>> _savedAdvancedSearchCriteriaList;
        public ObservableCollectionExtended<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList
        {
            get { return _savedAdvancedSearchCriteriaList; }
            set { this.RaiseAndSetIfChanged(ref _savedAdvancedSearchCriteriaList, value); }
        }

        ICredentialAdvancedSearchViewModel _credentialAdvancedSearchVM;
        public ICredentialAdvancedSearchViewModel CredentialAdvancedSearchVM
        {
            get { return _credentialAdvancedSearchVM; }
            set { this.RaiseAndSetIfChanged(ref _credentialAdvancedSearchVM, value); }
        }

        ICredentialAdvancedEditViewModel _credentialAdvancedEditVM;
        public ICredentialAdvancedEditViewModel CredentialAdvancedEditVM
        {
            get { return _credentialAdvancedEditVM; }
            set { this.RaiseAndSetIfChanged(ref _credentialAdvancedEditVM, value); }
        }

        /// <summary>
        /// Set by SubmitAdvancedSearch to true only when the latest search returned at least one
        /// result.
        /// </summary>
        bool _advancedSearchHasResults;
        public bool AdvancedSearchHasResults
        {
            get { return _advancedSearchHasResults; }
            set { this.RaiseAndSetIfChanged(ref _advancedSearchHasResults, value); }
        }

        IManageUserCredentialsViewModel _manageUserCredentialsVM;
        public IManageUserCredentialsViewModel ManageUserCredentialsVM
        {
            get { return _manageUserCredentialsVM; }
            set { this.RaiseAndSetIfChanged(ref _manageUserCredentialsVM, value); }
        }

        /// <summary>
        /// Created in the constructor so a view can register a handler that asks the user to
        /// confirm a removal.
        /// </summary>
        readonly Interaction<string, bool> _confirmRemove;
        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        /// <summary>
        /// True while RefreshCommand runs; it is also bound to the shell's IsLoading.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _isLoadingList;
        public bool IsLoadingList
        {
            get
            {
                return _isLoadingList.Value;
            }
        }

        /// <summary>
        /// When true, only blacklisted credentials pass the list filter; when false, this filter
        /// passes every entry.
        /// </summary>
        bool _blacklistFilter;
        public bool BlacklistFilter
        {
            get
            {
                return _blacklistFilter;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _blacklistFilter, value);
            }
        }

        bool _mobileCredentialFilter;
        public bool MobileCredentialFilter
        {
            get
            {
                return _mobileCredentialFilter;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _mobileCredentialFilter, value);
            }
        }

        bool _expiredFilter;
        public bool ExpiredFilter
        {
            get
            {
                return _expiredFilter;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _expiredFilter, value);
            }
        }

        bool _revalidationFilter;
        public bool RevalidationFilter
        {
            get
            {
                return _revalidationFilter;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _revalidationFilter, value);
            }
        }

        /// <summary>
        /// Each change selects or clears every credential in the displayed list through the
        /// subscription in the constructor.
        /// </summary>
        bool _allSelected;
        public bool AllSelected
        {
            get { return _allSelected; }
            set { this.RaiseAndSetIfChanged(ref _allSelected, value); }
        }

        /// <summary>
        /// Follows the client state provider's EnableOrganizations value.
        /// </summary>
        readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        public bool EnableOrganizations => _enableOrganizations.Value;

        /// <summary>
        /// Follows the client state provider's selected organization, delivered on the main thread,
        /// and drives the organization filter.
        /// </summary>
        readonly ObservableAsPropertyHelper<Guid> _selectedOrgGuid;
        public Guid SelectedOrgGuid => _selectedOrgGuid.Value;

        #region Commands
        /// <summary>
        /// Every command below is assigned in the constructor after the permission check; if that
        /// check fails they stay null.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RefreshCommand { get; private set; }
        public ReactiveCommand<Unit, User> NewCredentialCommand { get; private set; }
        public ReactiveCommand<CredentialDTO, Credential> EditCredentialCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ViewAdvancedSearchCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CloseAdvancedSearchCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> ViewAdvancedEditCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CloseAdvancedEditCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; private set; }
        public ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; private set; }
        public ReactiveCommand<Unit, List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> LoadSavedAdvancedSearchCriteria { get; set; }
        public ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; private set; }
        public ReactiveCommand<Unit, Unit> SubmitAdvancedEdit { get; private set; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }
        #endregion

        #region Constructors

        /// <summary>
        /// The optional providers fall back to the Splat locator when null, so tests can inject
        /// substitutes.
        /// </summary>
        public ManageCredentialsDynamicViewModel(IScreen screen, string navigationSource = "Access",
            ICredentialProvider credentialProvider = null, IUserProvider userProvider = null, ICustomDialogManager dialogManager = null)
        {
            var permissionService = Locator.Current.GetService<IPermissionService>();

            // Without the credential module permission the constructor returns here, leaving
            // providers, commands, collections and _cleanUp unset.
            if (!permissionService.CheckPermission(helper => helper.CredentialModuleEnabled))
            {
                return;
            }


            // Read once here, so a change to the principal's claims later is not reflected in
            // HasManagementPermissions.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal
                .HasClaim(SytaroClaimTypes.ModuleClaims.CredentialModuleManage.Type);

            // Passed as NewCredentialCommand's canExecute stream, so that command is available
            // only to users with the manage claim.
            var canNavigate = this.WhenAnyValue(x => x.HasManagementPermissions);

            // The header's back text always comes from this resource string, whatever value was
            // passed for navigationSource.
            navigationSource = Resources.ResourceManager.GetString("CredentialsNavigationSource", TranslationSource.Instance.CurrentCulture);
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>(); ;
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();

            // Marshalled to the main thread so the organization filter is rebuilt there when the
            // selected organization changes.
            this.WhenAnyValue(x => x._clientStateProvider.SelectedOrganizationGuid)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, x => x.SelectedOrgGuid, out _selectedOrgGuid);

            _cleanUp = new CompositeDisposable();

            HostScreen = screen;

            Header = new HeaderViewModel(screen);
            Header.Breadcrumbs = Breadcrumbs;
            Header.BackText = navigationSource;

            // The source for the displayed list: the chain below applies the six predicate
            // streams, and each stream swaps its predicate and re-filters the whole set when its
            // input changes. FilterOnProperty then re-checks an item, after a 250 ms throttle,
            // whenever its IncludeInResults changes. Items are sorted by user last name, with null
            // sorting as an empty string. Bind with 25 replaces the bound collection with a reset
            // instead of single changes when a batch has more than 25 changes.
            var credentialsObservable = _credentialProvider.All.Connect();
            CredentialAdvancedEditVM = new CredentialAdvancedEditViewModel(screen, credentialProvider, userProvider);
            CredentialAdvancedSearchVM = new CredentialAdvancedSearchViewModel(screen, credentialProvider);
            AdvancedSearchResults = new ObservableCollectionExtended<int>();
            SavedAdvancedSearchCriteriaList = new ObservableCollectionExtended<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();

            // The 250 ms throttle rebuilds the text predicate only after typing pauses, so the
            // list is not re-filtered on every keystroke.
            var filterByText = this.WhenAnyValue(x => x.SearchText).Throttle(TimeSpan.FromMilliseconds(250))
            .Select(BuildStringFilter);

            // WhenAnyValue emits the current value on subscription, so each filter stream supplies
            // a predicate at once and the pipeline can produce its first result.
            var filterByOrg = this.WhenAnyValue(x => x.SelectedOrgGuid)
                .Select(BuildOrgFilter);

            var filterByBlacklist = this.WhenAnyValue(x => x.BlacklistFilter)
                .Select(BuildBlacklistFilter);

            var filterByMobileCredential = this.WhenAnyValue(x => x.MobileCredentialFilter)
                    .Select(BuildMobileCredentialFilter);

            var filterByExpired = this.WhenAnyValue(x => x.ExpiredFilter)
                .Select(BuildExpiredFilter);

            var filterByRevalidation = this.WhenAnyValue(x => x.RevalidationFilter)
                .Select(BuildRevalidationFilter);

            // watch for bound collection changes
            credentialsObservable
            .Filter(filterByOrg)
            .Filter(filterByText)
            .Filter(filterByBlacklist)
            .Filter(filterByExpired)
            .Filter(filterByRevalidation)
            .Filter(filterByMobileCredential)
            .FilterOnProperty(x => x.IncludeInResults, x => x.IncludeInResults, TimeSpan.FromMilliseconds(250), RxApp.MainThreadScheduler)           
            .Sort(SortExpressionComparer<CredentialDTO>.Ascending(c => c.UserLastName == null ? "" : c.UserLastName))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _credentials, 25)
            .DisposeMany()
            .Subscribe()
            .DisposeWith(_cleanUp);

            // Published so the text query and the bound list share one subscription to the
            // selection source, which starts only when Connect is called below.
            var selectedItemsSource = _selectionController.SelectedItems.Connect().Publish();

            // The initial value passed to ToProperty is a separate resource string shown until the
            // first selection change arrives.
            _selectedItemsText = selectedItemsSource.QueryWhenChanged(query =>
            {
                // An empty selection shows the "no credentials selected" text instead of a count.
                if (query.Count == 0)
                {
                    return Resources.ResourceManager.GetString("CredentialsNoCredentialsSelected", TranslationSource.Instance.CurrentCulture);
                }

                else
                {
                    // The count fills the resource's format placeholder; with three selected
                    // credentials the string is formatted with 3.
                    return string.Format(Resources.ResourceManager.GetString("CredentialsSelectedCredentialsList", TranslationSource.Instance.CurrentCulture), query.Count);
                }
            }).ToProperty(this, viewmodel => viewmodel.SelectedItemsText, Resources.ResourceManager.GetString("CredentialsSelectedCredentials", TranslationSource.Instance.CurrentCulture));

            // Starts the shared upstream subscription for both consumers of selectedItemsSource.
            IDisposable selectedListSubscription = selectedItemsSource.Connect();

            // Binds the selected items on the main thread with the same reset threshold of 25 as
            // the main list.
            var selectedItemsBinding = selectedItemsSource
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _selectedCredentials, 25)
            .DisposeMany()
            .Subscribe();

            #region Commands

            #region Advanced Filter Commands
            // Returns the stored advanced filters; it is invoked at the end of the constructor
            // through the WhenAnyValue on Credentials.
            LoadSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async () =>
            {
                return await _credentialProvider.GetSavedAdvancedCredentialFiltersAsync();
            });
            // Replaces the whole saved criteria list with the latest result instead of merging it.
            LoadSavedAdvancedSearchCriteria.Subscribe(results =>
            {
                SavedAdvancedSearchCriteriaList.Clear();
                foreach (var r in results)
                {
                    SavedAdvancedSearchCriteriaList.Add(r);
                }
            });
            LoadSavedAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Error loading saved advanced search criteria", ex); });


            // Runs the child search view model's SubmitSearch and reduces its results to
            // credential ids.
            SubmitAdvancedSearch = ReactiveCommand.CreateFromTask(async x =>
            {
                var results = await CredentialAdvancedSearchVM.SubmitSearch.Execute();
                // Empty results leave AdvancedSearchHasResults false, so a view can tell "no
                // matches" apart from a list that has results.
                AdvancedSearchHasResults = results.Count() > 0;

                return results.Select(y => y.CredentialId);
            });

            // The ids are handed to the provider on the main thread; the displayed list then
            // reacts through its provider source and the IncludeInResults re-check.
            SubmitAdvancedSearch.ObserveOn(RxApp.MainThreadScheduler).Subscribe(results =>
            {
                _credentialProvider.SetFilterResults(results);
            });
            SubmitAdvancedSearch.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Error with advanced door search", ex); });

            // Applies the child edit view model's chosen property and value to every selected
            // credential in the displayed list, saving each one, then refreshes.
            SubmitAdvancedEdit = ReactiveCommand.CreateFromTask(async x =>
            {
                // The displayed list is copied on the calling thread, before the background task
                // starts, so the loop below works on a fixed list.
                var credentialsSnapshot = Credentials?.ToList();
                // Each credential is loaded and saved one at a time on a thread-pool thread,
                // keeping the UI thread free during a large edit.
                await Task.Run(() =>
                {
                    if (credentialsSnapshot != null)
                    {
                        foreach (var credentialDTO in credentialsSnapshot)
                        {
                            // Only items whose IsSelected flag is set are edited; other
                            // credentials in the displayed list are skipped.
                            if (credentialDTO.IsSelected)
                            {
                                // The full credential is read from the provider by id, because the
                                // list holds DTOs and the save needs the full credential.
                                var credential = _credentialProvider.GetCredential(credentialDTO.CredentialId);

                                // An edit property with no matching case changes nothing, but the
                                // credential is still saved below.
                                switch (CredentialAdvancedEditVM.AdvancedEdit.EditProperty)
                                {
                                    case Core.Enums.AdvancedEdit.CredentialEditableProperties.Name:
                                        credential.Name = CredentialAdvancedEditVM.AdvancedEdit.EditValue;
                                        break;
                                    case Core.Enums.AdvancedEdit.CredentialEditableProperties.ExpirationDate:
                                        // A value that does not parse leaves the expiration date
                                        // unchanged; when it parses, any time of day is dropped
                                        // and 23:59:59 of that day is used.
                                        if (DateTime.TryParse(CredentialAdvancedEditVM.AdvancedEdit.EditValue, out var filterDate))
                                        {
                                            // If just a date is specified then we use the time from 1 second before midnight
                                            credential.ExpirationDate = new DateTime(filterDate.Year, filterDate.Month, filterDate.Day, 23, 59, 59);
                                        }
                                        break;
                                    case Core.Enums.AdvancedEdit.CredentialEditableProperties.User:
                                        credential.UserId = CredentialAdvancedEditVM.SelectedPropertyValueOption.Key;
                                        break;
                                    case Core.Enums.AdvancedEdit.CredentialEditableProperties.Blacklist:
                                        // A key of 0 means false and any other key means true, so
                                        // only 0 clears the flag.
                                        credential.Blacklist = CredentialAdvancedEditVM.SelectedPropertyValueOption.Key == 0 ? false : true;
                                        break;
                                    case Core.Enums.AdvancedEdit.CredentialEditableProperties.MobileCredential:
                                        credential.EnableMobileCredential = CredentialAdvancedEditVM.SelectedPropertyValueOption.Key == 0 ? false : true;
                                        break;
                                }

                                // Saved whichever case ran, once per selected credential.
                                _credentialProvider.SaveCredential(credential);
                            }
                        }
                    }
                });
                return;
            });

            // RefreshCommand is assigned further down in the constructor; this handler reads it
            // only when it runs, by which time it is set.
            SubmitAdvancedEdit.Subscribe(a =>
            {
                RefreshCommand.Execute().Subscribe();
            });

            SubmitAdvancedEdit.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Error with credential advanced edit", ex); });

            // Shows the search panel and hides the edit and default panels, so that at most one of
            // the three panels is visible.
            ViewAdvancedSearchCommand = ReactiveCommand.Create(() =>
            {
                ShowAdvancedSearch = true;
                ShowAdvancedEdit = false;
                ShowDefault = false;

                this.Log().Error("NEED TO UPDATE FILTER: ViewAdvancedSearchCommand - Credentials");
            });

            ViewAdvancedSearchCommand.Subscribe();

            // Closing the search panel returns to the default panel and reloads the credentials
            // from the provider.
            CloseAdvancedSearchCommand = ReactiveCommand.Create(() =>
            {
                ShowAdvancedSearch = false;
                ShowDefault = true;
                RefreshCommand.Execute().Subscribe();
            });

            CloseAdvancedSearchCommand.Subscribe();

            // Shows the edit panel and hides the other two.
            ViewAdvancedEditCommand = ReactiveCommand.Create(() =>
            {
                ShowAdvancedSearch = false;
                ShowAdvancedEdit = true;
                ShowDefault = false;
            });

            ViewAdvancedEditCommand.Subscribe();

            CloseAdvancedEditCommand = ReactiveCommand.Create(() =>
            {
                ShowAdvancedEdit = false;
                ShowDefault = true;
                RefreshCommand.Execute().Subscribe();
            });

            CloseAdvancedEditCommand.Subscribe();

            // The child view model saves the criteria and returns the full saved set, which
            // replaces the local list.
            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async () =>
            {
                var filterGroups = await CredentialAdvancedSearchVM.SaveAdvancedSearchCriteria.Execute();

                SavedAdvancedSearchCriteriaList.Clear();
                foreach (var filterGroup in filterGroups)
                {
                    SavedAdvancedSearchCriteriaList.Add(filterGroup);
                }
            });

            SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Error saving advanced search criteria", ex); });

            // Opens the search panel, loads the chosen criteria into the child view model, then
            // submits the search, all without waiting for either command to finish.
            LoadSelectedSavedAdvancedSearch = ReactiveCommand.Create<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit>(item =>
            {
                ShowAdvancedSearch = true;
                ShowAdvancedEdit = false;
                ShowDefault = false;
                CredentialAdvancedSearchVM.LoadSelectedSavedAdvancedSearch.Execute(item).Subscribe();
                // Started after the criteria load has been started, so the search uses whatever
                // criteria the child view model holds when the submission runs.
                SubmitAdvancedSearch.Execute().Subscribe();

                return Unit.Default;
            });
            LoadSelectedSavedAdvancedSearch.Subscribe();

            // The child's removal is started without waiting, and the item is removed from the
            // local list at once, whether or not the removal succeeds.
            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.Create<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit>(item =>
            {
                CredentialAdvancedSearchVM.RemoveSavedAdvancedSearchCriteria.Execute(item).Subscribe();
                var itemToRemove = item;
                SavedAdvancedSearchCriteriaList.Remove(itemToRemove);
                return Unit.Default;
            });
            RemoveSavedAdvancedSearchCriteria.Subscribe();
            #endregion

            _confirmRemove = new Interaction<string, bool>();

            // Menu Commands
            NewCredentialCommand = ReactiveCommand.CreateFromTask(async (CancellationToken _) =>
            {
                // Gets every user as key/value pairs for the user selection dialog.
                var users = await _userProvider.GetUsersAsKeyValuePairAsync();

                var dialogResult = await _dialogManager.ShowDialogAsync(new SelectUserDialogViewModel(HostScreen, users));

                var user = dialogResult;

                // A null result, such as a cancelled dialog, skips navigation and the command
                // returns null.
                if (user != null)
                {
                    // A positive UserId selects an existing user: a new Credential is built for
                    // that user and opened in the user's credentials editor.
                    if (user.UserId > 0)
                    {
                        User currentUser = await _userProvider.GetUserAsync(user.UserId);
                        var credential = new Credential(currentUser.UserId);

                        // The `as` cast gives null when the editor's SelectedItem is not an
                        // IManageUserCredentialsViewModel.
                        var editUserVM = new EditUserViewModel(HostScreen, currentUser, _userProvider, 1, true);
                        this.ManageUserCredentialsVM = editUserVM.SelectedItem as IManageUserCredentialsViewModel;

                        // Navigation completes before the edit command runs, so the credential
                        // editor opens inside the user page already on the navigation stack.
                        await HostScreen.Router.Navigate.Execute(editUserVM);
                        await ManageUserCredentialsVM.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(credential));
                    }
                    else if (user.UserId == 0)
                    {
                        // A UserId of 0 navigates to the user editor with the user returned by the
                        // dialog; negative ids do nothing.
                        await HostScreen.Router.Navigate.Execute(new EditUserViewModel(HostScreen, user, _userProvider, 0, false));
                    }
                }

                // The chosen user, or null, is what the subscriber below logs.
                return user;
            }, canNavigate);

            // Logs only for an existing user; the zero-id path produces no log entry.
            NewCredentialCommand.Subscribe(result =>
            {
                if (result != null)
                {
                    if (result.UserId > 0)
                    {
                        this.Log().Info($"Creating new credential for User: {result.UserId}");
                    }
                }
            });

            NewCredentialCommand.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Error navigating to new credential", ex); });

            // A null DTO returns null without navigating; otherwise the command opens the owning
            // user's page and then the credential editor for that credential.
            EditCredentialCommand = ReactiveCommand.CreateFromTask<CredentialDTO, Credential>(async credentialDTO =>
            {
                Credential credential = null;
                // The user and the credential are fetched one after the other; the editor is only
                // built once both have been read.
                if (credentialDTO != null)
                {
                    var user = await _userProvider.GetUserAsync(credentialDTO.UserId);
                    credential = await _credentialProvider.GetCredentialAsync(credentialDTO.CredentialId);

                    var editUserVM = new EditUserViewModel(HostScreen, user, _userProvider, 1, false);
                    this.ManageUserCredentialsVM = editUserVM.SelectedItem as IManageUserCredentialsViewModel;

                    await HostScreen.Router.Navigate.Execute(editUserVM);
                    await ManageUserCredentialsVM.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(credential));
                }

                return credential;
            });

            // Null results are filtered out, so logging and the status update happen only when a
            // credential was actually opened.
            EditCredentialCommand.Where(x => x != null).Subscribe(result =>
            {
                if (result != null)
                {
                    this.Log().Info($"Editing credential: {result.CredentialId}");
                    _shellViewModel.StatusUpdate = "Navigating to credential";
                }
            });

            EditCredentialCommand.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Error loading credential", ex); });

            // Reloads the provider's credential list; the bound list updates through the
            // provider's source.
            RefreshCommand = ReactiveCommand.CreateFromTask(async a =>
            {
                await _credentialProvider.RefreshAsync();
                return Unit.Default;
            });

            // Reports "Loaded" to the shell and logs total memory after forcing a full collection,
            // because GetTotalMemory(true) collects first.
            RefreshCommand.Subscribe(result =>
            {
                _shellViewModel.StatusUpdate = "Loaded";
                this.Log().Debug("===Credential: " + GC.GetTotalMemory(true));
            });
            // A failed refresh is logged and its message is shown in the shell status.
            RefreshCommand.ThrownExceptions.Subscribe(ex => {
                this.Log().ErrorException("Error returning credentials", ex);
                _shellViewModel.StatusUpdate = "Error returning credentials";
            });

            // IsExecuting gives true while a refresh runs and false otherwise.
            _isLoadingList = RefreshCommand.IsExecuting
               .ToProperty(this, x => x.IsLoadingList);
            #endregion

            // The default panel starts visible and the advanced panels hidden.
            ShowAdvancedSearch = false;
            ShowAdvancedEdit = false;
            ShowDefault = true;

            // WhenAnyValue fires at once with the current value, so it runs during construction,
            // when the displayed list is usually still empty and the guard below skips it.
            this.WhenAnyValue(x => x.AllSelected)
            .Subscribe(selected =>
            {
                if (Credentials != null && Credentials.Count > 0)
                {
                    if (selected)
                    {
                        // All keeps going through every item because each assignment yields true,
                        // so every displayed credential becomes selected.
                        Credentials.All(x => x.IsSelected = true);
                    }
                    else
                    {
                        // Any keeps going through every item because each assignment yields false,
                        // so every displayed credential is cleared.
                        Credentials?.Any(x => x.IsSelected = false);
                    }
                }
            });

            // Clears IsSelected on every displayed credential from a thread-pool thread; as above,
            // Any visits every item because each assignment yields false.
            DeselectAll = ReactiveCommand.CreateFromTask(async a =>
            {
                return await Task.Run(() =>
                {
                    if (Credentials != null)
                    {
                        Credentials.Any(x => x.IsSelected = false);
                    }

                    return Unit.Default;
                });

            });

            // Keeps the shell's loading indicator in step with IsLoadingList.
            this.WhenAnyValue(x => x.IsLoadingList).BindTo(_shellViewModel, x => x.IsLoading);

            // WhenAnyValue emits the current list reference when subscribed, so the saved criteria
            // are loaded once during construction; _credentials is only assigned by Bind, which
            // raises no change for Credentials.
            this.WhenAnyValue(x => x.Credentials)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadSavedAdvancedSearchCriteria);

            // This subscription is added to _cleanUp, along with the credential list pipeline,
            // and OnDispose releases them.
            this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations)
                .ToProperty(this, x => x.EnableOrganizations, out _enableOrganizations)
                .DisposeWith(_cleanUp);

            // GetTotalMemory(true) forces a full collection before reading, so this debug line
            // also costs a collection.
            this.Log().Debug("===Credential load " + GC.GetTotalMemory(true));
        }

        /// <summary>
        /// Builds a predicate that lets through only credentials whose id is in the given list; an
        /// empty list rejects every entry.
        /// </summary>
        private Func<CredentialDTO, bool> AdvancedSearchFilter(IEnumerable<int> returnedCredentialIds)
        {
            this.Log().Debug("===Credential: Total Memory at AdvancedSearchFilter Start= " + GC.GetTotalMemory(true));
            // The list is searched again for each entry, so every check costs time in proportion
            // to the number of ids.
            if (returnedCredentialIds.Count() == 0)
                return entry => false;
            else
                return entry => returnedCredentialIds.Contains(entry.CredentialId);
        }

        /// <summary>
        /// Builds the text predicate: a null or empty search passes everything, and any other text
        /// matches by case-insensitive substring.
        /// </summary>
        private Func<CredentialDTO, bool> BuildStringFilter(string searchText)
        {
            this.Log().Debug("===Credential: Total Memory at String Filter Start= " + GC.GetTotalMemory(true));
            // The log call above forces a full collection each time a new predicate is built,
            // which happens after each 250 ms typing pause.
            if (string.IsNullOrEmpty(searchText))
                return entry => true;
            else
                return entry =>
                {
                    // An entry matches when any of five fields contains the text, ignoring case;
                    // for example "adm" matches a user name containing "ADM". Null or empty fields
                    // are skipped.
                    return
                    (!string.IsNullOrEmpty(entry.Name) && entry.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                    || (!string.IsNullOrEmpty(entry.UserFirstName) && entry.UserFirstName.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                    || (!string.IsNullOrEmpty(entry.UserLastName) && entry.UserLastName.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                    || (!string.IsNullOrEmpty(entry.CryptoExternallyPrintedNumberString) && entry.CryptoExternallyPrintedNumberString.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                    || (!string.IsNullOrEmpty(entry.UserName) && entry.UserName.Contains(searchText, StringComparison.OrdinalIgnoreCase));
                };
        }

        /// <summary>
        /// Builds the organization predicate for SelectedOrgGuid.
        /// </summary>
        private Func<CredentialDTO, bool> BuildOrgFilter(Guid input)
        {
            // The constant "all organizations" value turns organization filtering off.
            if (input == SytaroConstants.AllOrganizationFilterGuid)
                return entry => true;

            return entry =>
            {
                // An entry passes when its user belongs to the selected organization, or when its
                // user belongs to the master organization and is shared with child organizations;
                // the master guid is fetched on every check.
                return entry.ParentUserOrganizationGuid == input
                || (_organizationProvider.GetMasterOrgGuid() == entry.ParentUserOrganizationGuid && entry.ParentUserShareWithChildrenOrgs);
            };

        }

        /// <summary>
        /// Off gives a predicate that accepts everything; on keeps only blacklisted credentials.
        /// </summary>
        private Func<CredentialDTO, bool> BuildBlacklistFilter(bool input)
        {
            if (!input)
            {
                return entry =>
                {
                    return true;
                };
            }
            else
                return entry => entry.Blacklist;
        }

        /// <summary>
        /// Off accepts everything; on keeps only credentials with the MobileCredential flag.
        /// </summary>
        private Func<CredentialDTO, bool> BuildMobileCredentialFilter(bool input)
        {
            if (!input)
            {
                return entry =>
                {
                    return true;
                };
            }
            else
                return entry => entry.MobileCredential;
        }

        /// <summary>
        /// On keeps credentials whose expiration is before now; now is read each time an entry is
        /// checked, not when the predicate is built.
        /// </summary>
        private Func<CredentialDTO, bool> BuildExpiredFilter(bool input)
        {
            if (!input)
            {
                return entry =>
                {
                    return true;
                };
            }
            else
                return entry => entry.ExpirationDate < DateTime.Now;
        }

        /// <summary>
        /// On keeps credentials whose revalidation date is before now, read each time an entry is
        /// checked.
        /// </summary>
        private Func<CredentialDTO, bool> BuildRevalidationFilter(bool input)
        {
            if (!input)
            {
                return entry =>
                {
                    return true;
                };
            }
            else
                return entry => entry.RevalidationDate < DateTime.Now;
        }
        #endregion

        #region IDisposableViewModel
        /// <summary>
        /// Set once in the constructor, after the permission check; it is the screen used for
        /// navigation and for the navigation stack log in RunDispose.
        /// </summary>
        public IScreen HostScreen { get; protected set; }
        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;
        readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        /// <summary>
        /// Route segment that identifies this view model in the router.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                return "managecredentials";
            }
        }

  
        /// <summary>
        /// The disposable returned by RunDispose is disposed at once, so OnDispose runs here,
        /// synchronously.
        /// </summary>
        public void Dispose()
        {
            RunDispose().Dispose();
        }

        /// <summary>
        /// Logs the router's navigation stack size, then wraps OnDispose in a disposable that runs
        /// it on the first dispose only.
        /// </summary>
        private IDisposable RunDispose()
        {
            this.Log().Debug($"NavigationStack count: {HostScreen.Router.NavigationStack.Count}");
            // Disposable.Create runs the action only once, even if the returned disposable is
            // disposed more than once.
            return Disposable.Create(() => OnDispose());
        }

        /// <summary>
        /// Stops the credential list pipeline and the EnableOrganizations helper held in _cleanUp.
        /// </summary>
        void OnDispose()
        {
            _cleanUp.Dispose();
        }

        #endregion
    }
}
