/*
 * A ReactiveUI view model for a door group matrix screen. Its constructor resolves providers from
 * the Splat locator and mirrors two client-state values, the organizations flag and the selected
 * organization GUID, into read-only properties. It also binds the door group and door caches into
 * collections sorted by name and updated on the main thread. A refresh command reloads door groups
 * and posts a localized status message to the shell view model on success or failure.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Serilog;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Windows.Controls;

namespace Sytaro.LandeLin.ViewModels
{
    public class DoorGroupMatrixViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger, IDisposable
    {
        #region Fields

        private IDoorGroupProvider _doorGroupProvider;
        private IDoorProvider _doorProvider;
        private IClientStateProvider _clientStateProvider;
        private IOrganizationProvider _organizationProvider;
        private HeaderViewModel _header;
        /// <summary>
        /// Filled by Bind in the constructor; it reflects the provider's door group cache sorted by
        /// name.
        /// </summary>
        private readonly ReadOnlyObservableCollection<DoorGroup> _allDoorGroups;
        private readonly ReadOnlyObservableCollection<SimpleDoor> _allDoors;
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        /// <summary>
        /// Backs SelectedOrgGuid; values arrive on the main thread scheduler before reaching the
        /// property.
        /// </summary>
        private readonly ObservableAsPropertyHelper<Guid> _selectedOrgGuid;
        #endregion

        #region Properties
        public string Title
        {
            get { return "Door Group Matrix (BETA)"; }
        }
        public IEnumerable<string> Breadcrumbs
        {
            // A new list is built on each call and holds only the title; the constructor hands it
            // to the header as its breadcrumbs.
            get { return new List<string>() { Title }; }
        }
        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }
        public ReadOnlyObservableCollection<DoorGroup> AllDoorGroups => _allDoorGroups;
        public ReadOnlyObservableCollection<SimpleDoor> AllDoors => _allDoors;
        public bool EnableOrganizations => _enableOrganizations.Value;
        public Guid SelectedOrgGuid => _selectedOrgGuid.Value;
        #endregion

        #region Interface Implementation

        //IScreen
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "doorgroupmatrix";

        #endregion

        /// <summary>
        /// This field initializer runs before the constructor body, so the shell view model is
        /// resolved when the view model is created.
        /// </summary>
        private ShellViewModel _shellViewModel =
             Splat.Locator.Current.GetService<ShellViewModel>();

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> RefreshCommand { get; set; }

        public DoorGroupMatrixViewModel(
            IScreen screen,
            IDoorGroupProvider doorGroupProvider = null,
            string navigationSource = "Door Groups"
        )
        {
            // The navigationSource argument is overwritten with the localized "Access" string, so
            // the value passed in never reaches the header.
            navigationSource = Core.Properties.Resources.ResourceManager.GetString("Access", Core.Localization.TranslationSource.Instance.CurrentCulture);
            HostScreen = screen;
            Header = new HeaderViewModel(screen);
            Header.Breadcrumbs = Breadcrumbs;
            Header.BackText = navigationSource;

            // An injected door group provider takes precedence; the other providers always come
            // from the locator.
            _doorGroupProvider = doorGroupProvider ?? Splat.Locator.Current.GetService<IDoorGroupProvider>();
            _doorProvider = Splat.Locator.Current.GetService<IDoorProvider>();
            _clientStateProvider = Splat.Locator.Current.GetService<IClientStateProvider>();
            _organizationProvider = Splat.Locator.Current.GetService<IOrganizationProvider>();
            _enableOrganizations = this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations).ToProperty(this, x => x.EnableOrganizations);

            this
                .WhenAnyValue(x => x._clientStateProvider.SelectedOrganizationGuid)
                .ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, x => x.SelectedOrgGuid, out _selectedOrgGuid);

            // Each Connect yields change sets from a provider cache, which the pipelines below
            // turn into the bound collections.
            var groupsObs = _doorGroupProvider.All.Connect();
            var doorsObs = _doorProvider.All.Connect();

            // Null names sort as empty strings, so a group without a name comes before one named
            // "Lobby".
            groupsObs.Sort(
                SortExpressionComparer<DoorGroup>
                    .Ascending(t => t.DoorGroupName ?? "")
               )
               .ObserveOn(RxApp.MainThreadScheduler)
               .Bind(out _allDoorGroups)
               .DisposeMany()
               .Subscribe();

            doorsObs.Sort(
                SortExpressionComparer<SimpleDoor>
                    .Ascending(t => t.Name ?? "")
               )
               .ObserveOn(RxApp.MainThreadScheduler)
               .Bind(out _allDoors)
               .DisposeMany()
               .Subscribe();

            // create command to refresh
            RefreshCommand = ReactiveCommand.CreateFromTask(
                (_) => {
                    // Only door groups are refreshed here; the door list changes only when the
                    // door provider's cache changes.
                    return _doorGroupProvider.RefreshAsync();
                }
            );

            // notify when we are done loading
            RefreshCommand.Subscribe(result => {
                // Runs after each successful refresh and sets the shell status to the localized
                // "Loaded" text.
                _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Loaded", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            });

            // handle exceptions
            RefreshCommand.ThrownExceptions.Subscribe(ex => {
                // Failures from RefreshAsync arrive here instead of faulting the command; they are
                // logged and the shell shows a localized error status.
                this.Log().ErrorException("Error refreshing door groups", ex);
                _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorGroupsErrorRefreshing", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            });

        }

        public void Dispose()
        {
        }
    }
}
