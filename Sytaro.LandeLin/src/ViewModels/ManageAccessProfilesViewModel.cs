using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Access profiles screen: the profiles with their door and door group privileges, sorted by
    /// name and filtered by the search text; a form that creates a profile from a name, the profile
    /// dialog, the privilege dialogs, and removal after confirmation.
    /// </summary>
    public class ManageAccessProfilesViewModel : DisposableReactiveObject, IManageAccessProfilesViewModel, IContainsHeader, IActivatableViewModel
    {
        private readonly IAccessProfileProvider _accessProfileProvider;
        private readonly IOrganizationProvider _organizationProvider;
        private readonly ICustomDialogManager _dialogManager;
        private readonly Interaction<string, bool> _confirmRemove = new Interaction<string, bool>();
        private readonly ReadOnlyObservableCollection<AccessProfile> _accessProfiles;
        private HeaderViewModel _header;
        private string _newAccessProfileName;
        private bool _isNewAccessProfileFormVisible;
        private string _searchText;

        public ManageAccessProfilesViewModel(IScreen screen, IAccessProfileProvider accessProfileProvider = null, ICustomDialogManager dialogManager = null, string navigationSource = "Access")
        {
            // Without the module the constructor stops here, as on the other section screens.
            var permissionService = Locator.Current.GetService<IPermissionService>();
            if (!permissionService.CheckPermission(helper => helper.AccessProfileModuleEnabled))
                return;

            HostScreen = screen;
            _accessProfileProvider = accessProfileProvider ?? Locator.Current.GetService<IAccessProfileProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.AccessProfileModuleManage.Type);

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = navigationSource
            };

            // An empty search shows every profile; otherwise the name must contain the text,
            // ignoring case.
            var filter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(text => new Func<AccessProfile, bool>(a => string.IsNullOrWhiteSpace(text)
                    || (a.Name ?? "").IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));

            _accessProfileProvider.All.Connect()
                .Filter(filter)
                .Sort(SortExpressionComparer<AccessProfile>.Ascending(a => a.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _accessProfiles)
                .Subscribe()
                .DisposeWith(Disposables);

            LoadAccessProfiles = ReactiveCommand.CreateFromTask(() => _accessProfileProvider.RefreshAsync());
            LoadAccessProfiles.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading access profiles", ex));

            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);

            ShowCreateAccessProfile = ReactiveCommand.Create(() => { IsNewAccessProfileFormVisible = !IsNewAccessProfileFormVisible; }, canManage);

            // A profile needs a name; it is created in the operator's default organization.
            var canAdd = this.WhenAnyValue(x => x.NewAccessProfileName, x => x.HasManagementPermissions,
                (name, hasPerm) => hasPerm && !string.IsNullOrWhiteSpace(name));
            AddAccessProfileCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var accessProfile = new AccessProfile
                {
                    Name = NewAccessProfileName.Trim(),
                    OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid()
                };
                var result = await _accessProfileProvider.SaveAccessProfileAsync(accessProfile);
                if (result.SavedObject is AccessProfile saved)
                {
                    saved.CombinedPrivileges = saved.CombinedPrivileges ?? new List<IPrivilegeItem>();
                    _accessProfileProvider.UpdateCacheItem(saved);
                }
                return result;
            }, canAdd);
            AddAccessProfileCommand.Where(x => x.SavedObject != null).Subscribe(_ =>
            {
                NewAccessProfileName = null;
                IsNewAccessProfileFormVisible = false;
            });
            AddAccessProfileCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error creating an access profile", ex));

            // The dialog saves the profile; it yields null when cancelled.
            EditAccessProfile = ReactiveCommand.CreateFromTask<AccessProfile, GenericSaveEventArgs>(accessProfile =>
                _dialogManager.ShowDialogAsync(new EditAccessProfileViewModel(HostScreen,
                    Resources.ResourceManager.GetString("EditAccessProfile", TranslationSource.Instance.CurrentCulture),
                    accessProfile: accessProfile, accessProfileProvider: _accessProfileProvider, organizationProvider: _organizationProvider)), canManage);
            EditAccessProfile.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error editing an access profile", ex));

            RemoveAccessProfile = ReactiveCommand.CreateFromTask<AccessProfile, string>(async accessProfile =>
            {
                if (!await _confirmRemove.Handle(accessProfile.Name))
                    return string.Empty;
                await _accessProfileProvider.RemoveAccessProfileAsync(accessProfile.AccessProfileId);
                return accessProfile.Name;
            }, canManage);
            RemoveAccessProfile.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing an access profile", ex));

            ShowAddDoorCommand = ReactiveCommand.CreateFromTask<AccessProfile, GenericSaveEventArgs>(accessProfile =>
                BuildPrivilegeAsync(new PrivilegeItem { ItemType = PrivilegeItemType.Door, ParentId = accessProfile.AccessProfileId }, accessProfile.OrganizationGuid), canManage);
            ShowAddDoorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error adding a door privilege", ex));

            ShowAddDoorGroupCommand = ReactiveCommand.CreateFromTask<AccessProfile, GenericSaveEventArgs>(accessProfile =>
                BuildPrivilegeAsync(new PrivilegeItem { ItemType = PrivilegeItemType.DoorGroup, ParentId = accessProfile.AccessProfileId }, accessProfile.OrganizationGuid), canManage);
            ShowAddDoorGroupCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error adding a door group privilege", ex));

            EditPrivilegeCommand = ReactiveCommand.CreateFromTask<PrivilegeItem, GenericSaveEventArgs>(privilege =>
            {
                Guid organizationGuid;
                var accessProfile = _accessProfileProvider.All.Lookup(privilege.ParentId);
                organizationGuid = accessProfile.HasValue ? accessProfile.Value.OrganizationGuid : _organizationProvider.GetMasterOrgGuid();
                return BuildPrivilegeAsync(privilege, organizationGuid);
            }, canManage);
            EditPrivilegeCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error editing a privilege", ex));

            RemovePrivilegeCommand = ReactiveCommand.CreateFromTask<PrivilegeItem>(async privilege =>
            {
                if (privilege.ItemType == PrivilegeItemType.DoorGroup)
                    await _accessProfileProvider.RemoveDoorGroupPrivilegeAsync(privilege.PrivilegeId);
                else
                    await _accessProfileProvider.RemoveDoorPrivilegeAsync(privilege.PrivilegeId);
                await _accessProfileProvider.RefreshAsync();
            }, canManage);
            RemovePrivilegeCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing a privilege", ex));

            // Opens the editor of the privilege's item: the door or the door group.
            NavigateToPrivilegeItemCommand = ReactiveCommand.CreateFromTask<PrivilegeItem, Unit>(async privilege =>
            {
                var hasDoorManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);
                if (privilege.ItemType == PrivilegeItemType.DoorGroup)
                {
                    var doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();
                    await HostScreen.Router.Navigate.Execute(new EditDoorGroupViewModel(HostScreen, doorGroupProvider.GetDoorGroup(privilege.ItemId), hasDoorManagementPermissions, doorGroupProvider));
                }
                else
                {
                    var doorProvider = Locator.Current.GetService<IDoorProvider>();
                    await HostScreen.Router.Navigate.Execute(new EditDoorViewModel(HostScreen, doorProvider.GetDoor(privilege.ItemId), hasDoorManagementPermissions, doorProvider));
                }
                return Unit.Default;
            });
            NavigateToPrivilegeItemCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening a privilege's item", ex));

            // The profiles are loaded each time the screen is shown.
            this.WhenActivated((CompositeDisposable d) =>
            {
                LoadAccessProfiles.Execute().Subscribe().DisposeWith(d);
            });
        }

        public string Title => Resources.ResourceManager.GetString("AccessProfiles", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public ReadOnlyObservableCollection<AccessProfile> AccessProfiles => _accessProfiles;

        public string NewAccessProfileName
        {
            get => _newAccessProfileName;
            set => this.RaiseAndSetIfChanged(ref _newAccessProfileName, value);
        }

        public bool IsNewAccessProfileFormVisible
        {
            get => _isNewAccessProfileFormVisible;
            set => this.RaiseAndSetIfChanged(ref _isNewAccessProfileFormVisible, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool HasManagementPermissions { get; }

        public ReactiveCommand<Unit, Unit> LoadAccessProfiles { get; }
        public ReactiveCommand<Unit, Unit> ShowCreateAccessProfile { get; }
        public ReactiveCommand<Unit, GenericSaveEventArgs> AddAccessProfileCommand { get; }
        public ReactiveCommand<AccessProfile, string> RemoveAccessProfile { get; }
        public ReactiveCommand<AccessProfile, GenericSaveEventArgs> EditAccessProfile { get; }
        public ReactiveCommand<AccessProfile, GenericSaveEventArgs> ShowAddDoorCommand { get; }
        public ReactiveCommand<AccessProfile, GenericSaveEventArgs> ShowAddDoorGroupCommand { get; }
        public ReactiveCommand<PrivilegeItem, Unit> RemovePrivilegeCommand { get; }
        public ReactiveCommand<PrivilegeItem, GenericSaveEventArgs> EditPrivilegeCommand { get; }
        public ReactiveCommand<PrivilegeItem, Unit> NavigateToPrivilegeItemCommand { get; }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "manageaccessprofiles";

        ViewModelActivator IActivatableViewModel.Activator { get; } = new ViewModelActivator();

        /// <summary>
        /// Shows the door or door group privilege dialog (the items and schedules the profile's
        /// organization sees) and saves what it closes with; null when it is cancelled. The list is
        /// then reloaded, with the privilege's names as the server gives them.
        /// </summary>
        private async Task<GenericSaveEventArgs> BuildPrivilegeAsync(PrivilegeItem privilege, Guid organizationGuid)
        {
            var dialog = privilege.ItemType == PrivilegeItemType.DoorGroup
                ? (CustomDialogViewModel<PrivilegeItem>)new BuildDoorGroupPrivilegeDialogViewModel(organizationGuid, HostScreen, privilege)
                : new BuildDoorPrivilegeDialogViewModel(organizationGuid, HostScreen, privilege);
            var built = await _dialogManager.ShowDialogAsync(dialog);
            if (built == null)
                return null;

            var result = await _accessProfileProvider.SavePrivilegeAsync(built);
            await _accessProfileProvider.RefreshAsync();
            return result;
        }
    }
}
