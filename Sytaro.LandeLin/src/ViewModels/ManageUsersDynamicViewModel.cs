/*
 * Backs the users screen. The provider's user cache passes through four filters: organization,
 * debounced search text, the blocked flag and each user's IncludeInResults flag. It is then sorted
 * by last and first name into Users on the UI thread. The selection controller feeds both
 * SelectedUsers and the count text through one published stream. Single and bulk removal both go
 * through CanRemoveAsync, which raises the DenyRemove or ConfirmRemove interaction. The advanced
 * search commands forward to UserAdvancedSearchVM and hand the matching ids to the provider as
 * filter results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Users screen: the provider's users in the selected organization, filtered by the search
    /// text, the blocked flag and the advanced search; a new user or an existing one opened in
    /// EditUserViewModel; removal after confirmation (refused while the user has an active
    /// credential on a card); import and export as CSV.
    /// </summary>
    public class ManageUsersDynamicViewModel : DisposableReactiveObject, IManageUsersDynamicViewModel, IActivatableViewModel
    {
        private readonly IUserProvider _userProvider;
        private readonly IOrganizationProvider _organizationProvider;
        private readonly IClientStateProvider _clientStateProvider;
        private readonly SelectionController<User> _selectionController = new SelectionController<User>();
        private readonly ReadOnlyObservableCollection<User> _users;
        private readonly ReadOnlyObservableCollection<User> _selectedUsers;
        private readonly ObservableAsPropertyHelper<bool> _isLoadingList;
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;
        private HeaderViewModel _header;
        private bool _allSelected;
        private bool _lockdownFilter;
        private bool _blockedFilter;
        private string _searchText;
        private bool _showAdvancedSearch;
        /// <summary>
        /// Ids matched by the last advanced search; loaded on submit and emptied when the panel
        /// closes.
        /// </summary>
        private ObservableCollectionExtended<int> _advancedSearchResults = new ObservableCollectionExtended<int>();

        public ManageUsersDynamicViewModel(IScreen screen, IUserProvider userProvider = null, string navigationSource = "Access")
        {
            var permissionService = Locator.Current.GetService<IPermissionService>();
            // Without the user module nothing below runs: no provider, filters, lists,
            // subscriptions or commands.
            if (!permissionService.CheckPermission(helper => helper.UserModuleEnabled))
                return;

            HostScreen = screen;
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.UserModuleManage.Type);
            UserAdvancedSearchVM = new UserAdvancedSearchViewModel(screen, _userProvider);

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = Resources.ResourceManager.GetString(navigationSource, TranslationSource.Instance.CurrentCulture)
            };

            // An empty search shows every user; otherwise a name, the user name or the external
            // id must contain the text, ignoring case.
            var filterByText = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(text => new Func<User, bool>(u => string.IsNullOrWhiteSpace(text)
                    || new[] { u.FirstName, u.LastName, u.UserName, u.ExternalId }.Any(s => !string.IsNullOrEmpty(s) && s.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase))));
            // The all-organizations guid shows every user; otherwise the user's organization, or
            // the master organization's users that are shared with the child organizations.
            var filterByOrg = this.WhenAnyValue(x => x._clientStateProvider.SelectedOrganizationGuid)
                .Select(org => new Func<User, bool>(u => org == SytaroConstants.AllOrganizationFilterGuid
                    || u.OrganizationGuid == org
                    || (u.ShareWithChildrenOrgs && u.OrganizationGuid == _organizationProvider.GetMasterOrgGuid())));
            // With the flag off every user passes; with it on, only blocked users do.
            var filterByBlocked = this.WhenAnyValue(x => x.BlockedFilter)
                .Select(blocked => new Func<User, bool>(u => !blocked || u.Blocked));

            // FilterOnProperty re-checks a user whenever its IncludeInResults changes, so the list
            // follows that flag without a reload. Null names sort as empty, so unnamed users come
            // first, and users with equal last names are ordered by first name.
            _userProvider.All.Connect()
                .Filter(filterByOrg)
                .Filter(filterByText)
                .Filter(filterByBlocked)
                .FilterOnProperty(x => x.IncludeInResults, x => x.IncludeInResults)
                .Sort(SortExpressionComparer<User>.Ascending(u => u.LastName ?? "").ThenByAscending(u => u.FirstName ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _users)
                .Subscribe()
                .DisposeWith(Disposables);

            // Publish shares one subscription to the selection between the bound list and the
            // count text. Connect is called only after both are attached, so neither misses the
            // first change set.
            var selection = _selectionController.SelectedItems.Connect().Publish();
            selection.ObserveOn(RxApp.MainThreadScheduler).Bind(out _selectedUsers).Subscribe().DisposeWith(Disposables);
            // With nothing selected, the no-users text is used. Otherwise the count fills the list
            // text's placeholder; if that resource is missing the format falls back to "{0}", so 3
            // selected users give just "3".
            _selectedItemsText = selection.QueryWhenChanged(query => query.Count == 0
                    ? Resources.ResourceManager.GetString("UsersNoUsersSelected", TranslationSource.Instance.CurrentCulture)
                    : string.Format(Resources.ResourceManager.GetString("UsersSelectedUsersList", TranslationSource.Instance.CurrentCulture) ?? "{0}", query.Count))
                .ToProperty(this, x => x.SelectedItemsText);
            selection.Connect().DisposeWith(Disposables);

            RefreshCommand = ReactiveCommand.CreateFromTask(() => _userProvider.RefreshAsync());
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading users", ex));
            _isLoadingList = RefreshCommand.IsExecuting.ToProperty(this, x => x.IsLoadingList);

            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);

            // A new user starts in the operator's default organization, with only the General tab.
            NewUserCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(
                    new EditUserViewModel(HostScreen, new User { IsNew = true, OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid() }, HasManagementPermissions, _userProvider))
                .Select(_ => Unit.Default), canManage);

            EditUserCommand = ReactiveCommand.CreateFromTask(async (User user) =>
            {
                // The provider's current copy is fetched by id; the passed row is used only when
                // that returns null.
                var current = await _userProvider.GetUserAsync(user.UserId) ?? user;
                await HostScreen.Router.Navigate.Execute(new EditUserViewModel(HostScreen, current, HasManagementPermissions, _userProvider));
            });
            EditUserCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening a user", ex));

            // Yields the removed user's name, or an empty string when the user is kept.
            RemoveUserCommand = ReactiveCommand.CreateFromTask(async (User user) =>
            {
                // This name is shown in the prompts and returned as the result. A user "Ann" with
                // no last name gives "Ann", with no trailing space.
                var name = $"{user.FirstName} {user.LastName}".Trim();
                if (!await CanRemoveAsync(user, name))
                    return string.Empty;
                // The provider's removal runs on a pool thread, and the name is returned only once
                // it has finished.
                await Task.Run(() => _userProvider.Remove(user.UserId));
                return name;
            }, canManage);
            RemoveUserCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing a user", ex));

            RemoveSelectedUsersCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var removed = new List<User>();
                // The selection is copied first, so it cannot change under the loop while each
                // prompt is awaited. Users are asked about one at a time, in selection order.
                foreach (var user in SelectedUsers.ToList())
                {
                    if (await CanRemoveAsync(user, $"{user.FirstName} {user.LastName}".Trim()))
                        removed.Add(user);
                }
                // All users that passed go to the provider in one call, and no call is made when
                // every user was denied or declined.
                if (removed.Count > 0)
                    await Task.Run(() => _userProvider.RemoveMany(removed.Select(u => u.UserId)));
                // The selection is cleared whether or not anyone was removed. The result is the
                // trimmed names of the removed users only.
                _selectionController.Clear();
                return removed.Select(u => $"{u.FirstName} {u.LastName}".Trim());
            }, canManage);
            RemoveSelectedUsersCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing users", ex));

            // Clears the selection as well as the flag: when AllSelected is already false, setting
            // it raises no change, and the AllSelected subscription would not run.
            DeselectAll = ReactiveCommand.Create(() =>
            {
                AllSelected = false;
                _selectionController.Clear();
            });

            ImportCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new ImportUsersViewModel(HostScreen, _userProvider)), canManage);

            // Writes the server's export rows to a CSV file the operator picks.
            ExportCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // The rows are fetched before the dialog opens, so a failed fetch ends the command
                // with no dialog shown.
                var rows = (await _userProvider.GetUsersForExportAsync()).ToList();
                // The suggested name is the title without spaces, an underscore and the local time
                // to the minute; AddExtension appends .csv when the operator leaves it off.
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog
                {
                    FileName = string.Format("{0}_{1:yyyy-MM-dd-HHmm}", Title.Replace(" ", ""), DateTime.Now),
                    AddExtension = true,
                    DefaultExt = ".csv",
                };
                // A cancelled or closed dialog yields false or null, and nothing is written.
                if (!saveFileDialog.ShowDialog().GetValueOrDefault())
                    return;
                // The invariant culture keeps numbers and dates the same whatever the UI language.
                // With leaveOpen false, disposing the CSV writer also closes the StreamWriter.
                using (var writer = new StreamWriter(saveFileDialog.FileName))
                using (var csv = new CsvHelper.CsvWriter(writer, CultureInfo.InvariantCulture, false))
                {
                    csv.WriteRecords(rows);
                }
            });
            ExportCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error exporting users", ex));

            // The advanced search narrows the list to the server's matches until it is closed.
            ViewAdvancedSearch = ReactiveCommand.Create(() => { ShowAdvancedSearch = true; });
            // Closing hides the panel, empties the local id list and asks the provider to drop its
            // filter results, in that order.
            CloseAdvancedSearch = ReactiveCommand.Create(() =>
            {
                ShowAdvancedSearch = false;
                AdvancedSearchResults.Clear();
                _userProvider.ClearFilterResults();
            });
            // Runs the inner search view model's submit; its ids become this command's result.
            SubmitAdvancedSearch = ReactiveCommand.CreateFromObservable(() => UserAdvancedSearchVM.SubmitSearch.Execute());
            SubmitAdvancedSearch.Subscribe(ids =>
            {
                // The ids are materialized once, so the local list and the provider's filter
                // receive the same values; Load replaces the list's contents in one change.
                var list = ids.ToList();
                AdvancedSearchResults.Load(list);
                _userProvider.SetFilterResults(list);
            });
            SubmitAdvancedSearch.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error with advanced user search", ex));

            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async () =>
            {
                // The inner command's result replaces the whole saved list, and a null result
                // empties it.
                var filterGroups = await UserAdvancedSearchVM.SaveAdvancedSearchCriteria.Execute();
                SavedAdvancedSearchCriteriaList.Load(filterGroups ?? Enumerable.Empty<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>());
            });
            LoadSelectedSavedAdvancedSearch = ReactiveCommand.CreateFromTask(async (AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> item) =>
            {
                // The panel opens, then the saved criteria are loaded into the inner view model,
                // then the search is submitted. That order lets the results show without a
                // separate submit.
                ShowAdvancedSearch = true;
                await UserAdvancedSearchVM.LoadSelectedSavedAdvancedSearch.Execute(item);
                await SubmitAdvancedSearch.Execute();
            });
            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async (AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> item) =>
            {
                // The criteria are removed through the inner view model first, and from the local
                // list only if that step did not throw.
                await UserAdvancedSearchVM.RemoveSavedAdvancedSearchCriteria.Execute(item);
                SavedAdvancedSearchCriteriaList.Remove(item);
            });
            // The saved searches load once, at construction. A failure is logged and leaves the
            // list as it was, empty.
            _userProvider.GetSavedAdvancedUserFiltersAsync()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(groups => SavedAdvancedSearchCriteriaList.Load(groups), ex => this.Log().ErrorException("Error loading saved user searches", ex))
                .DisposeWith(Disposables);

            // WhenAnyValue also fires once at construction with false, which starts the selection
            // empty. True replaces the selection with the users listed at that moment, after all
            // filters; users that appear later are not added.
            this.WhenAnyValue(x => x.AllSelected)
                .Subscribe(allSelected =>
                {
                    if (allSelected)
                        _selectionController.SelectedItems.Edit(list => { list.Clear(); list.AddRange(Users); });
                    else
                        _selectionController.Clear();
                })
                .DisposeWith(Disposables);

            this.WhenActivated((CompositeDisposable d) =>
            {
                // Each activation reloads from the server, and deactivation disposes this
                // subscription.
                RefreshCommand.Execute().Subscribe().DisposeWith(d);
            });
        }

        /// <summary>
        /// A user with an active credential on a card is not removed (the operator is told why);
        /// any other user is removed once the operator confirms.
        /// </summary>
        private async Task<bool> CanRemoveAsync(User user, string name)
        {
            // The credential count is read on a pool thread. When it is above zero, DenyRemove is
            // raised and its answer is ignored; the method returns false without ever asking for
            // confirmation.
            if (await Task.Run(() => _userProvider.GetActiveCredentialCount(user.UserId)) > 0)
            {
                await DenyRemove.Handle(name);
                return false;
            }
            return await ConfirmRemove.Handle(name);
        }

        public string Title => Resources.ResourceManager.GetString("DashboardUsers", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Interaction<string, bool> ConfirmRemove { get; } = new Interaction<string, bool>();

        public Interaction<string, bool> DenyRemove { get; } = new Interaction<string, bool>();

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        /// <summary>
        /// The null check covers a construction that stopped at the permission check.
        /// </summary>
        public bool IsLoadingList => _isLoadingList?.Value ?? false;

        public ReadOnlyObservableCollection<User> Users => _users;

        public ReadOnlyObservableCollection<User> SelectedUsers => _selectedUsers;

        public IAttachedSelector Selector => _selectionController;

        /// <summary>
        /// Null when the constructor stopped at the permission check.
        /// </summary>
        public string SelectedItemsText => _selectedItemsText?.Value;

        public bool LockdownFilter
        {
            get => _lockdownFilter;
            set => this.RaiseAndSetIfChanged(ref _lockdownFilter, value);
        }

        public bool BlockedFilter
        {
            get => _blockedFilter;
            set => this.RaiseAndSetIfChanged(ref _blockedFilter, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool ShowAdvancedSearch
        {
            get => _showAdvancedSearch;
            set => this.RaiseAndSetIfChanged(ref _showAdvancedSearch, value);
        }

        public ObservableCollectionExtended<int> AdvancedSearchResults
        {
            get => _advancedSearchResults;
            set => this.RaiseAndSetIfChanged(ref _advancedSearchResults, value);
        }

        public ObservableCollectionExtended<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }
            = new ObservableCollectionExtended<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>();

        public bool HasManagementPermissions { get; }

        public IUserAdvancedSearchViewModel UserAdvancedSearchVM { get; }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> NewUserCommand { get; }
        public ReactiveCommand<User, Unit> EditUserCommand { get; }
        public ReactiveCommand<User, string> RemoveUserCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<string>> RemoveSelectedUsersCommand { get; }
        public ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }
        public ReactiveCommand<Unit, Unit> ExportCommand { get; }
        public ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; }
        public ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; }
        public ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; }
        public ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        public ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        public ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "manageusers";
    }
}
