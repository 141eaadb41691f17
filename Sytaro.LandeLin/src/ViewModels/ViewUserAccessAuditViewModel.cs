/*
 * A view model for a tab that lists the doors a given user can access, lets the viewer open a
 * detail node for one entry, and navigates to the related door, door group, access profile or
 * credential screen. The constructor resolves the providers, builds breadcrumbs from the user's
 * name, and wires every reactive command in turn. LoadDoorAccessAuditItems fetches entries by the
 * user's id, and its result subscription replaces the contents of DoorAccessAuditItems.
 * ShowNodeView and CloseNodeView share SelectedNodeViewVM and Breadcrumbs, switching between the
 * node's trail and the list's own trail. The navigation commands build a target view model and
 * push it onto the host screen's router.
 */
using Sytaro.LandeLin.Identity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Client.Entities;
using Sytaro.Core.Exceptions;
using Sytaro.Core.ServiceModel;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Splat;
using Sytaro.Core.Localization;
using Sytaro.Core.Common;
using Sytaro.Core.Properties;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Pairs one credential with one privilege item; both are set once in the constructor and never
    /// checked for null.
    /// </summary>
    public class CredentialPrivilegeItemUnion
    {
        public Credential Credential
        {
            get;
        }

        public IPrivilegeItem PrivilegeItem
        {
            get;
        }

        public CredentialPrivilegeItemUnion(Credential credential, IPrivilegeItem privilegeItem)
        {
            Credential = credential;
            PrivilegeItem = privilegeItem;
        }
    }
    public class ViewUserAccessAuditViewModel : TabReactiveObject, IViewUserAccessAuditViewModel
    {
        #region Providers

        private IUserProvider _userProvider;
        private IDoorProvider _doorProvider;
        private ICredentialProvider _credentialProvider;

        private CustomObservableCollection<DoorAccessAuditDTO> _doorAccessAuditItems;
        /// <summary>
        /// Resolved from the service locator when the instance is created, before the constructor
        /// body runs.
        /// </summary>
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
        /// <summary>
        /// Null while the list is shown; ShowNodeView sets it and CloseNodeView clears it.
        /// </summary>
        private ViewUserAccessAuditNodeViewModel _selectedNodeViewVM;


        public CustomObservableCollection<DoorAccessAuditDTO> DoorAccessAuditItems
        {
            get => _doorAccessAuditItems;
            set => this.RaiseAndSetIfChanged(ref _doorAccessAuditItems, value);
        }
        public ReactiveCommand<Unit, IEnumerable<DoorAccessAuditDTO>> LoadDoorAccessAuditItems { get; private set; }
        public ReactiveCommand<DoorAccessAuditDTO, Unit> ShowNodeView { get; private set; }
        public ReactiveCommand<DoorAccessAuditDTO, Unit> NavigateToDoorCommand { get; private set; }
        public ReactiveCommand<DoorAccessAuditDTO, Unit> NavigateToDoorGroupCommand { get; private set; }
        public ReactiveCommand<DoorAccessAuditDTO, Unit> NavigateToAccessProfileCommand { get; private set; }
        public ReactiveCommand<DoorAccessAuditDTO, Unit> NavigateToCredentialCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CloseNodeView { get; private set; }
        public ViewUserAccessAuditNodeViewModel SelectedNodeViewVM
        {
            get => _selectedNodeViewVM;
            set => this.RaiseAndSetIfChanged(ref _selectedNodeViewVM, value);
        }

        #endregion Providers
        /// <summary>
        /// Any provider left null falls back to the service locator. The user is captured by the
        /// command closures below, so every command acts on this one user.
        /// </summary>
        public ViewUserAccessAuditViewModel(IScreen screen, User user, IUserProvider userProvider = null, ICredentialProvider credentialProvider = null, IDoorProvider doorProvider = null)
        {
            HostScreen = screen;
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _doorAccessAuditItems = new CustomObservableCollection<DoorAccessAuditDTO>();

            _title = Resources.ResourceManager.GetString("AccessAudit", TranslationSource.Instance.CurrentCulture);

            var cultureString = "";
            var localBreadcrumbs = new List<string>(2);


            // Matches only a non-null user whose UserId is not zero; otherwise no breadcrumbs are
            // added and the list stays empty.
            if (user is { UserId: not 0 })
            {
                // Both names non-empty gives "Last, First", e.g. "Smith" and "Ann" give "Smith,
                // Ann"; an empty first name gives the last name alone; otherwise the first name
                // alone. The localized title always follows as the second crumb.
                if (user.LastName != "" && user.FirstName != "")
                {
                    localBreadcrumbs.Add($"{user.LastName}, {user.FirstName}");
                    localBreadcrumbs.Add(_title);
                }
                else if (user.FirstName == "")
                {
                    localBreadcrumbs.Add($"{user.LastName}");
                    localBreadcrumbs.Add(_title);

                }
                else
                {
                    localBreadcrumbs.Add($"{user.FirstName}");
                    localBreadcrumbs.Add(_title);
                }
            }
            else
                cultureString = Resources.ResourceManager.GetString("UserBreadcrumb", TranslationSource.Instance.CurrentCulture);

            // localBreadcrumbs is kept so CloseNodeView can restore this trail after a node view
            // has replaced it.
            Breadcrumbs = localBreadcrumbs;

            #region Setup Reactive Commands and Behaviors

             // Fetches audit entries by the user's id; any exception is routed to ThrownExceptions
             // below rather than thrown to the caller.
             LoadDoorAccessAuditItems = ReactiveCommand.CreateFromTask(async _ =>
             {
                 return await _credentialProvider.GetAllDoorAccessForUserAsync(user.UserId);
             });

             // Each successful load clears the collection before refilling it, so repeated loads
             // do not duplicate entries.
             LoadDoorAccessAuditItems
                 .Subscribe(doorAccessItems =>
                 {
                     DoorAccessAuditItems.Clear();

                     foreach (var doorAccessItem in doorAccessItems)
                     {
                         DoorAccessAuditItems.Add(doorAccessItem);
                     }
                 });

             // A failed load is only logged, so the collection keeps whatever it held before.
             LoadDoorAccessAuditItems.ThrownExceptions.Subscribe(ex =>
             {
                 LogHost.Log(this).ErrorException("Error loading acces audit users assigned to a door", ex);
             });

             // A new node view model is built for the chosen entry on every call, and its
             // breadcrumbs replace the list's trail.
             ShowNodeView = ReactiveCommand.Create((DoorAccessAuditDTO credentialDTOItem) =>
             {
                 SelectedNodeViewVM = new ViewUserAccessAuditNodeViewModel(screen, user,credentialDTOItem,_doorProvider,_credentialProvider);

                 Breadcrumbs = SelectedNodeViewVM.Breadcrumbs;

                 return Unit.Default;
             });

             ShowNodeView.Subscribe();
             // Errors here are rethrown from the subscription instead of being logged as the other
             // commands do.
             ShowNodeView.ThrownExceptions.Subscribe(ex => { throw ex; });

             // Evaluated once at construction; the same flag is passed to both the door and the
             // door group edit screens.
             var hasDoorManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);

            NavigateToDoorCommand = ReactiveCommand.CreateFromTask(async (DoorAccessAuditDTO auditItem) =>
            {
                // A null entry or an id of zero or less means there is nothing to open; the
                // command then completes without navigating, as it also does when the door lookup
                // returns null.
                if (auditItem != null && auditItem.DoorId > 0)
                {
                    Door door = _doorProvider.GetDoor(auditItem.DoorId);

                    if (door != null)
                        await HostScreen.Router.Navigate.Execute(new EditDoorViewModel(HostScreen, door, hasDoorManagementPermissions, _doorProvider));
                }

                return Unit.Default;
            });

            NavigateToDoorCommand.ThrownExceptions.Subscribe(ex => LogHost.Log(this).ErrorException("Error navigating to door", ex));

            NavigateToDoorGroupCommand = ReactiveCommand.CreateFromTask(async (DoorAccessAuditDTO auditItem) =>
            {
                if (auditItem != null && auditItem.DoorGroupId > 0)
                {
                    // This provider is resolved on each execution rather than held in a field.
                    var doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();

                    DoorGroup doorGroup = doorGroupProvider.GetDoorGroup(auditItem.DoorGroupId);

                    if (doorGroup != null)
                        await HostScreen.Router.Navigate.Execute(new EditDoorGroupViewModel(HostScreen, doorGroup, hasDoorManagementPermissions,doorGroupProvider));
                }

                return Unit.Default;
            });

            NavigateToDoorGroupCommand.ThrownExceptions.Subscribe(ex => LogHost.Log(this).ErrorException("Error navigating to door group", ex));

            NavigateToAccessProfileCommand = ReactiveCommand.CreateFromTask(async (DoorAccessAuditDTO auditItem) =>
            {
                if (auditItem != null && auditItem.AccessProfileId > 0)
                {
                    // Navigation runs before the lookup so the profile list belongs to the screen
                    // now shown. If the profile is found it is selected; otherwise its name is put
                    // into the search text as a fallback.
                    ManageAccessProfilesViewModel vm = new(HostScreen, null, null, "Access");

                    await HostScreen.Router.Navigate.Execute(vm);

                    var accessProfile = vm.AccessProfiles?.FirstOrDefault(x => x.AccessProfileId == auditItem.AccessProfileId);

                    if (accessProfile is not null)
                        accessProfile.IsSelected = true;
                    else
                        vm.SearchText = auditItem.AccessProfileName;
                }

                return Unit.Default;
            });

            NavigateToAccessProfileCommand.ThrownExceptions.Subscribe(ex => LogHost.Log(this).ErrorException("Error navigating to access profile", ex));

            NavigateToCredentialCommand = ReactiveCommand.CreateFromTask(async (DoorAccessAuditDTO auditItem) =>
            {
                if (auditItem != null && auditItem.CredentialId > 0)
                {
                    // Needed because the credential opens inside the user's edit screen.
                    if (user != null)
                    {
                        Credential credential = _credentialProvider.GetCredential(auditItem.CredentialId);

                        if (credential != null)
                        {
                            // The edit screen opens at tab index 1, and its selected item is cast
                            // to the credentials view model, so that tab must hold that type or
                            // the cast throws. The credential edit is started before navigation so
                            // the screen appears with that credential already open.
                            var editUserVM = new EditUserViewModel(HostScreen, user, _userProvider, selectedTabIndex: 1, autoAddNewCredential: false);
                            var credentialsVM = (IManageUserCredentialsViewModel)editUserVM.SelectedItem;

                            credentialsVM.EditCredentialCommand.Execute(_credentialProvider.MapCredentialToDTO(credential)).Subscribe();

                            await HostScreen.Router.Navigate.Execute(editUserVM);
                        }
                    }
                }

                return Unit.Default;
            });

            NavigateToCredentialCommand.ThrownExceptions.Subscribe(ex => LogHost.Log(this).ErrorException("Error navigating to credential", ex));

            // Restores the list's own trail that the constructor built.
            CloseNodeView = ReactiveCommand.Create(() =>
            {
                SelectedNodeViewVM = null;
                Breadcrumbs = localBreadcrumbs;
            });

            CloseNodeView.Subscribe(); 
            #endregion
        }

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// The route segment the router uses to identify this view.
        /// </summary>
        public string UrlPathSegment => "ViewUserAccessAudit";
    }
}
