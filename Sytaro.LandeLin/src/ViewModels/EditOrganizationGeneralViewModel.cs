using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// General tab of an organization: name, external id, notes and custom fields, saved through
    /// the Save header command.
    /// </summary>
    public class EditOrganizationGeneralViewModel : TabReactiveObject, IRoutableViewModel, IActivatableViewModel
    {
        private readonly IOrganizationProvider _organizationProvider;
        private readonly Interaction<string, bool> _saveConfirmation = new Interaction<string, bool>();
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        private Organization _organization;
        private bool _hasManagementPermissions;

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public Organization Organization
        {
            get => _organization;
            set => this.RaiseAndSetIfChanged(ref _organization, value);
        }

        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }

        public EditOrganizationGeneralViewModel(IScreen screen, Organization organization, bool hasManagementPermissions, IOrganizationProvider organizationProvider = null)
        {
            HostScreen = screen;
            HasManagementPermissions = hasManagementPermissions;
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
            Organization = organization;

            _title = Resources.General;
            var pageTitle = organization.OrganizationId != 0 ? organization.Name : Resources.ResourceManager.GetString("OrganizationsBreadcrumb", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { pageTitle, _title };

            // An organization needs a name, and saving needs the manage permission.
            var canSave = this.WhenAnyValue(x => x.Organization.Name, x => x.HasManagementPermissions, (name, perm) => perm && !string.IsNullOrWhiteSpace(name));
            SaveCommand = ReactiveCommand.CreateFromTask(() => _organizationProvider.SaveOrganizationAsync(Organization), canSave);

            SaveCommand.Subscribe(async result =>
            {
                if (result?.SavedObject is Organization saved)
                {
                    Organization = saved;
                    await _saveConfirmation.Handle(Resources.ResourceManager.GetString("OrganizationSaveConfirm", TranslationSource.Instance.CurrentCulture));
                    // A new organization reopens in an editor of the saved one.
                    if (result.IsNew)
                    {
                        HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                        await HostScreen.Router.Navigate.Execute(new EditOrganizationViewModel(HostScreen, saved, HasManagementPermissions, _organizationProvider));
                    }
                }
            });
            SaveCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error saving organization", ex));

            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper
                {
                    Content = Resources.Save,
                    Command = SaveCommand,
                }
            };

            Support.CustomFieldsRefreshRegistration.Register(this, this, Locator.Current.GetService<ISettingsProvider>(), () => Organization);
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "editorganizationgeneral";

        public ViewModelActivator Activator => _viewModelActivator;
    }
}
