/*
 * A tab view model for editing a door group's general settings. The constructor takes providers
 * from its arguments or the Splat locator, builds the breadcrumbs, binds the assigned
 * organizations, and derives read-only flags from DoorGroup, the permissions and the client state.
 * SaveCommand saves the current DoorGroup. On a result carrying a saved object, it replaces
 * DoorGroup, awaits the SaveConfirmation interaction and, for a newly created group, swaps the top
 * navigation entry for a fresh EditDoorGroupViewModel. Save errors are only logged.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Properties = Sytaro.Core.Properties;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditDoorGroupGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEditDoorGroupGeneralViewModel, IActivatableViewModel
    {
        #region Private Members

        readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        private IDoorGroupProvider _doorGroupProvider;
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;
        private readonly ReactiveUI.Interaction<string, bool> _saveConfirmation;
        private DoorGroup _doorGroup;
        private readonly ReadOnlyObservableCollection<Organization> _availableOrganizations;
        private ObservableAsPropertyHelper<bool> _hasParentOrg;
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        private readonly ObservableAsPropertyHelper<bool> _isEditable;
        #endregion
        #region Public Methods
        public EditDoorGroupGeneralViewModel(IScreen screen, DoorGroup doorGroup, bool hasManagementPermissions, IDoorGroupProvider doorGroupProvider = null,
            IOrganizationProvider organizationProvider = null)
        {
            HostScreen = screen;
            HasManagementPermissions = hasManagementPermissions;
            _doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            // DoorGroup is assigned before the WhenAnyValue pipelines below are built, so their
            // first values come from the passed group.
            DoorGroup = doorGroup;

            _title = Properties.Resources.General;

            string doorgroupName = "";

            // A null group and a group with id 0 are handled alike: the breadcrumb shows the
            // generic door groups label instead of a name.
            if (doorGroup != null && doorGroup.DoorGroupId != 0)
                doorgroupName = DoorGroup.DoorGroupName;
            else
                doorgroupName = Properties.Resources.DoorGroupsBreadcrumb;

            Breadcrumbs = new List<string>(2) { doorgroupName, _title };

            // The all-organizations entry is filtered out so it cannot be chosen. ObserveOn comes
            // before Bind so the bound collection only changes on the UI thread.
            _organizationProvider.AssignedOrganizations.Connect()
             .Filter(x => x.OrganizationGuid != Sytaro.Security.SytaroConstants.AllOrganizationFilterGuid)
             .ObserveOn(RxApp.MainThreadScheduler)
             .Bind(out _availableOrganizations)
             .DisposeMany()
             .Subscribe();

            // The nested property path fires again both when DoorGroup is replaced and when its
            // OrganizationGuid changes. GetMasterOrgGuid is called again on each change.
            this.WhenAnyValue(x => x.DoorGroup.OrganizationGuid)
                .Select(x => x == _organizationProvider.GetMasterOrgGuid())
                .ToProperty(this, x => x.HasParentOrg, out _hasParentOrg);

            this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations)
                .ToProperty(this, x => x.EnableOrganizations, out _enableOrganizations);

            // IsEditable is true only with permissions on a non-default group. For example,
            // permissions true and IsDefault true give false.
            this.WhenAnyValue(x => x.HasManagementPermissions, x => x.DoorGroup.IsDefault, (p, d) => p && !d)
                .ToProperty(this, x => x.IsEditable, out _isEditable);

            // Save is enabled only when an organization is set and the user has permissions. For
            // example, Guid.Empty with permissions true keeps it disabled. IsDefault plays no part
            // here.
            var canSave = this.WhenAnyValue(x => x.DoorGroup.OrganizationGuid, x => x.HasManagementPermissions,
               (x, y) => x != Guid.Empty && y);

            _saveConfirmation = new Interaction<string, bool>();

            // The lambda reads DoorGroup when the command executes, so it saves whatever group is
            // current then.
            SaveCommand = ReactiveCommand.CreateFromTask((System.Threading.CancellationToken x) => _doorGroupProvider.SaveDoorGroupAsync(DoorGroup), canSave);

            SaveCommand.Subscribe(async result =>
            {
                //set the door group in case this save creates a new door group
                if (result != null && result.SavedObject != null)
                {
                    // The `as` cast yields null if SavedObject is not a DoorGroup. DoorGroup is
                    // replaced before the confirmation so bindings already show the saved object.
                    DoorGroup = result.SavedObject as DoorGroup;

                    await _saveConfirmation.Handle(string.Format(Properties.Resources.DoorGroupSaveConfirm));

                    if (result.IsNew)
                    {
                        // The top navigation entry is removed first, so the rebuilt editor
                        // replaces it instead of stacking on it. _doorGroup now holds the saved
                        // group, and it opens on tab 0.
                        HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                        await HostScreen.Router.Navigate.Execute(new EditDoorGroupViewModel(HostScreen, _doorGroup, HasManagementPermissions, _doorGroupProvider, 0));
                    }
                }
            });

            // Exceptions from SaveDoorGroupAsync arrive here instead of propagating through the
            // command; they are only written to the log.
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error Saving Door Group", ex);
            });

            // The header's Save button uses SaveCommand, so its enabled state follows canSave.
            HeaderCommands = new List<CommandWrapper>()
            {
                new CommandWrapper { Content = Properties.Resources.Save, Command = SaveCommand }
            };

            var _settingsProvider = Locator.Current.GetService<ISettingsProvider>();

            // A lambda is passed instead of the current value, so the registration sees DoorGroup
            // after any later replacement by a save.
            CustomFieldsRefreshRegistration.Register(this, this, _settingsProvider, () => DoorGroup);
        }
        #endregion

        #region Public Properties
        public ReactiveUI.Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public DoorGroup DoorGroup
        {
            get { return _doorGroup; }
            set { this.RaiseAndSetIfChanged(ref _doorGroup, value); }
        }

        public ReadOnlyObservableCollection<Organization> AvailableOrganizations => _availableOrganizations;
        public bool HasParentOrg => _hasParentOrg.Value;
        public bool EnableOrganizations => _enableOrganizations.Value;
        public bool IsEditable => _isEditable.Value;

        private bool _hasManagementPermissions = false;
        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            // The private setter means the permission flag is fixed once the constructor sets it.
            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }
        #endregion

        #region IScreen and IRoutableViewModel Implementations
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "editdoorgroupgeneral";
        public ViewModelActivator Activator => _viewModelActivator;
        #endregion
    }
}
