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
    /// Door groups screen: the groups sorted by name and filtered by the search text, a new group
    /// or an existing one opened in EditDoorGroupViewModel, removal after confirmation, the matrix,
    /// and import and export as CSV.
    /// </summary>
    public class ManageDoorGroupsViewModel : DisposableReactiveObject, IManageDoorGroupsViewModel, IActivatableViewModel
    {
        private readonly IDoorGroupProvider _doorGroupProvider;
        private readonly IOrganizationProvider _organizationProvider;
        private readonly Interaction<string, bool> _confirmRemove = new Interaction<string, bool>();
        private readonly SelectionController<DoorGroup> _selectionController = new SelectionController<DoorGroup>();
        private readonly ReadOnlyObservableCollection<DoorGroup> _doorGroups;
        private readonly ReadOnlyObservableCollection<DoorGroup> _selectedDoorGroups;
        private readonly ObservableAsPropertyHelper<bool> _isLoadingList;
        private HeaderViewModel _header;
        private bool _allSelected;
        private string _searchText;

        public ManageDoorGroupsViewModel(IScreen screen, IDoorGroupProvider doorGroupProvider = null, string navigationSource = "Access")
        {
            var permissionService = Locator.Current.GetService<IPermissionService>();
            if (!permissionService.CheckPermission(helper => helper.DoorModuleEnabled))
                return;

            HostScreen = screen;
            _doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);
            EnableOrganizations = Locator.Current.GetService<IClientStateProvider>().EnableOrganizations;

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = Core.Properties.Resources.ResourceManager.GetString(navigationSource, TranslationSource.Instance.CurrentCulture)
            };

            // An empty search shows every group; otherwise the name must contain the text,
            // ignoring case.
            var filter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(text => new Func<DoorGroup, bool>(g => string.IsNullOrWhiteSpace(text)
                    || (g.DoorGroupName ?? "").IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));

            _doorGroupProvider.All.Connect()
                .Filter(filter)
                .Sort(SortExpressionComparer<DoorGroup>.Ascending(g => g.DoorGroupName ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _doorGroups)
                .Subscribe()
                .DisposeWith(Disposables);

            _selectionController.SelectedItems.Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _selectedDoorGroups)
                .Subscribe()
                .DisposeWith(Disposables);

            RefreshCommand = ReactiveCommand.CreateFromTask(() => _doorGroupProvider.RefreshAsync());
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading door groups", ex));
            _isLoadingList = RefreshCommand.IsExecuting.ToProperty(this, x => x.IsLoadingList);

            // A new group starts in the operator's default organization, as a new schedule does.
            NewDoorGroupCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(
                    new EditDoorGroupViewModel(HostScreen, new DoorGroup { OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid() }, HasManagementPermissions, _doorGroupProvider))
                .Select(_ => Unit.Default), this.WhenAnyValue(x => x.HasManagementPermissions));

            EditDoorGroupCommand = ReactiveCommand.CreateFromTask(async (DoorGroup doorGroup) =>
            {
                var editor = new EditDoorGroupViewModel(HostScreen, _doorGroupProvider.GetDoorGroup(doorGroup.DoorGroupId) ?? doorGroup, HasManagementPermissions, _doorGroupProvider);
                await HostScreen.Router.Navigate.Execute(editor);
                return editor;
            });
            EditDoorGroupCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening a door group", ex));

            // Yields the removed group's name, or an empty string when the user declines.
            RemoveDoorGroupCommand = ReactiveCommand.CreateFromTask(async (DoorGroup doorGroup) =>
            {
                if (!await _confirmRemove.Handle(doorGroup.DoorGroupName))
                    return string.Empty;
                await Task.Run(() => _doorGroupProvider.RemoveDoorGroup(doorGroup.DoorGroupId));
                return doorGroup.DoorGroupName;
            }, this.WhenAnyValue(x => x.HasManagementPermissions));
            RemoveDoorGroupCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing a door group", ex));

            DeselectAll = ReactiveCommand.Create(() =>
            {
                AllSelected = false;
                _selectionController.Clear();
            });

            ImportCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new ImportDoorGroupsViewModel(HostScreen, _doorGroupProvider)));
            ViewMatrixCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new DoorGroupMatrixViewModel(HostScreen, _doorGroupProvider)));

            // Writes the server's export rows to a CSV file the operator picks.
            ExportCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var rows = (await _doorGroupProvider.GetDoorGroupsForExportAsync()).ToList();
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog
                {
                    FileName = string.Format("{0}_{1:yyyy-MM-dd-HHmm}", Title.Replace(" ", ""), DateTime.Now),
                    AddExtension = true,
                    DefaultExt = ".csv",
                };
                if (!saveFileDialog.ShowDialog().GetValueOrDefault())
                    return;
                using (var writer = new StreamWriter(saveFileDialog.FileName))
                using (var csv = new CsvHelper.CsvWriter(writer, CultureInfo.InvariantCulture, false))
                {
                    csv.WriteRecords(rows);
                }
            });
            ExportCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error exporting door groups", ex));

            this.WhenAnyValue(x => x.AllSelected)
                .Subscribe(allSelected =>
                {
                    if (allSelected)
                        _selectionController.SelectedItems.Edit(list => { list.Clear(); list.AddRange(DoorGroups); });
                    else
                        _selectionController.Clear();
                })
                .DisposeWith(Disposables);

            this.WhenActivated((CompositeDisposable d) =>
            {
                RefreshCommand.Execute().Subscribe().DisposeWith(d);
            });
        }

        public string Title => Core.Properties.Resources.ResourceManager.GetString("DashboardDoorGroups", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReadOnlyObservableCollection<DoorGroup> DoorGroups => _doorGroups;

        public ReadOnlyObservableCollection<DoorGroup> SelectedDoorGroups => _selectedDoorGroups;

        public IAttachedSelector Selector => _selectionController;

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool IsLoadingList => _isLoadingList?.Value ?? false;

        public bool EnableOrganizations { get; }

        public bool HasManagementPermissions { get; }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> NewDoorGroupCommand { get; }
        public ReactiveCommand<DoorGroup, EditDoorGroupViewModel> EditDoorGroupCommand { get; }
        public ReactiveCommand<DoorGroup, string> RemoveDoorGroupCommand { get; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }
        public ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }
        public ReactiveCommand<Unit, Unit> ExportCommand { get; }
        public ReactiveCommand<Unit, IRoutableViewModel> ViewMatrixCommand { get; }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "managedoorgroups";
    }
}
