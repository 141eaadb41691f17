namespace Sytaro.LandeLin.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using DynamicData;
    using DynamicData.Binding;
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
    /// Organizations tab of an operator: the organizations the operator is assigned to directly,
    /// and the others it can be added to. Each add or remove goes to the server at once.
    /// </summary>
    public class EditOperatorOrganizationsViewModel : TabReactiveObject, IRoutableViewModel, IEnableLogger
    {
        private readonly IOrganizationProvider _organizationProvider;
        private readonly SourceCache<Organization, Guid> _assignedSource = new SourceCache<Organization, Guid>(x => x.OrganizationGuid);
        private readonly ReadOnlyObservableCollection<Organization> _assignedOrganizations;
        private readonly ReadOnlyObservableCollection<Organization> _organizations;
        private Organization _selectedOrganization;
        private bool _hasManagementPermissions;

        public EditOperatorOrganizationsViewModel(IScreen screen, Operator o, IOperatorProvider operatorProvider = null, IOrganizationProvider organizationProvider = null)
        {
            HostScreen = screen;
            Operator = o;
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.OperatorModuleManage.Type);

            _title = Res.ResourceManager.GetString("Organizations", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { Operator.UserName, _title };

            _assignedSource.Connect()
                .Sort(SortExpressionComparer<Organization>.Ascending(x => x.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _assignedOrganizations)
                .Subscribe()
                .DisposeWith(Disposables);

            // Only the organizations the operator is not assigned to yet can be added; the "all
            // organizations" filter entry is no organization.
            var notAssigned = _assignedSource.Connect().ToCollection()
                .Select(assigned => new Func<Organization, bool>(org => org.OrganizationGuid != SytaroConstants.AllOrganizationFilterGuid && !org.DeleteFlag
                    && assigned.All(x => x.OrganizationGuid != org.OrganizationGuid)));
            _organizationProvider.All.Connect()
                .Filter(notAssigned)
                .Sort(SortExpressionComparer<Organization>.Ascending(x => x.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _organizations)
                .Subscribe()
                .DisposeWith(Disposables);

            AddOrganizationToOperator = ReactiveCommand.CreateFromTask<Organization, GenericResult>(async organization =>
            {
                var result = await _organizationProvider.AddOperatorToOrganizationAsync(Operator.OperatorUserId, organization.OrganizationGuid);
                if (result.Succeeded)
                {
                    _assignedSource.AddOrUpdate(organization);
                    SelectedOrganization = null;
                }
                return result;
            }, this.WhenAnyValue(x => x.HasManagementPermissions, x => x.SelectedOrganization, (p, org) => p && org != null));
            AddOrganizationToOperator.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error adding the operator to an organization", ex));

            RemoveOrganizationFromOperator = ReactiveCommand.CreateFromTask<Organization, GenericResult>(async organization =>
            {
                var result = await _organizationProvider.RemoveOperatorFromOrganizationAsync(Operator.OperatorUserId, organization.OrganizationGuid);
                if (result.Succeeded)
                {
                    _assignedSource.Remove(organization.OrganizationGuid);
                }
                return result;
            }, this.WhenAnyValue(x => x.HasManagementPermissions));
            RemoveOrganizationFromOperator.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing the operator from an organization", ex));

            LoadOrganizationsCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var assigned = await _organizationProvider.GetOperatorsDirectAssignedOrganizationsAsync(Operator.OperatorUserId);
                _assignedSource.Edit(cache =>
                {
                    cache.Clear();
                    cache.AddOrUpdate(assigned ?? Enumerable.Empty<Organization>());
                });
            });
            LoadOrganizationsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the operator's organizations", ex));
            LoadOrganizationsCommand.Execute().Subscribe();
        }

        public Operator Operator { get; }

        public ReadOnlyObservableCollection<Organization> AssignedOrganizations => _assignedOrganizations;

        public ReadOnlyObservableCollection<Organization> Organizations => _organizations;

        public Organization SelectedOrganization
        {
            get => _selectedOrganization;
            set => this.RaiseAndSetIfChanged(ref _selectedOrganization, value);
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReactiveCommand<Unit, Unit> LoadOrganizationsCommand { get; }

        public ReactiveCommand<Organization, GenericResult> AddOrganizationToOperator { get; }

        public ReactiveCommand<Organization, GenericResult> RemoveOrganizationFromOperator { get; }

        public string UrlPathSegment => "editoperatororganizations";
    }
}
