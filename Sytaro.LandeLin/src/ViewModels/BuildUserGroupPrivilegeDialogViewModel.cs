using DynamicData;
using DynamicData.Binding;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions.Dialogs;
using ReactiveUI;
using Splat;
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Dialog that picks the user group of a user group privilege. It closes with the privilege on
    /// OK, or with null on Cancel.
    /// </summary>
    public class BuildUserGroupPrivilegeDialogViewModel : CustomDialogViewModel<PrivilegeItem>, IRoutableViewModel, IEnableLogger
    {
        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _userGroups;
        private string _title;
        private PrivilegeItem _currentUserGroupPrivilege;

        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        /// The user groups by name.
        /// </summary>
        public ReadOnlyObservableCollection<SimpleKeyValuePair> UserGroups => _userGroups;

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public PrivilegeItem CurrentUserGroupPrivilege
        {
            get => _currentUserGroupPrivilege;
            set => this.RaiseAndSetIfChanged(ref _currentUserGroupPrivilege, value);
        }

        public BuildUserGroupPrivilegeDialogViewModel(IScreen screen = null, PrivilegeItem userGroupPrivilege = null, IUserGroupProvider userGroupProvider = null, string customTitle = "")
        {
            var userGroups = userGroupProvider ?? Locator.Current.GetService<IUserGroupProvider>();
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            _currentUserGroupPrivilege = userGroupPrivilege ?? new PrivilegeItem { ItemType = Core.Enums.PrivilegeItemType.UserGroup };
            _title = string.IsNullOrEmpty(customTitle) ? Resources.ResourceManager.GetString("PrivilegeItemTypeUserGroup", TranslationSource.Instance.CurrentCulture) : customTitle;

            userGroups.All.Connect()
                .Transform(g => new SimpleKeyValuePair { Key = g.UserGroupId, Value = g.UserGroupName })
                .Sort(SortExpressionComparer<SimpleKeyValuePair>.Ascending(t => t.Value ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _userGroups)
                .Subscribe();

            OkCommand = ReactiveCommand.Create(() => Close(CurrentUserGroupPrivilege), this.WhenAnyValue(x => x.CurrentUserGroupPrivilege.ItemId).Select(id => id > 0));
            CancelCommand = ReactiveCommand.Create(() => Close(null));
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "buildusergroupprivilegedialog";
    }
}
