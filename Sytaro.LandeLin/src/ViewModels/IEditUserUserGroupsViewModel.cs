/*
 * Defines the groups tab of a User editor. It offers read-only lists of group key/value pairs and
 * assigned groups, two Reload commands, and add, remove and navigate commands that each take a
 * SimpleKeyValuePair. A second selection path pairs AvailableUserGroups with a selected pair and
 * free text. AssignUserGroupCommand takes a pair, while CreateNewUserGroupCommand takes a string.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using Splat;
using System.Collections.ObjectModel;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditUserUserGroupsViewModel : IRoutableViewModel, IEnableLogger
    {
        User User { get; }

        SimpleKeyValuePair SelectedUserGroupInput { get; set; }
        ReadOnlyObservableCollection<SimpleKeyValuePair> UserGroupKeyValueList { get; }
			
        ReadOnlyObservableCollection<SimpleKeyValuePair> AssignedUserGroups { get; }

        ReactiveCommand<Unit, Unit> ReloadUserGroupKeyValueList { get; }
        ReactiveCommand<Unit, Unit> ReloadAssignedUserGroups { get; }
        ReactiveCommand<SimpleKeyValuePair, Unit> AddUserGroupToUser { get; }
        ReactiveCommand<SimpleKeyValuePair, Unit> RemoveUserGroupFromUser { get; }
        ReactiveCommand<SimpleKeyValuePair, Unit> NavigateToUserGroupCommand { get; }

        bool EnableOrganizations { get; }
        // Hide or show Panels based upon Operator's Role permissions
        bool HasManagementPermissions { get; }

        // Assigned User Group Selection
        ReadOnlyObservableCollection<SimpleKeyValuePair> AvailableUserGroups { get; }
        SimpleKeyValuePair SelectedAvailableUserGroup { get; set; }
        /// <summary>
        /// This settable text is held separately from SelectedAvailableUserGroup, and its string
        /// type matches the parameter of CreateNewUserGroupCommand.
        /// </summary>
        string SelectedAvailableUserGroupText { get; set; }
        ReactiveCommand<SimpleKeyValuePair, Unit> AssignUserGroupCommand { get; }
        ReactiveCommand<string, Unit> CreateNewUserGroupCommand { get; }
        string Title { get; }
    }
}
