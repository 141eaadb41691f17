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
    using ReactiveUI;
    using Splat;
    using Sytaro.Client.Entities;
    using Sytaro.Core;
    using Sytaro.Core.Localization;
    using Sytaro.Core.UI;
    using Sytaro.LandeLin.Identity;
    using Sytaro.LandeLin.Providers;
    using Sytaro.Security;
    using Res = Sytaro.Core.Properties.Resources;

    /// <summary>
    /// Roles tab of an operator: the roles the operator holds, and the others that can be added.
    /// Each add or remove goes to the server at once.
    /// </summary>
    public class EditOperatorRolesViewModel : TabReactiveObject, IEditOperatorRolesViewModel
    {
        private readonly IOperatorProvider _operatorProvider;
        private readonly SourceList<string> _assignedRolesSource = new SourceList<string>();
        private readonly SourceList<SimpleKeyValuePair> _allRolesSource = new SourceList<SimpleKeyValuePair>();
        private readonly ReadOnlyObservableCollection<string> _assignedRoles;
        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _roles;
        private readonly ObservableAsPropertyHelper<bool> _isAdministratorUser;
        private SimpleKeyValuePair _selectedRole;
        private bool _hasManagementPermissions;

        public EditOperatorRolesViewModel(IScreen screen, Operator o, IOperatorProvider operatorProvider = null)
        {
            HostScreen = screen;
            Operator = o;
            _operatorProvider = operatorProvider ?? Locator.Current.GetService<IOperatorProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);
            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);

            _title = Res.ResourceManager.GetString("OperatorRoles", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { Operator.UserName, _title };

            _assignedRolesSource.Connect()
                .Sort(StringComparer.OrdinalIgnoreCase)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _assignedRoles)
                .Subscribe()
                .DisposeWith(Disposables);

            // Only the roles the operator does not hold yet can be added.
            var notAssigned = _assignedRolesSource.Connect().ToCollection()
                .Select(assigned => new Func<SimpleKeyValuePair, bool>(role => !assigned.Contains(role.Value)));
            _allRolesSource.Connect()
                .Filter(notAssigned)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _roles)
                .Subscribe()
                .DisposeWith(Disposables);

            _isAdministratorUser = _assignedRolesSource.Connect().ToCollection()
                .Select(x => x.Contains(SytaroConstants.AdminRole))
                .ToProperty(this, x => x.IsAdministratorUser, deferSubscription: false);

            AddRoleToOperator = ReactiveCommand.CreateFromTask<SimpleKeyValuePair, GenericResult>(async role =>
            {
                var result = await _operatorProvider.AddRoleAsync(Operator.OperatorUserId, role.Value);
                if (result.Succeeded)
                {
                    _assignedRolesSource.Add(role.Value);
                    SelectedRole = null;
                }
                return result;
            }, this.WhenAnyValue(x => x.HasManagementPermissions, x => x.SelectedRole, (p, r) => p && r != null));
            AddRoleToOperator.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error adding a role to the operator", ex));

            RemoveRoleFromOperator = ReactiveCommand.CreateFromTask<string, GenericResult>(async role =>
            {
                var result = await _operatorProvider.RemoveRoleAsync(Operator.OperatorUserId, role);
                if (result.Succeeded)
                {
                    _assignedRolesSource.Remove(role);
                }
                return result;
            }, canManage);
            RemoveRoleFromOperator.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing a role from the operator", ex));

            LoadRolesCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var allRoles = await _operatorProvider.GetAllRolesAsync();
                var assigned = await _operatorProvider.GetOperatorRolesAsync(Operator.OperatorUserId);
                _allRolesSource.Edit(list =>
                {
                    list.Clear();
                    list.AddRange(allRoles ?? new List<SimpleKeyValuePair>());
                });
                _assignedRolesSource.Edit(list =>
                {
                    list.Clear();
                    list.AddRange(assigned ?? new List<string>());
                });
            });
            LoadRolesCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the operator's roles", ex));
            LoadRolesCommand.Execute().Subscribe();
        }

        public Operator Operator { get; }

        public ReadOnlyObservableCollection<string> AssignedRoles => _assignedRoles;

        public ReadOnlyObservableCollection<SimpleKeyValuePair> Roles => _roles;

        public SimpleKeyValuePair SelectedRole
        {
            get => _selectedRole;
            set => this.RaiseAndSetIfChanged(ref _selectedRole, value);
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        /// <summary>
        /// True while the operator holds the administrator role, which gives every privilege
        /// whatever the other roles.
        /// </summary>
        public bool IsAdministratorUser => _isAdministratorUser.Value;

        public string AdminUserMessage => "An administrator holds every privilege, whatever other roles are assigned.";

        public ReactiveCommand<Unit, Unit> LoadRolesCommand { get; }

        public ReactiveCommand<string, GenericResult> RemoveRoleFromOperator { get; }

        public ReactiveCommand<SimpleKeyValuePair, GenericResult> AddRoleToOperator { get; }

        public string UrlPathSegment => "editoperatorroles";
    }
}
