using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The organizations list (shown when the licence enables organizations): searched by name, a
    /// new organization or a listed one opens in the organization editor.
    /// </summary>
    public class ManageOrganizationViewModel : ReactiveObject, IDisposableRoutableViewModel, IContainsHeader, IActivatableViewModel
    {
        private readonly IOrganizationProvider _organizationProvider;
        private readonly CompositeDisposable _cleanUp = new CompositeDisposable();
        private readonly ReadOnlyObservableCollection<Organization> _organizations;
        private readonly Interaction<string, bool> _confirmRemove = new Interaction<string, bool>();
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        private HeaderViewModel _header;
        private string _searchText;

        public string Title => Resources.ResourceManager.GetString("Organizations", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReadOnlyObservableCollection<Organization> Organizations => _organizations;

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool HasManagementPermissions { get; }

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> NewOrganizationCommand { get; }
        public ReactiveCommand<Organization, Unit> EditOrganizationCommand { get; }
        public ReactiveCommand<Organization, string> RemoveOrganizationCommand { get; }

        public ManageOrganizationViewModel(IScreen screen, IOrganizationProvider organizationProvider = null, string navigationSource = "Admin")
        {
            HostScreen = screen;
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.OrganizationModuleManage.Type);
            var canManage = Observable.Return(HasManagementPermissions);

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = navigationSource
            };

            var filterByText = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(text => new Func<Organization, bool>(o => string.IsNullOrWhiteSpace(text)
                    || (o.Name != null && o.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)));

            _organizationProvider.All.Connect()
                .Filter(filterByText)
                .Sort(SortExpressionComparer<Organization>.Ascending(o => o.Level).ThenByAscending(o => o.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _organizations)
                .Subscribe()
                .DisposeWith(_cleanUp);

            RefreshCommand = ReactiveCommand.CreateFromTask(() => _organizationProvider.RefreshAsync());
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading organizations", ex));

            NewOrganizationCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await HostScreen.Router.Navigate.Execute(new EditOrganizationViewModel(HostScreen, new Organization(), HasManagementPermissions, _organizationProvider));
            }, canManage);
            NewOrganizationCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening a new organization", ex));

            EditOrganizationCommand = ReactiveCommand.CreateFromTask<Organization>(async organization =>
            {
                await HostScreen.Router.Navigate.Execute(new EditOrganizationViewModel(HostScreen, organization, HasManagementPermissions, _organizationProvider));
            });
            EditOrganizationCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening organization", ex));

            // The master organization holds everything else and is never removed.
            RemoveOrganizationCommand = ReactiveCommand.CreateFromTask<Organization, string>(async organization =>
            {
                if (organization.IsMaster || !await _confirmRemove.Handle(organization.Name))
                    return null;
                await Task.Run(() => _organizationProvider.Remove(organization.OrganizationGuid));
                return organization.Name;
            }, canManage);
            RemoveOrganizationCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing organization", ex));

            this.WhenActivated((CompositeDisposable d) =>
            {
                RefreshCommand.Execute().Subscribe().DisposeWith(d);
            });
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "manageorganizations";

        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;

        public void Dispose()
        {
            _cleanUp.Dispose();
        }
    }
}
