/*
 * Lets the user pick a user group plus an enabled flag and a priority, returning them as a
 * UserGroupAssignmentResult, or null on cancel. Passing an existing assignment puts the dialog in
 * edit mode and pre-fills its fields. Without one, the dialog starts in add mode with no group
 * selected, enabled set to true and priority 10. OK is enabled only while a group with a positive
 * key is selected and the supplied list is non-empty. OK copies the selection and the two settings
 * into a new result object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using ReactiveUI;
using Splat;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Represents the result of a UserGroup assignment selection
    /// </summary>
    public class UserGroupAssignmentResult
    {
        /// <summary>
        /// Filled from the selected pair's Key when OK is pressed.
        /// </summary>
        public int UserGroupId { get; set; }
        /// <summary>
        /// Filled from the selected pair's Value, so it follows the list's name rather than any
        /// name passed in an existing assignment.
        /// </summary>
        public string UserGroupName { get; set; }
        public bool IsEnabled { get; set; }
        public int Priority { get; set; }
    }

    public class SelectUserGroupDialogViewModel : CustomDialogViewModel<UserGroupAssignmentResult>, IRoutableViewModel
    {
        #region Private Members

        private SimpleKeyValuePair _selectedUserGroup;
        private IEnumerable<SimpleKeyValuePair> _userGroups;
        private bool _isEnabled;
        private int _priority;
        private bool _isEditMode;
        private bool _hasAvailableGroups;
        #endregion
        #region Public Members
        /// <summary>
        /// Computed from _isEditMode, which the constructor sets from whether an existing
        /// assignment was given.
        /// </summary>
        public string Title 
        { 
            get 
            { 
                return _isEditMode ? "Edit UserGroup Assignment" : "Add UserGroup Assignment"; 
            } 
        }

        public bool IsEditMode 
        { 
            get { return _isEditMode; } 
            set { this.RaiseAndSetIfChanged(ref _isEditMode, value); } 
        }

        public bool HasAvailableGroups 
        { 
            get { return _hasAvailableGroups; } 
            set { this.RaiseAndSetIfChanged(ref _hasAvailableGroups, value); } 
        }

        public SimpleKeyValuePair SelectedUserGroup 
        { 
            get { return _selectedUserGroup; } 
            set { this.RaiseAndSetIfChanged(ref _selectedUserGroup, value); } 
        }
        
        public IEnumerable<SimpleKeyValuePair> UserGroups 
        { 
            get { return _userGroups; } 
            set { this.RaiseAndSetIfChanged(ref _userGroups, value); } 
        }

        public bool IsEnabled 
        { 
            get { return _isEnabled; } 
            set { this.RaiseAndSetIfChanged(ref _isEnabled, value); } 
        }

        public int Priority 
        { 
            get { return _priority; } 
            set { this.RaiseAndSetIfChanged(ref _priority, value); } 
        }

        /// <summary>
        /// User clicks OK
        /// </summary>
        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; private set; }
        
        /// <summary>
        /// User clicks Cancel
        /// </summary>
        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }

        #endregion

        public SelectUserGroupDialogViewModel(IScreen screen, IEnumerable<SimpleKeyValuePair> userGroups = null, UserGroupAssignmentResult existingAssignment = null)
        {
            HostScreen = screen;
            // A null list becomes an empty one, so the Any and FirstOrDefault calls below never
            // see null.
            UserGroups = userGroups ?? new List<SimpleKeyValuePair>();
            // Computed once here from the list given to the constructor.
            HasAvailableGroups = UserGroups.Any();
            
            // Determine if this is edit mode based on whether existing assignment was provided
            _isEditMode = existingAssignment != null;

            // If editing an existing assignment, pre-populate the fields
            if (existingAssignment != null)
            {
                // Matched by Key against UserGroupId; if no pair matches, SelectedUserGroup stays
                // null and OK stays disabled.
                SelectedUserGroup = UserGroups.FirstOrDefault(ug => ug.Key == existingAssignment.UserGroupId);
                IsEnabled = existingAssignment.IsEnabled;
                Priority = existingAssignment.Priority;
            }
            else
            {
                // Default values for new assignments
                SelectedUserGroup = null;
                // Defaults for a new assignment: enabled, priority 10, and no group until the user
                // picks one.
                IsEnabled = true;
                Priority = 10;
            }

            // Combines both properties; for example, a selected pair with Key 0, or an empty list,
            // keeps OK disabled.
            var canAffirm = this.WhenAnyValue(
                x => x.SelectedUserGroup, 
                x => x.HasAvailableGroups,
                (selected, hasGroups) => selected != null && selected.Key > 0 && hasGroups);

            AffirmativeCommand = ReactiveCommand.Create(() =>
            {
                // Package the selected values into a UserGroupAssignmentResult
                if (SelectedUserGroup != null)
                {
                    // A new result object is built on each press, copying the current IsEnabled
                    // and Priority.
                    var result = new UserGroupAssignmentResult
                    {
                        UserGroupId = SelectedUserGroup.Key,
                        UserGroupName = SelectedUserGroup.Value,
                        IsEnabled = IsEnabled,
                        Priority = Priority
                    };
                    Close(result);
                }
                else
                {
                    // Closing with null gives the same result as Cancel.
                    Close(null);
                }
            },
                    canAffirm);
            AffirmativeCommand.Subscribe();
            
            //Provide a way to close the Dialog with a negative selection
            CancelCommand = ReactiveCommand.Create(() => Close(null));
            // Null marks a cancel, in both add and edit mode.
            CancelCommand.Subscribe();
        }
        
        public string UrlPathSegment => "selectusergroupdialog";
        public IScreen HostScreen { get; private set; }
    }
}
