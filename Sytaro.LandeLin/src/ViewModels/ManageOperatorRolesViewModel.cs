/*
 * Lists operator roles sorted by name for binding, tracks which ones are selected, and offers
 * commands to create, edit, refresh and remove roles. Creating and editing navigate the host
 * screen's router to an EditOperatorRoleViewModel. Removal asks the view through the ConfirmRemove
 * interaction, then strips the role from every operator before deleting it from the role provider.
 * The constructor first checks that the operator module is enabled and, if not, returns before any
 * collection, provider or command is set, leaving them null. The current principal's management
 * claim decides whether creating and removing are allowed.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Threading.Tasks;
    using System.Threading.Tasks;

    using DynamicData;
    using DynamicData.Binding;
    using NLog;
    using ReactiveUI;
    using Splat;
    using Sytaro.LandeLin.Identity;
    using Sytaro.LandeLin.Providers;
    using Sytaro.Security;
    using Sytaro.Core;
    using Sytaro.Core.UI;
    using Sytaro.Client.Entities;
    using Sytaro.LandeLin.Support;
    using Res = Sytaro.Core.Properties.Resources;
    using Sytaro.Core.Localization;
    using System.Reactive.Subjects;

    public class ManageOperatorRolesViewModel : DisposableReactiveObject, IManageOperatorRolesViewModel, IActivatableViewModel
    {
        private IOperatorRoleProvider _operatorRoleProvider;
        private IOperatorProvider _operatorProvider;
        private readonly Interaction<string, bool> _confirmRemove;
        private HeaderViewModel _header;
        private readonly ReadOnlyObservableCollection<OperatorRole> _operatorRoles;
        private readonly ReadOnlyObservableCollection<OperatorRole> _selectedOperatorRoles;
        /// <summary>
        /// Holds the selection the view attaches through Selector; its SelectedItems feed
        /// SelectedOperatorRoles.
        /// </summary>
        private readonly SelectionController<OperatorRole> _selectionController = new SelectionController<OperatorRole>();
        private readonly CompositeDisposable _cleanUp;
        private bool _allSelected;
        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public string Title
        {
            get => Res.ResourceManager.GetString("OperatorRoles", TranslationSource.Instance.CurrentCulture);
        }

        public IEnumerable<string> Breadcrumbs
        {
            get
            {
                return new List<string>()
                {
                    Title
                };
            }
        }

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReadOnlyObservableCollection<OperatorRole> OperatorRoles => _operatorRoles;

        public ReadOnlyObservableCollection<OperatorRole> SelectedOperatorRoles => _selectedOperatorRoles;

        public IAttachedSelector Selector
        {
            get => _selectionController;
        }

        bool _hasManagementPermissions = false;
        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> NewOperatorRoleCommand { get; private set; }
        public ReactiveCommand<OperatorRole, Unit> EditOperatorRoleCommand { get; private set; }
        public ReactiveCommand<OperatorRole, string> RemoveOperatorRoleCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }

        /// <summary>
        /// Creates an instance with no collections, providers or commands; all of those stay null.
        /// </summary>
        public ManageOperatorRolesViewModel() { }

        public ManageOperatorRolesViewModel(
            IScreen screen,
            IOperatorRoleProvider operatorRoleProvider = null,
            string navigationSource = "Admin")
        {
            var _permissionService = Locator.Current.GetService<IPermissionService>();
            if (!_permissionService.CheckPermission(helper => helper.OperatorModuleEnabled))
            {
                return;
            }

            // Read once here; nothing else in this class sets HasManagementPermissions, so later
            // claim changes are not picked up.
            bool permission = IdentityExtensions.HasClaim(IdentityManager.Instance.CurrentPrincipal, SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);
            HasManagementPermissions = permission;

            // Gates NewOperatorRoleCommand and RemoveOperatorRoleCommand; EditOperatorRoleCommand
            // takes no such condition.
            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);

            navigationSource = Res.ResourceManager.GetString("Admin", TranslationSource.Instance.CurrentCulture);
            _cleanUp = new CompositeDisposable();

            HostScreen = screen;
            _operatorRoleProvider = operatorRoleProvider ?? Locator.Current.GetService<IOperatorRoleProvider>();
            _operatorProvider = Locator.Current.GetService<IOperatorProvider>();
            _confirmRemove = new Interaction<string, bool>();

            Header = new HeaderViewModel(screen);
            Header.Breadcrumbs = Breadcrumbs;
            Header.BackText = navigationSource;

            /* Setup the observable cache that provides the queryable, sortable, bindable collection */

            var operatorRoleChangeSet = _operatorRoleProvider.All
                .Connect()
                .Sort(SortExpressionComparer<OperatorRole>.Ascending(t => t.Name), SortOptimisations.None, 100);

            // The provider's role cache is sorted ascending by Name, sending a reset instead of
            // single changes when a batch exceeds 100. The result is marshalled to the UI thread
            // and bound into OperatorRoles, resetting above 25 changes and using replace for
            // updates.
            operatorRoleChangeSet
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _operatorRoles, 25, true)
                .DisposeMany()
                .Subscribe();

            // Publish lets the selection change set be shared; Connect starts the source at once,
            // and disposing its returned handle ends that connection.
            var selectedChangeSet = _selectionController.SelectedItems.Connect().Publish();

            var selectedCollectionCleanUp = selectedChangeSet.Connect();

            var selectedOperatorRoleSubscriber = selectedChangeSet
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _selectedOperatorRoles, 25)
                .DisposeMany()
                .Subscribe();

            // Builds a fresh role flagged IsNew and navigates to its editor; nothing is added to
            // the provider here.
            NewOperatorRoleCommand = ReactiveCommand.Create(() =>
            {
                OperatorRole newOperator = new OperatorRole();
                newOperator.IsNew = true;

                var newOperatorRole = new EditOperatorRoleViewModel(HostScreen, newOperator, _operatorRoleProvider);
                HostScreen.Router.Navigate.Execute(newOperatorRole);
                return Unit.Default;
            }, canManage);


            EditOperatorRoleCommand = ReactiveCommand.Create<OperatorRole, Unit>(param =>
            {
                // A null argument fails the type pattern, so the command then does nothing; an
                // existing role is flagged as not new before its editor opens.
                if (param is OperatorRole o)
                {
                    o.IsNew = false;
                    var operatorRole = new EditOperatorRoleViewModel(HostScreen, o, _operatorRoleProvider);
                    HostScreen.Router.Navigate.Execute(operatorRole);
                }
                return Unit.Default;
            });

            RefreshCommand = ReactiveCommand.CreateFromTask(_ => _operatorRoleProvider.RefreshAsync());
            RefreshCommand.Subscribe(_ =>
            {
                this.Log().Debug("Refreshed Operator Role List");
                // GC.GetTotalMemory(true) forces a full collection before measuring, so each
                // successful refresh also pays for a garbage collection.
                this.Log().Debug("===User: Total Memory after RefreshCommand " + GC.GetTotalMemory(true));
            });
            RefreshCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().DebugException("Refresh failed on Manage Operator Roles", ex);
            });

            RemoveOperatorRoleCommand = ReactiveCommand.CreateFromTask<OperatorRole, string>(async o => await RemoveOperatorRoleAsync(o), canManage);

            // A non-empty result is logged as a removal together with the current principal's
            // name; an empty one is logged as cancelled.
            RemoveOperatorRoleCommand.Subscribe(result =>
            {
                if (!string.IsNullOrEmpty(result))
                {
                    var whoAmI = IdentityManager.Instance.CurrentPrincipal.Identity.Name;

                    this.Log().Info($"Operator Role'{result}' was removed by operator '{whoAmI}'.");
                }
                else
                {
                    this.Log().Debug("Remove user was canceled'.");
                }
            });

            RemoveOperatorRoleCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error on delete user", ex);
            });

            // Selects or clears every role. All keeps iterating because the assignment yields
            // true, and Any keeps iterating because it yields false, so both lambdas touch every
            // item. An empty or not yet bound list is skipped.
            this.WhenAnyValue(x => x.AllSelected).Subscribe(selected =>
            {
                if (OperatorRoles != null && OperatorRoles.Count > 0)
                {
                    if (selected)
                    {
                        OperatorRoles.All(x => x.IsSelected = true);
                    }
                    else
                    {
                        OperatorRoles?.Any(x => x.IsSelected = false);
                    }
                }
            });

            // Clears IsSelected on each role with the same Any technique, run on a thread-pool
            // task through Task.Run.
            DeselectAll = ReactiveCommand.CreateFromTask(_ => Task.Run(() =>
            {
                if (OperatorRoles != null)
                {
                    OperatorRoles.Any(x => x.IsSelected = false);
                }
                return Unit.Default;
            }));
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            //Navigate to Manage Roles
            get => "manageoperatorroles";
        }

        /// <summary>
        /// Asks the view to confirm, using the role's name as the prompt. On confirmation, it walks
        /// each operator in the provider's cache, fetches that operator's roles one operator at a
        /// time, and removes any whose value equals the role's name; only then does it remove the
        /// role itself by id. The name is returned whether or not removal was confirmed.
        /// </summary>
        public async Task<string> RemoveOperatorRoleAsync(OperatorRole o)
        {
            var result = $"{o.Name}";
            bool removeConfirmation = await _confirmRemove.Handle(result);

            if (removeConfirmation)
            {
                var operators = _operatorProvider.All;
                foreach (var item in operators.Items)
                {
                    var operatorRoles = await _operatorProvider.GetOperatorRolesAsync(item.OperatorUserId);

                    foreach (var role in operatorRoles)
                    {
                        // Operator roles are matched against the role's Name, not its id.
                        if (role.Equals(o.Name))
                        {
                            await _operatorProvider.RemoveRoleAsync(item.OperatorUserId, role);
                        }
                    }
                }

                // Removal from the role cache comes after every operator has been updated, so an
                // exception while updating operators leaves the role in place.
                _operatorRoleProvider.Remove(o.OperatorRoleId);
            }

            return result;
        }

        /// <summary>
        /// Explicit implementation of ReactiveUI's activation hook; a new activator is created for
        /// each instance.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator { get; } = new ViewModelActivator();

        private IDisposable Dispose()
        {
            return Disposable.Create(() =>
            {
                OnDispose();
            });
        }

        private void OnDispose()
        {
        }
    }
}
