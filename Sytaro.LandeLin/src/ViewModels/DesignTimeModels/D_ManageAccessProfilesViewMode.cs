/*
 * Supplies fixed sample data for IManageAccessProfilesViewModel. The constructor fills
 * AccessProfiles with two profiles, and the route and label properties return constants. Every
 * command is left null or throws NotImplementedException when read. Only AccessProfiles, Title,
 * Breadcrumbs, UrlPathSegment, SearchText and the getters of NewAccessProfileName and
 * IsNewAccessProfileFormVisible can be read without an exception.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;


namespace Sytaro.LandeLin.ViewModels.DesignTimeModels
{
    public class D_ManageAccessProfilesViewMode : IManageAccessProfilesViewModel
    {
        public D_ManageAccessProfilesViewMode()
        {
            // The two profiles differ only by Name. Both use AccessProfileId 1, and each holds one
            // door privilege with AccessProfileDoorPrivilegeId 1 pointing back at profile 1, so
            // any lookup keyed on these ids cannot tell them apart.
            this.AccessProfiles = new ReactiveList<AccessProfile>()
            {
                new AccessProfile
                    {
                        AccessProfileId = 1,
                        Name = "Marketing Personnel",
                        Notes = "Here are some notes.",
                        CombinedPrivileges = new ReactiveList<IPrivilegeItem>()
                        {
                            new AccessProfileDoorPrivilege()
                            {
                                AccessProfileDoorPrivilegeId = 1,
                                AccessProfileId = 1
                            }
                        }
                    },
                new AccessProfile
                    {
                        AccessProfileId = 1,
                        Name = "IT Personnel",
                        Notes = "Here are some notes.",
                        CombinedPrivileges = new ReactiveList<IPrivilegeItem>()
                        {
                            new AccessProfileDoorPrivilege()
                            {
                                AccessProfileDoorPrivilegeId = 1,
                                AccessProfileId = 1
                            }
                        }
                    }
            };
        }

        public ReactiveList<AccessProfile> AccessProfiles { get; private set; }

        #region IRoutableViewModel Members

        /// <summary>
        /// A new one-item list holding Title is built on every read, so the breadcrumb path is just
        /// "Access Profiles".
        /// </summary>
        public IEnumerable<string> Breadcrumbs
        {
            get { return new List<string>() { Title }; }
        }

        public string Title
        {
            get { return "Access Profiles"; }
        }

        public string UrlPathSegment
        {
            get { return "manageaccessprofiles"; }
        }

        /// <summary>
        /// Nothing in this class assigns HostScreen, so it reads as null.
        /// </summary>
        public IScreen HostScreen { get; private set; }

        #endregion

        /// <summary>
        /// These four commands have private setters and are never assigned here, so all of them
        /// read as null.
        /// </summary>
        public ReactiveCommand<IEnumerable<AccessProfile>> LoadAccessProfiles { get; private set; }
        public ReactiveCommand<Unit> RemovePrivilegeCommand { get; private set; }
        public ReactiveCommand<GenericSaveEventArgs> ShowAddDoorCommand { get; private set; }
        public ReactiveCommand<GenericSaveEventArgs> ShowAddDoorGroupCommand { get; private set; }


        /// <summary>
        /// The getter always returns "Something", but the setter throws, so a two-way binding fails
        /// as soon as the view writes back.
        /// </summary>
        public string NewAccessProfileName { get { return "Something"; } set { throw new NotImplementedException(); } }
        /// <summary>
        /// This always reports the new-profile form as visible, so the form shows; toggling it
        /// through the setter throws.
        /// </summary>
        public bool IsNewAccessProfileFormVisible { get { return true; } set { throw new NotImplementedException(); } }
        public ReactiveCommand<GenericSaveEventArgs> AddAccessProfileCommand { get { throw new NotImplementedException(); } }
        public ReactiveCommand<object> ToggleNewAccessProfileForm { get { throw new NotImplementedException(); } }


        /// <summary>
        /// This is a plain auto-property and the only member here that accepts a write without
        /// throwing.
        /// </summary>
        public string SearchText { get; set; }


        /// <summary>
        /// Reading any of these members throws NotImplementedException, so a view that binds to
        /// them fails on first access.
        /// </summary>
        public Interaction<string, bool> ConfirmRemove { get { throw new NotImplementedException(); } }
        public ReactiveCommand<string> RemoveAccessProfile { get { throw new NotImplementedException(); } }


        public ReactiveCommand<GenericSaveEventArgs> EditAccessProfile { get { throw new NotImplementedException(); } }

        public HeaderViewModel Header { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }

        public ReactiveCommand<GenericSaveEventArgs> EditPrivilegeCommand => throw new NotImplementedException();

        /// <summary>
        /// Both events are declared but never raised here, and the two Raise methods below throw
        /// instead of raising them.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event ReactiveUI.PropertyChangingEventHandler PropertyChanging;
        public void RaisePropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            throw new NotImplementedException();
        }

        public void RaisePropertyChanging(ReactiveUI.PropertyChangingEventArgs args)
        {
            throw new NotImplementedException();
        }
    }
}
