using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// User groups tab of the user editor: the groups the user is in, the groups that can still be
    /// assigned, and a new group created with the user in it.
    /// </summary>
    public class EditUserUserGroupsViewModel : TabReactiveObject, IEditUserUserGroupsViewModel
    {
        private readonly IUserGroupProvider _userGroupProvider;
        private readonly IClientStateProvider _clientStateProvider;
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        private SimpleKeyValuePair _selectedUserGroupInput;
        private SimpleKeyValuePair _selectedAvailableUserGroup;
        private string _selectedAvailableUserGroupText;

        public User User { get; }

        public bool HasManagementPermissions { get; }

        public bool EnableOrganizations => _enableOrganizations.Value;

        public SimpleKeyValuePair SelectedUserGroupInput
        {
            get => _selectedUserGroupInput;
            set => this.RaiseAndSetIfChanged(ref _selectedUserGroupInput, value);
        }

        public SimpleKeyValuePair SelectedAvailableUserGroup
        {
            get => _selectedAvailableUserGroup;
            set => this.RaiseAndSetIfChanged(ref _selectedAvailableUserGroup, value);
        }

        public string SelectedAvailableUserGroupText
        {
            get => _selectedAvailableUserGroupText;
            set => this.RaiseAndSetIfChanged(ref _selectedAvailableUserGroupText, value);
        }

        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _userGroupKeyValueList;
        public ReadOnlyObservableCollection<SimpleKeyValuePair> UserGroupKeyValueList => _userGroupKeyValueList;

        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _assignedUserGroups;
        public ReadOnlyObservableCollection<SimpleKeyValuePair> AssignedUserGroups => _assignedUserGroups;

        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _availableUserGroups;
        public ReadOnlyObservableCollection<SimpleKeyValuePair> AvailableUserGroups => _availableUserGroups;

        public ReactiveCommand<Unit, Unit> ReloadUserGroupKeyValueList { get; }
        public ReactiveCommand<Unit, Unit> ReloadAssignedUserGroups { get; }
        public ReactiveCommand<SimpleKeyValuePair, Unit> AddUserGroupToUser { get; }
        public ReactiveCommand<SimpleKeyValuePair, Unit> RemoveUserGroupFromUser { get; }
        public ReactiveCommand<SimpleKeyValuePair, Unit> NavigateToUserGroupCommand { get; }
        public ReactiveCommand<SimpleKeyValuePair, Unit> AssignUserGroupCommand { get; }
        public ReactiveCommand<string, Unit> CreateNewUserGroupCommand { get; }

        public string UrlPathSegment => "edituserusergroups";

        public EditUserUserGroupsViewModel(IScreen screen, User user, bool hasManagementPermissions, IUserGroupProvider userGroupProvider = null)
        {
            HostScreen = screen;
            User = user;
            HasManagementPermissions = hasManagementPermissions;
            _userGroupProvider = userGroupProvider ?? Locator.Current.GetService<IUserGroupProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

            _title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("UserGroups", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { $"{user.LastName}, {user.FirstName}", _title };

            this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations).ToProperty(this, x => x.EnableOrganizations, out _enableOrganizations);

            // Every group, and the ids of the user's groups: the two lists are the groups split by them.
            var userGroupCache = new SourceCache<SimpleKeyValuePair, int>(x => x.Key);
            var assignedIds = new List<int>();
            var assignedChanged = new System.Reactive.Subjects.BehaviorSubject<Unit>(Unit.Default);
            var sorted = userGroupCache.Connect().Sort(SortExpressionComparer<SimpleKeyValuePair>.Ascending(t => t.Value ?? ""));
            sorted.ObserveOn(RxApp.MainThreadScheduler).Bind(out _userGroupKeyValueList).Subscribe();
            sorted.Filter(assignedChanged.Select(_ => new Func<SimpleKeyValuePair, bool>(x => assignedIds.Contains(x.Key))))
                .ObserveOn(RxApp.MainThreadScheduler).Bind(out _assignedUserGroups).Subscribe();
            sorted.Filter(assignedChanged.Select(_ => new Func<SimpleKeyValuePair, bool>(x => !assignedIds.Contains(x.Key))))
                .ObserveOn(RxApp.MainThreadScheduler).Bind(out _availableUserGroups).Subscribe();

            ReloadUserGroupKeyValueList = ReactiveCommand.CreateFromTask(async () =>
            {
                var userGroups = await _userGroupProvider.GetUserGroupsAsKeyValuePairAsync();
                userGroupCache.Edit(cache =>
                {
                    cache.Clear();
                    cache.AddOrUpdate(userGroups);
                });
            });

            ReloadAssignedUserGroups = ReactiveCommand.CreateFromTask(async () =>
            {
                var ids = await _userGroupProvider.GetUsersUserGroupIdsAsync(User.UserId, false);
                assignedIds = ids;
                assignedChanged.OnNext(Unit.Default);
            });

            var canModify = this.WhenAnyValue(x => x.HasManagementPermissions);
            AssignUserGroupCommand = ReactiveCommand.CreateFromTask<SimpleKeyValuePair, Unit>(async userGroup =>
            {
                await _userGroupProvider.AddUserGroupToUserAsync(userGroup.Key, User.UserId);
                await ReloadAssignedUserGroups.Execute();
                return Unit.Default;
            }, this.WhenAnyValue(x => x.SelectedAvailableUserGroup, x => x.HasManagementPermissions, (s, p) => p && s != null && s.Key > 0));
            AddUserGroupToUser = AssignUserGroupCommand;

            RemoveUserGroupFromUser = ReactiveCommand.CreateFromTask<SimpleKeyValuePair, Unit>(async userGroup =>
            {
                await _userGroupProvider.RemoveUserGroupFromUserAsync(userGroup.Key, User.UserId);
                await ReloadAssignedUserGroups.Execute();
                return Unit.Default;
            }, canModify);

            CreateNewUserGroupCommand = ReactiveCommand.CreateFromTask<string, Unit>(async name =>
            {
                await _userGroupProvider.AddUserToNewUserGroupAsync(User.UserId, name.Trim());
                SelectedAvailableUserGroupText = null;
                await ReloadUserGroupKeyValueList.Execute();
                await ReloadAssignedUserGroups.Execute();
                return Unit.Default;
            }, this.WhenAnyValue(x => x.SelectedAvailableUserGroupText, x => x.SelectedAvailableUserGroup, x => x.HasManagementPermissions,
                (text, selected, p) => p && selected == null && !string.IsNullOrWhiteSpace(text)));

            NavigateToUserGroupCommand = ReactiveCommand.CreateFromTask<SimpleKeyValuePair, Unit>(async userGroup =>
            {
                var group = _userGroupProvider.GetUserGroup(userGroup.Key);
                if (group != null)
                    await HostScreen.Router.Navigate.Execute(new EditUserGroupViewModel(HostScreen, group, HasManagementPermissions, _userGroupProvider));
                return Unit.Default;
            });

            foreach (var command in new IHandleObservableErrors[] { ReloadUserGroupKeyValueList, ReloadAssignedUserGroups, AssignUserGroupCommand, RemoveUserGroupFromUser, CreateNewUserGroupCommand, NavigateToUserGroupCommand })
            {
                command.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error in the user's user groups", ex));
            }
        }
    }
}
