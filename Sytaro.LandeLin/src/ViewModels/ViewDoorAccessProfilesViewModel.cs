/*
 * Lists the access profiles that reach one door, either through a privilege on the door itself or
 * through a privilege on one of its door groups, and lets the user jump to a chosen profile on the
 * access profile management screen. The door's groups are loaded once in the constructor and
 * reused by every run of GetAssignedAccessProfilesComand, whose result replaces the contents of
 * AssignedAccessProfiles. NavigateToAccessProfileCommand routes to a new
 * ManageAccessProfilesViewModel and then selects or searches for the chosen profile there.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class ViewDoorAccessProfilesViewModel : TabReactiveObject, IViewDoorAccessProfilesViewModel
    {
        #region internal properties

        private IDoorProvider _doorProvider;
        private IAccessProfileProvider _accessProfileProvider;
        private IEnumerable<DoorGroup> _doorGroups_Enum;
        private List<DoorGroup> _doorGroups;

        #endregion

        #region Public Properties

        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        public string UrlPathSegment => "viewdooraccessprofiles";
        public IScreen HostScreen { get; protected set; }

        private CustomObservableCollection<AccessProfile> _assignedAccessProfiles;
        public CustomObservableCollection<AccessProfile> AssignedAccessProfiles
        {
            get => _assignedAccessProfiles;
            set => this.RaiseAndSetIfChanged(ref _assignedAccessProfiles, value);
        }

        public ReactiveCommand<Unit, IEnumerable<AccessProfile>> GetAssignedAccessProfilesComand { get; private set; }
        public ReactiveCommand<AccessProfile, Unit> NavigateToAccessProfileCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// door must not be null, because its DoorId and Name are read here and DoorId is also
        /// captured by the filter command.
        /// </summary>
        public ViewDoorAccessProfilesViewModel(IScreen screen, Door door, IDoorProvider doorProvider = null, IAccessProfileProvider accessProfileProvider = null)
        {
            HostScreen = screen;

            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _accessProfileProvider = accessProfileProvider ?? Locator.Current.GetService<IAccessProfileProvider>();

            // Loaded synchronously and turned into a list, so the nested loop in the command walks
            // a fixed snapshot. Group changes made after construction are not seen.
            _doorGroups_Enum = _doorProvider.GetAssignedDoorGroups(door.DoorId);
            _doorGroups = _doorGroups_Enum.ToList();

            // Breadcrumbs show the door name followed by the localized "AccessProfiles" text for
            // the current culture.
            _title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("AccessProfiles", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { door.Name, _title };

            AssignedAccessProfiles = new CustomObservableCollection<AccessProfile>();

            // Loads every access profile with its combined privileges and keeps those that point
            // at this door. For door 5 in group 12, a profile with a Door privilege on 5 or a
            // DoorGroup privilege on 12 is kept, while one whose only privilege is a Door
            // privilege on 7 is dropped. A null result gives an empty list.
            GetAssignedAccessProfilesComand = ReactiveCommand.CreateFromTask<IEnumerable<AccessProfile>>(async _ =>
            {
                var result = await _accessProfileProvider.GetAccessProfileListWithPrivilegesAsync();
                var filteredList = new List<AccessProfile>();

                if (result != null)
                {
                    foreach (var ap in result)
                    {
                        foreach (var privilege in ap.CombinedPrivileges)
                        {
                            // The Contains checks stop a profile from being added twice when
                            // several of its privileges match.
                            if (privilege.ItemType == PrivilegeItemType.Door && privilege.ItemId == door.DoorId && !filteredList.Contains(ap))
                            {
                                filteredList.Add(ap);
                            }
                            else if (privilege.ItemType == PrivilegeItemType.DoorGroup)
                            {
                                foreach (var dg in _doorGroups)
                                {
                                    if (privilege.ItemId == dg.DoorGroupId && !filteredList.Contains(ap))
                                    {
                                        filteredList.Add(ap);
                                    }
                                }
                                
                            }
                        }
                    }
                }
                return filteredList;
            });

            GetAssignedAccessProfilesComand.Subscribe(result =>
            {
                // Clearing first makes each run replace the list rather than append to it.
                AssignedAccessProfiles.Clear();

                foreach (var ap in result)
                {
                    AssignedAccessProfiles.Add(ap);
                }
            });

            NavigateToAccessProfileCommand = ReactiveCommand.CreateFromTask<AccessProfile>(async accessProfile =>
            {
                // A null profile makes this comparison false, so nothing happens for null or for
                // an id of zero or less.
                if (accessProfile?.AccessProfileId > 0)
                {
                    var vm = new ManageAccessProfilesViewModel(HostScreen, null, null, "Access");
                    // Navigation is awaited before the new view model's list is searched.
                    await HostScreen.Router.Navigate.Execute(vm);

                    // When the profile is found in the new screen's list it is selected.
                    // Otherwise, including when AccessProfiles is null, its name is put into
                    // SearchText instead.
                    var ap = vm.AccessProfiles?.FirstOrDefault(x => x.AccessProfileId == accessProfile.AccessProfileId);
                    if (ap != null)
                        ap.IsSelected = true;
                    else
                        vm.SearchText = accessProfile.Name;
                }
            });

            // Failures while navigating are logged and not rethrown.
            NavigateToAccessProfileCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error navigating to access profile", ex);
            });
        }

        #endregion
    }
}
