/*
 * Drives a dialog that edits an access profile's name and organization, and then either saves the
 * profile through the access profile provider or rolls the edits back. The constructor does all
 * the wiring. It records the original values, resolves any providers not passed in and binds the
 * organization list. It also derives HasParentOrg and EnableOrganizations as reactive properties.
 * OkCommand saves the same AccessProfile instance the view edits and closes with the save result.
 * CancelCommand writes the recorded values back onto that instance and closes with null.
 */
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using Sytaro.Core.UI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using DynamicData;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditAccessProfileViewModel : CustomDialogViewModel<GenericSaveEventArgs>
    {
        private string _title;
        private string _descriptionText;
        private AccessProfile _accessProfile;

        /// <summary>
        ///     Simple Observable for whether or not to enable Organizations features
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        public bool EnableOrganizations => _enableOrganizations.Value;

        private readonly ReadOnlyObservableCollection<Organization> _availableOrganizations;
        public ReadOnlyObservableCollection<Organization> AvailableOrganizations => _availableOrganizations;

        private ObservableAsPropertyHelper<bool> _hasParentOrg;
        public bool HasParentOrg => _hasParentOrg.Value;

        /// <summary>
        /// A snapshot taken before any editing, so that CancelCommand can undo changes made
        /// directly on the shared AccessProfile instance.
        /// </summary>
        private string _originalName { get; set; }
        private Guid _originalOrganizationGuid { get; set; }


        private IAccessProfileProvider _accessProfileProvider;
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public string DescriptionText
        {
            get => _descriptionText;
            set => this.RaiseAndSetIfChanged(ref _descriptionText, value);
        }

        public AccessProfile AccessProfile
        {
            get => _accessProfile;
            set => this.RaiseAndSetIfChanged(ref _accessProfile, value);
        }

        public ReactiveCommand<Unit, Unit> CancelCommand;

        public ReactiveCommand<Unit, GenericSaveEventArgs> OkCommand { get; private set; }

        public EditAccessProfileViewModel(IScreen screen, string title = "", string descriptionText = "",
            AccessProfile accessProfile = default, IAccessProfileProvider accessProfileProvider = null,
            IOrganizationProvider organizationProvider = null)
        {
            _originalName = accessProfile.Name;
            _originalOrganizationGuid = accessProfile.OrganizationGuid;

            // Explicit arguments take precedence; otherwise the providers come from the Splat
            // service locator.
            _accessProfileProvider = accessProfileProvider ?? Locator.Current.GetService<IAccessProfileProvider>();
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();

            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

            AccessProfile = accessProfile;
            Title = title;
            DescriptionText = descriptionText;

            // Drops the all-organizations filter entry so that only real organizations can be
            // chosen. Changes are moved to the UI thread before they reach the bound collection,
            // and DisposeMany disposes items as they leave the source.
            _organizationProvider.AssignedOrganizations.Connect()
                .Filter(x => x.OrganizationGuid != Sytaro.Security.SytaroConstants.AllOrganizationFilterGuid)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _availableOrganizations)
                .DisposeMany()
                .Subscribe();

            // True only when the profile belongs to the master organization; the value is
            // re-evaluated whenever the AccessProfile or its OrganizationGuid changes.
            this.WhenAnyValue(x => x.AccessProfile.OrganizationGuid)
                .Select(x => x == _organizationProvider.GetMasterOrgGuid())
                .ToProperty(this, x => x.HasParentOrg, out _hasParentOrg);

            // Simple Observable for whether or not to enable Organizations features
            this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations)
                .ToProperty(this, x => x.EnableOrganizations, out _enableOrganizations);

            OkCommand = ReactiveCommand.CreateFromTask<Unit, GenericSaveEventArgs>(_ => _accessProfileProvider.SaveAccessProfileAsync(AccessProfile));

            // A non-default result marks the saved object as selected, and the dialog closes with
            // the result whether or not the save returned one.
            OkCommand.Subscribe(result =>
            {
                if (result != default)
                {
                    var profile = result.SavedObject as AccessProfile;
                    profile.IsSelected = true;
                }

                Close(result);
            });

            OkCommand.ThrownExceptions.Subscribe(ex =>
            {
                throw ex;
            });

            CancelCommand = ReactiveCommand.Create<Unit, Unit>(_ =>
            {
                // Restores the values captured in the constructor, since the edits went straight
                // into this same profile object.
                AccessProfile.Name = _originalName;
                AccessProfile.OrganizationGuid = _originalOrganizationGuid;

                Close(null);

                return Unit.Default;
            });

            CancelCommand.Subscribe();
        }
    }
}
