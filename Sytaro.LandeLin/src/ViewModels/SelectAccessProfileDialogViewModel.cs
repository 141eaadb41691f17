/*
 * Shows a dialog that lists the access profiles an organization can see, sorted by name, and
 * returns the one the user picks. The constructor gets the organization and access-profile
 * providers from Splat's locator. It binds a filtered, sorted view of the provider's cache into
 * AccessProfiles on the main thread, then builds the OK and Cancel commands. OK is enabled only
 * while SelectedAccessProfile is non-null and closes with that profile. Cancel closes with null.
 */
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using DynamicData;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.ViewModels
{
    public class SelectAccessProfileDialogViewModel : CustomDialogViewModel<AccessProfile>, IRoutableViewModel
    {
        public ReactiveCommand<Unit, Unit> CancelCommand;

        private AccessProfile _selectedAccessProfile;
        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<AccessProfile>> LoadAccessProfilesCommand { get; protected set; }

        public AccessProfile SelectedAccessProfile
        {
            get
            {
                return _selectedAccessProfile;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _selectedAccessProfile, value, nameof(SelectedAccessProfile));
            }
        }

        private readonly System.Collections.ObjectModel.ReadOnlyObservableCollection<global::Sytaro.Client.Entities.AccessProfile> _accessProfiles;
        public global::System.Collections.ObjectModel.ReadOnlyObservableCollection<global::Sytaro.Client.Entities.AccessProfile> AccessProfiles => _accessProfiles;

        /// <summary>
        /// The providers are resolved here rather than passed in, so they must be registered with
        /// Locator before the dialog is built.
        /// </summary>
        public SelectAccessProfileDialogViewModel(Guid organizationFilterGuid, IScreen screen)
        {
            {
                HostScreen = screen;
                _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
                _accessProfileProvider = Locator.Current.GetService<IAccessProfileProvider>();
                var masterOrgGuid = _organizationProvider.GetMasterOrgGuid();

                var accessprofileCache = _accessProfileProvider.All.Connect();

                // With the master organization as filter, every profile passes. Otherwise a
                // profile passes if it belongs to the filter organization, or if it belongs to the
                // master and has ShareWithChildrenOrgs set, since && binds tighter than ||. Null
                // names sort as empty strings and so come first. Above 100 changes in one batch,
                // the sorted list is reset rather than moved item by item. ObserveOn comes before
                // Bind so the bound collection only changes on the UI thread.
                accessprofileCache
                    .Filter(x => (organizationFilterGuid == masterOrgGuid) || (x.OrganizationGuid == organizationFilterGuid || (x.OrganizationGuid == masterOrgGuid) && x.ShareWithChildrenOrgs))
                    .Sort(SortExpressionComparer<AccessProfile>.Ascending(t => t.Name ?? ""), SortOptimisations.None, 100)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out _accessProfiles)
                    .DisposeMany()
                    .Subscribe();

                // True only for a non-null selection, and also false when the change itself is
                // null.
                bool accessProfileChecked(IObservedChange<SelectAccessProfileDialogViewModel, AccessProfile> x)
                {
                    return x?.Value != null;
                }

                // Emits on each change of SelectedAccessProfile and decides whether OkCommand can
                // run.
                var isAccessprofileSelected = this.WhenAny(x => x.SelectedAccessProfile, accessProfileChecked);


                _title = "Select Access Profile";

                OkCommand = ReactiveCommand.Create(
                    () =>
                    {
                        Close(SelectedAccessProfile);
                    }, isAccessprofileSelected
                );
                OkCommand.Subscribe();


                CancelCommand = ReactiveCommand.Create(() => { Close(null); });
                CancelCommand.Subscribe();

                // Logs any exception from the Cancel action, then throws it again from this
                // handler.
                CancelCommand.ThrownExceptions.Subscribe(ex =>
                {
                    this.Log().ErrorException("Cancel Error", ex);
                    throw ex;
                });

            }
        }



        private string _title;
        private IAccessProfileProvider _accessProfileProvider;
        private IOrganizationProvider _organizationProvider;

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _title, value, nameof(Title));
            }
        }

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Route segment that identifies this view model to the router.
        /// </summary>
        public string UrlPathSegment => "selectaccessprofiledialog";
    }



}
