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
    /// Dialog that picks the user of a user privilege. It closes with the privilege on OK, or with
    /// null on Cancel.
    /// </summary>
    public class BuildUserPrivilegeDialogViewModel : CustomDialogViewModel<PrivilegeItem>, IRoutableViewModel, IEnableLogger
    {
        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _users;
        private string _title;
        private PrivilegeItem _currentUserPrivilege;

        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        /// The users as "Last, First (user name)", by that text.
        /// </summary>
        public ReadOnlyObservableCollection<SimpleKeyValuePair> Users => _users;

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public PrivilegeItem CurrentUserPrivilege
        {
            get => _currentUserPrivilege;
            set => this.RaiseAndSetIfChanged(ref _currentUserPrivilege, value);
        }

        public BuildUserPrivilegeDialogViewModel(IScreen screen = null, PrivilegeItem userPrivilege = null, IUserProvider userProvider = null, string customTitle = "")
        {
            var users = userProvider ?? Locator.Current.GetService<IUserProvider>();
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            _currentUserPrivilege = userPrivilege ?? new PrivilegeItem { ItemType = Core.Enums.PrivilegeItemType.User };
            _title = string.IsNullOrEmpty(customTitle) ? Resources.ResourceManager.GetString("PrivilegeItemTypeUser", TranslationSource.Instance.CurrentCulture) : customTitle;

            users.All.Connect()
                .Transform(u => new SimpleKeyValuePair { Key = u.UserId, Value = $"{u.LastName}, {u.FirstName} ({u.UserName})" })
                .Sort(SortExpressionComparer<SimpleKeyValuePair>.Ascending(t => t.Value))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _users)
                .Subscribe();

            OkCommand = ReactiveCommand.Create(() => Close(CurrentUserPrivilege), this.WhenAnyValue(x => x.CurrentUserPrivilege.ItemId).Select(id => id > 0));
            CancelCommand = ReactiveCommand.Create(() => Close(null));
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "builduserprivilegedialog";
    }
}
