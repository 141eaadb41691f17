namespace Sytaro.LandeLin.ViewModels
{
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
    using Sytaro.LandeLin.Identity;
    using Sytaro.LandeLin.Providers;
    using Sytaro.Security;
    using Sytaro.Client.Entities;
    using Sytaro.LandeLin.Support;
    using Res = Sytaro.Core.Properties.Resources;
    using Sytaro.Core.Localization;

    /// <summary>
    /// Lists operators sorted by user name, filtered by the search text, tracks the selection, and
    /// registers, opens and removes operators.
    /// </summary>
    public class ManageOperatorsViewModel : DisposableReactiveObject, IManageOperatorsViewModel, IActivatableViewModel
    {
        private IOperatorProvider _operatorProvider;
        private readonly Interaction<string, bool> _confirmRemove;
        private HeaderViewModel _header;
        private readonly ReadOnlyObservableCollection<Operator> _operators;
        private readonly ReadOnlyObservableCollection<Operator> _selectedOperators;
        private readonly SelectionController<Operator> _selectionController = new SelectionController<Operator>();
        private string _searchText;
        private bool _hasManagementPermissions = false;

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public string Title => Res.ResourceManager.GetString("Operators", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string>() { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public IAttachedSelector Selector => _selectionController;

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public ReadOnlyObservableCollection<Operator> Operators => _operators;

        public ReadOnlyObservableCollection<Operator> SelectedOperators => _selectedOperators;

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> NewOperatorCommand { get; }
        public ReactiveCommand<Operator, Unit> EditOperatorCommand { get; }
        public ReactiveCommand<Operator, string> RemoveOperatorCommand { get; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }

        public ManageOperatorsViewModel(
            IScreen screen,
            IOperatorProvider operatorProvider = null,
            string navigationSource = "Admin")
        {
            // When the operator module is disabled the constructor stops here, as on the role
            // screen.
            var permissionService = Locator.Current.GetService<IPermissionService>();
            if (!permissionService.CheckPermission(helper => helper.OperatorModuleEnabled))
            {
                return;
            }

            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);
            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);

            HostScreen = screen;
            _operatorProvider = operatorProvider ?? Locator.Current.GetService<IOperatorProvider>();
            _confirmRemove = new Interaction<string, bool>();

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = Res.ResourceManager.GetString(navigationSource, TranslationSource.Instance.CurrentCulture) ?? navigationSource
            };

            // An empty search shows every operator; otherwise the user name, first name, last
            // name or e-mail must contain the text, ignoring case.
            var filter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(BuildFilter);

            _operatorProvider.All
                .Connect()
                .Filter(filter)
                .Sort(SortExpressionComparer<Operator>.Ascending(t => t.UserName ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _operators, 25, true)
                .Subscribe()
                .DisposeWith(Disposables);

            _selectionController.SelectedItems
                .Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _selectedOperators, 25)
                .Subscribe()
                .DisposeWith(Disposables);

            // A new operator opens the registration page of the operator editor.
            NewOperatorCommand = ReactiveCommand.Create(() =>
            {
                var newOperator = new Operator { IsNew = true };
                HostScreen.Router.Navigate.Execute(new EditOperatorViewModel(HostScreen, newOperator, _operatorProvider));
            }, canManage);

            EditOperatorCommand = ReactiveCommand.Create<Operator>(o =>
            {
                if (o != null)
                {
                    o.IsNew = false;
                    HostScreen.Router.Navigate.Execute(new EditOperatorViewModel(HostScreen, o, _operatorProvider));
                }
            });

            RefreshCommand = ReactiveCommand.CreateFromTask(_ => _operatorProvider.RefreshAsync());
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Refresh failed on Manage Operators", ex));

            RemoveOperatorCommand = ReactiveCommand.CreateFromTask<Operator, string>(RemoveOperatorAsync, canManage);
            RemoveOperatorCommand.Where(x => !string.IsNullOrEmpty(x)).Subscribe(name =>
            {
                this.Log().Info($"Operator '{name}' was removed by operator '{IdentityManager.Instance.CurrentPrincipal.Identity.Name}'.");
            });
            RemoveOperatorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error on delete operator", ex));

            DeselectAll = ReactiveCommand.Create(() => _selectionController.Clear());

            // The list is loaded each time the screen is shown.
            this.WhenActivated((CompositeDisposable d) =>
            {
                RefreshCommand.Execute().Subscribe().DisposeWith(d);
            });
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "manageoperators";

        ViewModelActivator IActivatableViewModel.Activator { get; } = new ViewModelActivator();

        /// <summary>
        /// Asks for confirmation with the operator's user name and removes the operator after a
        /// yes. Returns the user name when it was removed, otherwise an empty string.
        /// </summary>
        public async Task<string> RemoveOperatorAsync(Operator o)
        {
            var confirmed = await _confirmRemove.Handle(o.UserName);
            if (!confirmed)
            {
                return string.Empty;
            }

            await Task.Run(() => _operatorProvider.Remove(o.OperatorUserId));
            return o.UserName;
        }

        private static Func<Operator, bool> BuildFilter(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
                return o => true;

            return o => new[] { o.UserName, o.FirstName, o.LastName, o.Email }
                .Any(x => x != null && x.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
