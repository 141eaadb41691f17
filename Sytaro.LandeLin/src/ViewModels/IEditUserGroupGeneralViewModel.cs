using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Collections.ObjectModel;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// General tab for a user group.
    /// </summary>
    public interface IEditUserGroupGeneralViewModel : IRoutableViewModel, IEnableLogger
	{
        string Title { get; }
        UserGroup UserGroup { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ReactiveUI.Interaction<string, bool> SaveConfirmation { get; }
        ReadOnlyObservableCollection<Organization> AvailableOrganizations { get; }
        /// <summary>
        /// Get-only organization flags, derived by the implementation.
        /// </summary>
        bool HasParentOrg { get; }
        bool EnableOrganizations { get; }
        // Hide or show Panels based upon Operator's Role permissions
        bool HasManagementPermissions { get; }

        // Use for Bulk Group Parent assignment where user is only allowed to update org.
        bool IsEditable { get; }
    }
}
