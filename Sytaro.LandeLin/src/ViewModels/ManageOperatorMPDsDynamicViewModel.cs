using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View model for the mobile devices screen. It shows the provider's devices filtered by search
    /// text, tracks the selection, and creates, edits and deletes devices.
    /// </summary>
    public class ManageOperatorMPDsDynamicViewModel : DisposableReactiveObject, IManageOperatorMPDsDynamicViewModel
    {
        private readonly IOperatorMPDProvider _operatorMPDProvider;
        private readonly Interaction<string, bool> _confirmDelete = new Interaction<string, bool>();
        private readonly SelectionController<OperatorMPD> _selectionController = new SelectionController<OperatorMPD>();
        private readonly ReadOnlyObservableCollection<OperatorMPD> _operatorMPDs;
        private readonly ReadOnlyObservableCollection<OperatorMPD> _selectedOperatorMPDs;
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;
        private HeaderViewModel _header;
        private bool _allSelected;
        private string _searchText;
        private bool _onlineFilter;
        private bool _offlineFilter;

        public string Title => Resources.ResourceManager.GetString("MobileDevices", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Interaction<string, bool> ConfirmDelete => _confirmDelete;

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        public ReadOnlyObservableCollection<OperatorMPD> OperatorMPDs => _operatorMPDs;

        public ReadOnlyObservableCollection<OperatorMPD> SelectedOperatorMPDs => _selectedOperatorMPDs;

        public IAttachedSelector Selector => _selectionController;

        public string SelectedItemsText => _selectedItemsText.Value;

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool OnlineFilter
        {
            get => _onlineFilter;
            set => this.RaiseAndSetIfChanged(ref _onlineFilter, value);
        }

        public bool OfflineFilter
        {
            get => _offlineFilter;
            set => this.RaiseAndSetIfChanged(ref _offlineFilter, value);
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "manageoperatormpds";

        #region Commands

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; private set; }
        public ReactiveCommand<Unit, EditOperatorMPDViewModel> NewOperatorMPDCommand { get; private set; }
        public ReactiveCommand<OperatorMPD, EditOperatorMPDViewModel> EditOperatorMPDCommand { get; private set; }
        public ReactiveCommand<OperatorMPD, string> DeleteOperatorMPDCommand { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<string>> DeleteSelectedOperatorMPDsCommand { get; private set; }

        #endregion

        public ManageOperatorMPDsDynamicViewModel(IScreen screen, IOperatorMPDProvider operatorMPDProvider = null)
        {
            var permissionService = Locator.Current.GetService<IPermissionService>();
            // Without the module the operator is sent back, and nothing below is built.
            if (!permissionService.CheckPermission(helper => helper.MobileProgrammingDeviceModuleEnabled))
            {
                return;
            }

            HostScreen = screen;
            Header = new HeaderViewModel(screen);
            Header.Breadcrumbs = Breadcrumbs;
            Header.BackText = Resources.ResourceManager.GetString("Access", TranslationSource.Instance.CurrentCulture);

            _operatorMPDProvider = operatorMPDProvider ?? Locator.Current.GetService<IOperatorMPDProvider>();

            // The text filter is rebuilt only after 250 ms without typing.
            var stringFilter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250))
                .Select(BuildStringFilter);

            var cleanUpOperatorMPDs = _operatorMPDProvider.AllObjects.Connect()
                .Filter(stringFilter)
                .Sort(SortExpressionComparer<OperatorMPD>.Ascending(x => x.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _operatorMPDs, 25)
                .DisposeMany()
                .Subscribe();

            // Publish shares one subscription to the selection between the count text and the
            // bound list; both are attached before Connect.
            var selected = _selectionController.SelectedItems.Connect().Publish();
            _selectedItemsText = selected
                .QueryWhenChanged(query =>
                {
                    if (query.Count == 0)
                        return Resources.ResourceManager.GetString("MobileDevicesNoMobileSelected", TranslationSource.Instance.CurrentCulture);
                    return string.Format(Resources.ResourceManager.GetString("MobileDevicesSelectedDevices", TranslationSource.Instance.CurrentCulture) + ": {0}", query.Count);
                })
                .ToProperty(this, x => x.SelectedItemsText, Resources.ResourceManager.GetString("MobileDevicesSelectedDevices", TranslationSource.Instance.CurrentCulture));
            var cleanUpSelect = selected.Connect();
            var cleanUpSelectedOperatorMPDs = selected
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _selectedOperatorMPDs, 25)
                .DisposeMany()
                .Subscribe();

            RefreshCommand = ReactiveCommand.CreateFromTask(() => _operatorMPDProvider.RefreshAsync());
            RefreshCommand.Subscribe(_ => this.Log().Debug("Refreshed Mobile Devices List"));
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading mobile devices", ex));

            NewOperatorMPDCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var editOperatorMPD = new EditOperatorMPDViewModel(HostScreen, new OperatorMPD(), _operatorMPDProvider);
                await HostScreen.Router.Navigate.Execute(editOperatorMPD);
                return editOperatorMPD;
            });
            NewOperatorMPDCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening a new mobile device", ex));

            // The edit screen gets the server's copy of the row's device.
            EditOperatorMPDCommand = ReactiveCommand.CreateFromTask(async (OperatorMPD selectedOperatorMPD) =>
            {
                var operatorMPD = await _operatorMPDProvider.GetOperatorMPDAsync(selectedOperatorMPD);
                var editOperatorMPD = new EditOperatorMPDViewModel(HostScreen, operatorMPD, _operatorMPDProvider);
                await HostScreen.Router.Navigate.Execute(editOperatorMPD);
                return editOperatorMPD;
            });
            EditOperatorMPDCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening the mobile device", ex));

            // Yields the removed device's name, or an empty string when the user declines.
            DeleteOperatorMPDCommand = ReactiveCommand.CreateFromTask(async (OperatorMPD operatorMPD) => await DeleteOperatorMPDAsync(operatorMPD));
            DeleteOperatorMPDCommand.Subscribe(result =>
            {
                if (!string.IsNullOrEmpty(result))
                {
                    var operatorName = IdentityManager.Instance.CurrentPrincipal.Identity.Name;
                    this.Log().Info($"Mobile device '{result}' was removed by operator '{operatorName}'.");
                }
                else
                {
                    this.Log().Debug("Remove mobile device was canceled.");
                }
            });
            DeleteOperatorMPDCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing mobile device", ex));

            // Enabled only while at least one device is selected.
            var canDeleteSelected = this.WhenAny(x => x.SelectedOperatorMPDs.Count, x => x.Value > 0);
            DeleteSelectedOperatorMPDsCommand = ReactiveCommand.CreateFromTask(async () => await DeleteSelectedOperatorMPDsAsync(SelectedOperatorMPDs.ToList()), canDeleteSelected);
            DeleteSelectedOperatorMPDsCommand.Subscribe(result =>
                this.Log().Info(Resources.ResourceManager.GetString("MobileDeviceDeleteConfirm", TranslationSource.Instance.CurrentCulture) + " " + string.Join(",", result)));
            DeleteSelectedOperatorMPDsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing mobile devices", ex));

            this.WhenAnyValue(x => x.AllSelected)
                .Subscribe(allSelected =>
                {
                    if (OperatorMPDs == null)
                        return;
                    foreach (var operatorMPD in OperatorMPDs)
                    {
                        operatorMPD.IsSelected = allSelected;
                    }
                });

            // The first load.
            RefreshCommand.Execute().Subscribe();

            var cleanUp = new CompositeDisposable(cleanUpOperatorMPDs, cleanUpSelect, cleanUpSelectedOperatorMPDs,
                RefreshCommand, NewOperatorMPDCommand, EditOperatorMPDCommand, DeleteOperatorMPDCommand, DeleteSelectedOperatorMPDsCommand);
            Disposing += (o, args) => cleanUp.Dispose();
        }

        /// <summary>
        /// A null or empty search matches every entry. Otherwise it is a case-insensitive substring
        /// match on Name, and entries with no Name never match.
        /// </summary>
        private Func<OperatorMPD, bool> BuildStringFilter(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
                return entry => true;

            return entry => entry.Name != null && entry.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase);
        }

        private async Task<string> DeleteOperatorMPDAsync(OperatorMPD operatorMPD)
        {
            var name = operatorMPD.Name;
            var confirm = await _confirmDelete.Handle(name);
            if (!confirm)
            {
                // An empty name tells the subscriber the delete was declined.
                return string.Empty;
            }

            await Task.Run(() => _operatorMPDProvider.DeleteOperatorMPD(operatorMPD.OperatorMPDId));
            return name;
        }

        private async Task<IEnumerable<string>> DeleteSelectedOperatorMPDsAsync(IList<OperatorMPD> operatorMPDs)
        {
            var names = operatorMPDs.Select(x => x.Name).ToList();
            var confirm = await _confirmDelete.Handle(string.Join(",", names));
            if (!confirm)
            {
                return Enumerable.Empty<string>();
            }

            var ids = operatorMPDs.Select(x => x.OperatorMPDId).ToList();
            await Task.Run(() => _operatorMPDProvider.DeleteOperatorMPDs(ids));
            return names;
        }
    }
}
