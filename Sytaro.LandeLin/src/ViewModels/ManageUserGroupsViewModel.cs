/*
 * Backs the user groups screen. The provider's group cache is sorted by name into UserGroups, and
 * the selection controller's items go into SelectedUserGroups. Both are bound on the UI thread and
 * kept alive by Disposables until the view model is disposed. Each activation runs RefreshCommand,
 * and its busy state drives IsLoadingList. AllSelected and DeselectAll both write the one
 * selection controller. New, remove and import are enabled only when the operator holds the
 * user-module manage claim; editing and export are not gated.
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
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// User groups screen: the groups sorted by name, a new group or an existing one opened in
    /// EditUserGroupViewModel, removal after confirmation, and import and export as CSV.
    /// </summary>
    public class ManageUserGroupsViewModel : DisposableReactiveObject, IManageUserGroupsViewModel, IActivatableViewModel
    {
        private readonly IUserGroupProvider _userGroupProvider;
        private readonly IOrganizationProvider _organizationProvider;
        /// <summary>
        /// Whoever handles this interaction receives the group's name and returns true to let the
        /// removal go ahead.
        /// </summary>
        private readonly Interaction<string, bool> _confirmRemove = new Interaction<string, bool>();
        /// <summary>
        /// Holds the selection: the view attaches to it through Selector, and the AllSelected
        /// subscription and DeselectAll change it.
        /// </summary>
        private readonly SelectionController<UserGroup> _selectionController = new SelectionController<UserGroup>();
        private readonly ReadOnlyObservableCollection<UserGroup> _userGroups;
        private readonly ReadOnlyObservableCollection<UserGroup> _selectedUserGroups;
        private readonly ObservableAsPropertyHelper<bool> _isLoadingList;
        private HeaderViewModel _header;
        private bool _allSelected;

        public ManageUserGroupsViewModel(IScreen screen, IUserGroupProvider userGroupProvider = null, string navigationSource = "Access")
        {
            var permissionService = Locator.Current.GetService<IPermissionService>();
            // Without the user module the constructor stops here, so no provider, list,
            // subscription or command is set up.
            if (!permissionService.CheckPermission(helper => helper.UserModuleEnabled))
                return;

            HostScreen = screen;
            _userGroupProvider = userGroupProvider ?? Locator.Current.GetService<IUserGroupProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            // Read once here. HasManagementPermissions has no setter, so canManage emits a single
            // value and the gated commands keep that enabled state for the life of the view model.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.UserModuleManage.Type);
            EnableOrganizations = Locator.Current.GetService<IClientStateProvider>().EnableOrganizations;

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = Core.Properties.Resources.ResourceManager.GetString(navigationSource, TranslationSource.Instance.CurrentCulture)
            };

            // Groups sort by name, with a null name treated as empty, so unnamed groups come
            // first. Change sets move to the UI thread before Bind because the bound collection is
            // what the view shows.
            _userGroupProvider.All.Connect()
                .Sort(SortExpressionComparer<UserGroup>.Ascending(g => g.UserGroupName ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _userGroups)
                .Subscribe()
                .DisposeWith(Disposables);

            _selectionController.SelectedItems.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _selectedUserGroups)
                .Subscribe()
                .DisposeWith(Disposables);

            RefreshCommand = ReactiveCommand.CreateFromTask(() => _userGroupProvider.RefreshAsync());
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading user groups", ex));
            // IsLoadingList is true exactly while a refresh runs, and false again once it finishes
            // or fails.
            _isLoadingList = RefreshCommand.IsExecuting.ToProperty(this, x => x.IsLoadingList);

            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);

            // A new group starts in the operator's default organization.
            NewUserGroupCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(
                    new EditUserGroupViewModel(HostScreen, new UserGroup { OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid() }, HasManagementPermissions, _userGroupProvider))
                .Select(_ => Unit.Default), canManage);

            EditUserGroupCommand = ReactiveCommand.CreateFromTask(async (UserGroup userGroup) =>
            {
                // The provider's current copy of the group is preferred; the passed row is used
                // only when that lookup returns null.
                var editor = new EditUserGroupViewModel(HostScreen, _userGroupProvider.GetUserGroup(userGroup.UserGroupId) ?? userGroup, HasManagementPermissions, _userGroupProvider);
                await HostScreen.Router.Navigate.Execute(editor);
                // The editor is returned only after navigation has finished, so a subscriber gets
                // it already on screen.
                return editor;
            });
            EditUserGroupCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening a user group", ex));

            // Yields the removed group's name, or an empty string when the user declines.
            RemoveUserGroupCommand = ReactiveCommand.CreateFromTask(async (UserGroup userGroup) =>
            {
                if (!await _confirmRemove.Handle(userGroup.UserGroupName))
                    return string.Empty;
                // The provider's removal runs on a pool thread so the UI stays responsive, and the
                // name is returned only once it has finished.
                await Task.Run(() => _userGroupProvider.RemoveUserGroup(userGroup.UserGroupId));
                return userGroup.UserGroupName;
            }, canManage);
            RemoveUserGroupCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing a user group", ex));

            // Clears the selection as well as the flag: when AllSelected is already false, setting
            // it raises no change, and the AllSelected subscription would not run.
            DeselectAll = ReactiveCommand.Create(() =>
            {
                AllSelected = false;
                _selectionController.Clear();
            });

            ImportCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new ImportUserGroupsViewModel(HostScreen, _userGroupProvider)), canManage);

            // Writes the server's export rows to a CSV file the operator picks.
            ExportCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // The rows are fetched before the dialog opens, so a failed fetch ends the command
                // with no dialog shown.
                var rows = (await _userGroupProvider.GetUserGroupsForExportAsync()).ToList();
                // The suggested name is the title without spaces, an underscore and the local time
                // to the minute. For example, a title "User Groups" gives "UserGroups_" followed
                // by a yyyy-MM-dd-HHmm stamp. AddExtension appends .csv when the operator leaves
                // it off.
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
                // With leaveOpen false, disposing the CSV writer also closes the StreamWriter,
                // which ends the file.
                using (var writer = new StreamWriter(saveFileDialog.FileName))
                using (var csv = new CsvHelper.CsvWriter(writer, CultureInfo.InvariantCulture, false))
                {
                    csv.WriteRecords(rows);
                }
            });
            ExportCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error exporting user groups", ex));

            // WhenAnyValue also fires once at construction with false, which starts the selection
            // empty. True replaces the selection with the groups listed at that moment; groups
            // that arrive later are not added.
            this.WhenAnyValue(x => x.AllSelected)
                .Subscribe(allSelected =>
                {
                    if (allSelected)
                        _selectionController.SelectedItems.Edit(list => { list.Clear(); list.AddRange(UserGroups); });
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

        public string Title => Core.Properties.Resources.ResourceManager.GetString("DashboardUserGroups", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReadOnlyObservableCollection<UserGroup> UserGroups => _userGroups;

        public ReadOnlyObservableCollection<UserGroup> SelectedUserGroups => _selectedUserGroups;

        public IAttachedSelector Selector => _selectionController;

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        /// <summary>
        /// The null check covers a construction that stopped at the permission check.
        /// </summary>
        public bool IsLoadingList => _isLoadingList?.Value ?? false;

        public bool EnableOrganizations { get; }

        public bool HasManagementPermissions { get; }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> NewUserGroupCommand { get; }
        public ReactiveCommand<UserGroup, EditUserGroupViewModel> EditUserGroupCommand { get; }
        public ReactiveCommand<UserGroup, string> RemoveUserGroupCommand { get; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }
        public ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }
        public ReactiveCommand<Unit, Unit> ExportCommand { get; }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "manageusergroups";
    }
}
