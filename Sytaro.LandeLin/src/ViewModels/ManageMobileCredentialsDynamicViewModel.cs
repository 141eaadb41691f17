using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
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
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Mobile credentials screen: the cloud settings of CloudConfigurationViewModel above the
    /// cloud's credential users, whose e-mail and per-credential mobile flag are edited in place
    /// and saved through the mobile credential provider.
    /// </summary>
    public class ManageMobileCredentialsDynamicViewModel : CloudConfigurationViewModel, IManageMobileCredentialsDynamicViewModel
    {
        private readonly IMobileCredentialProvider _mobileCredentialProvider;
        private readonly ICredentialProvider _credentialProvider;
        private readonly IUserProvider _userProvider;
        private readonly ICustomDialogManager _dialogManager;
        private readonly SelectionController<MobileCredentialUserViewModel> _selectionController = new SelectionController<MobileCredentialUserViewModel>();
        private readonly BehaviorSubject<Func<MobileCredentialUserViewModel, bool>> _advancedFilter = new BehaviorSubject<Func<MobileCredentialUserViewModel, bool>>(_ => true);
        private readonly ReadOnlyObservableCollection<MobileCredentialUserViewModel> _credentialUsers;
        private readonly ReadOnlyObservableCollection<MobileCredentialUserViewModel> _selectedCredentialUsers;
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;
        private HeaderViewModel _header;
        private string _searchText;
        private bool _showAdvancedSearch;
        private bool _showAdvancedEdit;
        private bool _showDefault = true;
        private bool _advancedSearchHasResults;
        private bool _blacklistFilter;
        private bool _expiredFilter;
        private bool _revalidationFilter;
        private bool _allSelected;
        private CustomObservableCollection<int> _advancedSearchResults = new CustomObservableCollection<int>();

        public ManageMobileCredentialsDynamicViewModel(IScreen screen, IMobileCredentialProvider mobileCredentialProvider = null,
            ICredentialProvider credentialProvider = null, IUserProvider userProvider = null, ICustomDialogManager dialogManager = null)
            : base(screen, mobileCredentialProvider)
        {
            if (!Locator.Current.GetService<IPermissionService>().CheckPermission(helper => helper.CredentialModuleEnabled))
                return;

            _mobileCredentialProvider = mobileCredentialProvider ?? Locator.Current.GetService<IMobileCredentialProvider>();
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            var principal = IdentityManager.Instance.CurrentPrincipal;
            HasCredentialManagementPermissions = principal.HasClaim(SytaroClaimTypes.ModuleClaims.CredentialModuleManage.Type);
            HasUserManagementPermissions = principal.HasClaim(SytaroClaimTypes.ModuleClaims.UserModuleManage.Type);

            _title = Resources.ResourceManager.GetString("DashboardMobileCredentals", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { Title };
            Header = new HeaderViewModel(screen) { Breadcrumbs = Breadcrumbs, BackText = Resources.ResourceManager.GetString("Access", TranslationSource.Instance.CurrentCulture) };
            CredentialAdvancedSearchVM = new CredentialAdvancedSearchViewModel(screen, _credentialProvider);
            CredentialAdvancedEditVM = new CredentialAdvancedEditViewModel(screen, _credentialProvider, _userProvider);

            // An empty search shows every user; otherwise a name, the user name or the e-mail
            // must contain the text, ignoring case.
            var filterByText = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(text => new Func<MobileCredentialUserViewModel, bool>(u => string.IsNullOrWhiteSpace(text)
                    || new[] { u.User.FirstName, u.User.LastName, u.User.UserName, u.User.Email }.Any(s => !string.IsNullOrEmpty(s) && s.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase))));
            var filterByFlags = this.WhenAnyValue(x => x.BlacklistFilter, x => x.ExpiredFilter, (blacklist, expired) => new Func<MobileCredentialUserViewModel, bool>(u =>
                (!blacklist || u.User.Credentials.Any(c => c.Blacklist)) && (!expired || u.User.Credentials.Any(c => c.ExpirationDate < DateTime.Now))));

            _mobileCredentialProvider.All.Connect()
                .Transform(user => new MobileCredentialUserViewModel(user, _mobileCredentialProvider))
                .Filter(filterByText)
                .Filter(filterByFlags)
                .Filter(_advancedFilter)
                .Sort(SortExpressionComparer<MobileCredentialUserViewModel>.Ascending(u => u.User.LastName ?? "").ThenByAscending(u => u.User.FirstName ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _credentialUsers)
                .DisposeMany()
                .Subscribe()
                .DisposeWith(Disposables);

            var selection = _selectionController.SelectedItems.Connect().Publish();
            selection.ObserveOn(RxApp.MainThreadScheduler).Bind(out _selectedCredentialUsers).Subscribe().DisposeWith(Disposables);
            _selectedItemsText = selection.QueryWhenChanged(query => query.Count == 0
                    ? Resources.ResourceManager.GetString("CredentialsNoCredentialsSelected", TranslationSource.Instance.CurrentCulture)
                    : string.Format(Resources.ResourceManager.GetString("CredentialsSelectedCredentialsList", TranslationSource.Instance.CurrentCulture) ?? "{0}", query.Count))
                .ToProperty(this, x => x.SelectedItemsText);
            selection.Connect().DisposeWith(Disposables);

            RefreshCommand = ReactiveCommand.CreateFromTask(() => _mobileCredentialProvider.RefreshAsync());
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading mobile credential users", ex));

            // Saves every user whose e-mail or mobile flags were changed.
            SaveMobileCredentialChanges = ReactiveCommand.CreateFromTask(async () =>
            {
                foreach (var user in CredentialUsers.Where(x => x.CanSave).ToList())
                {
                    await user.SaveAsync();
                }
            }, this.WhenAnyValue(x => x.HasCredentialManagementPermissions));
            SaveMobileCredentialChanges.ThrownExceptions.Subscribe(ex => _dialogManager.ShowSaveErrorDialog(Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), ex));

            // Removing turns the mobile credential off on every credential of the selected users.
            RemoveSelectedCredentialsCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var users = SelectedCredentialUsers.ToList();
                if (users.Count == 0 || !await ConfirmRemove.Handle(string.Join(", ", users.Select(u => u.Email))))
                    return Enumerable.Empty<string>();
                foreach (var user in users)
                {
                    user.Credentials.ForEach(c => c.EnableMobileCredential = false);
                    await user.SaveAsync();
                }
                _selectionController.Clear();
                return users.SelectMany(u => u.Credentials.Select(c => c.Name)).ToList();
            }, this.WhenAnyValue(x => x.HasCredentialManagementPermissions));
            RemoveSelectedCredentialsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing mobile credentials", ex));
            RemoveCredentialCommand = ReactiveCommand.CreateFromObservable(() => RemoveSelectedCredentialsCommand.Execute().Select(_ => Unit.Default));

            // A new credential is made in the user's credentials tab, for a user the operator picks.
            NewCredentialCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var user = await _dialogManager.ShowDialogAsync(new SelectUserDialogViewModel(HostScreen, await _userProvider.GetUsersAsKeyValuePairAsync()));
                if (user != null && user.UserId > 0)
                    await HostScreen.Router.Navigate.Execute(new EditUserViewModel(HostScreen, await _userProvider.GetUserAsync(user.UserId), _userProvider, 1, true));
                return user;
            }, this.WhenAnyValue(x => x.HasCredentialManagementPermissions));
            NewCredentialCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error navigating to new credential", ex));

            JumpToCredential = ReactiveCommand.CreateFromTask(async (EditableCredentialViewModel credential) =>
            {
                var editUserVM = new EditUserViewModel(HostScreen, await _userProvider.GetUserAsync(credential.UserId), _userProvider, 1, false);
                await HostScreen.Router.Navigate.Execute(editUserVM);
                var credentialsVM = (IManageUserCredentialsViewModel)editUserVM.SelectedItem;
                await credentialsVM.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(await _credentialProvider.GetCredentialAsync(credential.CredentialId)));
            });
            JumpToCredential.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading credential", ex));

            ViewAdvancedSearchCommand = ReactiveCommand.Create(() => ShowPanel(search: true, edit: false));
            CloseAdvancedSearchCommand = ReactiveCommand.Create(() =>
            {
                ShowPanel(search: false, edit: false);
                AdvancedSearchResults.Clear();
                _advancedFilter.OnNext(_ => true);
            });
            ViewAdvancedEditCommand = ReactiveCommand.Create(() => ShowPanel(search: false, edit: true));
            CloseAdvancedEditCommand = ReactiveCommand.Create(() => ShowPanel(search: false, edit: false));

            // The advanced search narrows the list to the users of the credentials it finds.
            SubmitAdvancedSearch = ReactiveCommand.CreateFromTask(async () =>
            {
                var ids = (await CredentialAdvancedSearchVM.SubmitSearch.Execute()).Select(c => c.CredentialId).ToList();
                AdvancedSearchHasResults = ids.Count > 0;
                AdvancedSearchResults.Clear();
                AdvancedSearchResults.AddRange(ids);
                _advancedFilter.OnNext(u => u.Credentials.Any(c => ids.Contains(c.CredentialId)));
                return (IEnumerable<int>)ids;
            });
            SubmitAdvancedSearch.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error with advanced credential search", ex));
            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async () =>
            {
                var filterGroups = (await CredentialAdvancedSearchVM.SaveAdvancedSearchCriteria.Execute()).ToList();
                SavedAdvancedSearchCriteriaList.Clear();
                SavedAdvancedSearchCriteriaList.AddRange(filterGroups);
                return (IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>)filterGroups;
            });
            LoadSelectedSavedAdvancedSearch = ReactiveCommand.CreateFromTask(async (AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> item) =>
            {
                ShowPanel(search: true, edit: false);
                await CredentialAdvancedSearchVM.LoadSelectedSavedAdvancedSearch.Execute(item);
                await SubmitAdvancedSearch.Execute();
            });
            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromTask(async (AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> item) =>
            {
                await CredentialAdvancedSearchVM.RemoveSavedAdvancedSearchCriteria.Execute(item);
                SavedAdvancedSearchCriteriaList.Remove(item);
            });
            _credentialProvider.GetSavedAdvancedCredentialFiltersAsync()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(groups => SavedAdvancedSearchCriteriaList.AddRange(groups), ex => this.Log().ErrorException("Error loading saved credential searches", ex))
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.AllSelected)
                .Subscribe(allSelected =>
                {
                    if (allSelected)
                        _selectionController.SelectedItems.Edit(list => { list.Clear(); list.AddRange(CredentialUsers); });
                    else
                        _selectionController.Clear();
                })
                .DisposeWith(Disposables);
        }

        private void ShowPanel(bool search, bool edit)
        {
            ShowAdvancedSearch = search;
            ShowAdvancedEdit = edit;
            ShowDefault = !search && !edit;
        }

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReadOnlyObservableCollection<MobileCredentialUserViewModel> CredentialUsers => _credentialUsers;

        public ReadOnlyObservableCollection<MobileCredentialUserViewModel> SelectedCredentialUsers => _selectedCredentialUsers;

        public IAttachedSelector Selector => _selectionController;

        public string SelectedItemsText => _selectedItemsText?.Value;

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

        public bool ShowAdvancedEdit
        {
            get => _showAdvancedEdit;
            set => this.RaiseAndSetIfChanged(ref _showAdvancedEdit, value);
        }

        public bool ShowDefault
        {
            get => _showDefault;
            set => this.RaiseAndSetIfChanged(ref _showDefault, value);
        }

        public ICredentialAdvancedSearchViewModel CredentialAdvancedSearchVM { get; }

        public ICredentialAdvancedEditViewModel CredentialAdvancedEditVM { get; }

        public CustomObservableCollection<int> AdvancedSearchResults
        {
            get => _advancedSearchResults;
            set => this.RaiseAndSetIfChanged(ref _advancedSearchResults, value);
        }

        public CustomObservableCollection<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }
            = new CustomObservableCollection<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();

        public bool AdvancedSearchHasResults
        {
            get => _advancedSearchHasResults;
            private set => this.RaiseAndSetIfChanged(ref _advancedSearchHasResults, value);
        }

        public bool BlacklistFilter
        {
            get => _blacklistFilter;
            set => this.RaiseAndSetIfChanged(ref _blacklistFilter, value);
        }

        public bool ExpiredFilter
        {
            get => _expiredFilter;
            set => this.RaiseAndSetIfChanged(ref _expiredFilter, value);
        }

        public bool RevalidationFilter
        {
            get => _revalidationFilter;
            set => this.RaiseAndSetIfChanged(ref _revalidationFilter, value);
        }

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        public bool IsLoadingMCSettings => IsLoading;

        public bool ShowMCSettings => HasSettingsManagementPermissions;

        public Interaction<string, bool> ConfirmRemove { get; } = new Interaction<string, bool>();

        public bool HasCredentialManagementPermissions { get; }

        public bool HasUserManagementPermissions { get; }

        public bool HasSettingsManagementPermissions => HasManagementPermissions;

        public ReactiveCommand<Unit, Unit> SaveMobileCredentialChanges { get; }
        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, User> NewCredentialCommand { get; }
        public ReactiveCommand<Unit, Unit> RemoveCredentialCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<string>> RemoveSelectedCredentialsCommand { get; }
        public ReactiveCommand<Unit, Unit> ViewAdvancedSearchCommand { get; }
        public ReactiveCommand<Unit, Unit> CloseAdvancedSearchCommand { get; }
        public ReactiveCommand<Unit, Unit> ViewAdvancedEditCommand { get; }
        public ReactiveCommand<Unit, Unit> CloseAdvancedEditCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        public ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        public ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        public ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }
        public ReactiveCommand<EditableCredentialViewModel, Unit> JumpToCredential { get; }

        public void Dispose()
        {
            Disposables.Dispose();
        }
    }
}
