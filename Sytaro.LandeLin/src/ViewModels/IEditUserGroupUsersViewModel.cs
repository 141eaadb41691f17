/*
 * Defines the members tab of a UserGroup editor. UserKeyValueList and AssignedUsers are read-only
 * lists of key/value pairs, each paired with its own Reload command. The add, remove and navigate
 * commands each take a SimpleKeyValuePair and return Unit.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using Splat;
using System.Collections.ObjectModel;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditUserGroupUsersViewModel : IRoutableViewModel, IEnableLogger
    {
        #region Properties

        UserGroup UserGroup { get; }

        SimpleKeyValuePair SelectedUserInput { get; set; }
        ReadOnlyObservableCollection<SimpleKeyValuePair> UserKeyValueList { get; }
			
        ReadOnlyObservableCollection<SimpleKeyValuePair> AssignedUsers { get; }

        #endregion
			
        #region Commands

        ReactiveCommand<Unit, Unit> ReloadUserKeyValueList { get; }
        ReactiveCommand<Unit, Unit> ReloadAssignedUsers { get; }
        ReactiveCommand<SimpleKeyValuePair, Unit> AddUserToUserGroup { get; }
        ReactiveCommand<SimpleKeyValuePair, Unit> RemoveUserFromUserGroup { get; }
        ReactiveCommand<SimpleKeyValuePair, Unit> NavigateToUserCommand { get; }

        #endregion
        /// <summary>
        /// EnableOrganizations and HasManagementPermissions are both get-only, so the view reads
        /// them but cannot change them.
        /// </summary>
        bool EnableOrganizations { get; }
        // Hide or show Panels based upon Operator's Role permissions
        bool HasManagementPermissions { get; }
    }
}
