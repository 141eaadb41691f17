/*
 * A tab view model that lists the users in one user group and, when management permissions allow
 * it, adds users to the group, removes them, or opens a user for editing. Two DynamicData source
 * caches keyed by user id feed sorted read-only collections on the main thread: one holds every
 * user for the picker, the other the group's assigned users. The reload commands replace a cache's
 * whole contents from the providers. Add and remove call the group provider and then patch the
 * assigned cache locally instead of reloading. Neither reload runs in the constructor, so both
 * lists stay empty until something executes them.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.ServiceModel;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Linq;
namespace Sytaro.LandeLin.ViewModels
{
    public class EditUserGroupUsersViewModel : TabReactiveObject, IEditUserGroupUsersViewModel
    {
        #region Fields

        private IUserGroupProvider _userGroupProvider;
        private IUserProvider _userProvider;
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;

        private bool _hasManagementPermissions = false;
        private SimpleKeyValuePair _selectedUserInput = null;
        /// <summary>
        /// Mirrors the client state provider's organizations flag; EnableOrganizations reads its
        /// current value.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        #endregion

        #region ReactiveCommands

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ReloadUserKeyValueList { get; private set; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ReloadAssignedUsers { get; private set; }
        /// <summary>
        /// Takes the picked pair as its parameter, and the group id comes from UserGroup;
        /// enablement comes from canAdd in the constructor.
        /// </summary>
        public ReactiveCommand<SimpleKeyValuePair, System.Reactive.Unit> AddUserToUserGroup { get; private set; }
        public ReactiveCommand<SimpleKeyValuePair, System.Reactive.Unit> RemoveUserFromUserGroup { get; private set; }
        public ReactiveCommand<SimpleKeyValuePair, System.Reactive.Unit> NavigateToUserCommand { get; private set; }
        #endregion

        #region Interface Properties

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }

        /// <summary>
        /// Its UserGroupId is the group id passed on every provider call in this class.
        /// </summary>
        public UserGroup UserGroup { get; protected set; }

        public SimpleKeyValuePair SelectedUserInput
        {
            get => _selectedUserInput;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedUserInput, value);
            }
        }

        public bool EnableOrganizations => _enableOrganizations.Value;

        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _userKeyValueList;
        public ReadOnlyObservableCollection<SimpleKeyValuePair> UserKeyValueList => _userKeyValueList;

        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _assignedUsers;
        public ReadOnlyObservableCollection<SimpleKeyValuePair> AssignedUsers => _assignedUsers;
        #endregion

        #region Constructors

        /// <summary>
        /// The group and user providers fall back to the Splat locator when null; the organization
        /// and client state providers always come from the locator.
        /// </summary>
        public EditUserGroupUsersViewModel(
            IScreen screen,
            UserGroup userGroup,
            bool hasManagementPermissions,
            IUserGroupProvider userGroupProvider = null,
            IUserProvider userProvider = null)
        {
            this.HostScreen = screen;
            this.HasManagementPermissions = hasManagementPermissions;

            _userGroupProvider = userGroupProvider ?? Splat.Locator.Current.GetService<IUserGroupProvider>();
            _userProvider = userProvider ?? Splat.Locator.Current.GetService<IUserProvider>();
            _organizationProvider = Splat.Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Splat.Locator.Current.GetService<IClientStateProvider>();

            UserGroup = userGroup;

            _title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Users", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            // The breadcrumb trail is the group name followed by the localized "Users" title.
            Breadcrumbs = new List<string> { userGroup.UserGroupName, this._title };

            // Emits the current permission and every later change; RemoveUserFromUserGroup uses it
            // as its only enablement condition.
            var canModify = this.WhenAnyValue(x => x.HasManagementPermissions);

            // Keyed by user id, so adding a user who is already present replaces the entry instead
            // of duplicating it.
            var assignedUserCache = new SourceCache<SimpleKeyValuePair, int>(x => x.Key);
            var assignedUserCacheConnect = assignedUserCache.Connect();
            // A null Value sorts as an empty string, so unnamed entries come first; ObserveOn
            // comes before Bind so the bound collection only changes on the UI thread.
            assignedUserCacheConnect
                .Sort(SortExpressionComparer<SimpleKeyValuePair>.Ascending(t => t.Value ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _assignedUsers)
                .DisposeMany()
                .Subscribe();

            var userKeyValueCache = new SourceCache<SimpleKeyValuePair, int>(x => x.Key);
            var userKeyValueCacheConnect = userKeyValueCache.Connect();
            var masterOrgGuid = _organizationProvider.GetMasterOrgGuid();
            // The filter passes every item, so the bound list is the whole cache, sorted.
            userKeyValueCacheConnect
                .Sort(SortExpressionComparer<SimpleKeyValuePair>.Ascending(t => t.Value ?? ""))
                .Filter(x => true)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _userKeyValueList)
                .DisposeMany()
                .Subscribe();

            ReloadUserKeyValueList = ReactiveCommand.CreateFromTask(async _ =>
            {
                var userKeyValues = await _userProvider.GetUsersAsKeyValuePairAsync();
                // Clear before AddOrUpdate makes this a full replace, so users no longer returned
                // by the provider drop out of the list.
                userKeyValueCache.Clear();
                userKeyValueCache.AddOrUpdate(userKeyValues);
            });
            ReloadUserKeyValueList.Subscribe();
            // Observing ThrownExceptions keeps a failed load out of ReactiveUI's default exception
            // handler; the message is logged at error level and the exception at debug level.
            ReloadUserKeyValueList.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not load users");
                this.Log().DebugException("Could not load users", ex);
            });

            ReloadAssignedUsers = ReactiveCommand.CreateFromTask(async _ =>
            {
                var assignedUser = await _userGroupProvider.GetAssignedUsersAsync(this.UserGroup.UserGroupId);
                // Display text is the non-blank first and last names with the user name in
                // parentheses: "Ana", "", "ana1" gives "Ana (ana1)", while only "ana1" gives
                // "(ana1)".
                var assignedUserKeyValues = assignedUser.Select(ug =>
                {
                    var items = new List<string>();
                    if (!string.IsNullOrWhiteSpace(ug.FirstName)) items.Add(ug.FirstName);
                    if (!string.IsNullOrWhiteSpace(ug.LastName)) items.Add(ug.LastName);
                    var valueString = string.Join(" ", items);
                    if (!String.IsNullOrWhiteSpace(ug.UserName))
                        valueString = string.IsNullOrWhiteSpace(valueString) ? $"({ug.UserName})" : $"{valueString} ({ug.UserName})";
                    return new SimpleKeyValuePair()
                    {
                        Key = ug.UserId,
                        Value = valueString,
                        AssignedOrganizationName = ug.OrganizationName
                    };
                });
                assignedUserCache.Clear();
                assignedUserCache.AddOrUpdate(assignedUserKeyValues);
            });
            ReloadAssignedUsers.Subscribe();
            ReloadAssignedUsers.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not load users");
                this.Log().DebugException("Could not load users", ex);
            });

            // Enabled only with permissions and a selected pair whose key is positive; Skip(1)
            // drops the value emitted for the state at subscription, so only later changes of
            // selection or permission feed the command.
            var canAdd = this.WhenAnyValue(vm => vm.SelectedUserInput, vm => vm.HasManagementPermissions, (s, p) => p && s != null && s.Key > 0).Skip(1);
            this.AddUserToUserGroup = ReactiveCommand.CreateFromTask<SimpleKeyValuePair, Unit>(async selectedUser =>
            {
                var succeeded = await _userGroupProvider.AddUserGroupToUserAsync(this.UserGroup.UserGroupId, selectedUser.Key);
                // The picker's pair is inserted as is, so the new row shows the picker's text
                // rather than the format built in ReloadAssignedUsers until the next reload.
                assignedUserCache.AddOrUpdate(selectedUser);
                return Unit.Default;
            }, canAdd);

            this.AddUserToUserGroup.Subscribe(a =>
            {
                this.Log().Info("User added to User Group");
            });
            this.AddUserToUserGroup.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not load users");
                this.Log().DebugException("Could not load users", ex);
            });

            // Follows the provider's flag only as far as the provider raises property-change
            // notifications for it.
            this._enableOrganizations = this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations).ToProperty(this, x => x.EnableOrganizations);

            // Removes by key from the assigned cache once the provider call returns; it is gated
            // only by permissions, not by any selection.
            this.RemoveUserFromUserGroup = ReactiveCommand.CreateFromTask<SimpleKeyValuePair, Unit>(async selectedUser =>
            {
                var succeeded = await _userGroupProvider.RemoveUserGroupFromUserAsync(this.UserGroup.UserGroupId, selectedUser.Key);
                assignedUserCache.Remove(selectedUser.Key);
                return Unit.Default;
            }, canModify);

            this.RemoveUserFromUserGroup.Subscribe(result =>
            {
                this.Log().Info("User removed from UserGroup");
            });
            this.RemoveUserFromUserGroup.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not remove user from UserGroup");
                this.Log().DebugException("Could not remove user from UserGroup", ex);
            });

            this.NavigateToUserCommand = ReactiveCommand.CreateFromTask<SimpleKeyValuePair, Unit>(async selectedUser =>
            {
                // A null pair, a key of zero or below, or a user the provider cannot find ends the
                // command without navigating.
                if (selectedUser == null || selectedUser.Key <= 0) return Unit.Default;
                var userToEdit = await _userProvider.GetUserAsync(selectedUser.Key);
                if (userToEdit == null) return Unit.Default;
                // The edit screen gets this view's permission flag and user provider.
                await this.HostScreen.Router.Navigate.Execute(new EditUserViewModel(this.HostScreen, userToEdit, this.HasManagementPermissions, _userProvider));
                return Unit.Default;
            });
            this.NavigateToUserCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error navigating to user", ex));

            // ReactiveUI runs the lambda when this view is navigated to and disposes the returned
            // disposable when it is navigated away from, which runs OnDispose.
            this.WhenNavigatedTo(() => Dispose());
        }

        #endregion

        #region Interface Properties

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Route segment that ReactiveUI routing uses for this view.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                return "editusergroupusers";
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Wraps OnDispose in a disposable so that disposal on navigation away runs it.
        /// </summary>
        private IDisposable Dispose() => Disposable.Create(OnDispose);

        /// <summary>
        /// Disposes all five commands created in the constructor.
        /// </summary>
        private void OnDispose()
        {
            bool isDisposing = true;
            this.ReloadUserKeyValueList.Dispose();
            this.ReloadAssignedUsers.Dispose();
            this.AddUserToUserGroup.Dispose();
            this.RemoveUserFromUserGroup.Dispose();
            this.NavigateToUserCommand.Dispose();
        }
        #endregion
    }
}
