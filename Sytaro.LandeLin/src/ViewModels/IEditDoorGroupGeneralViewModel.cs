/*
 * Defines the general tab contract for editing a door group: its title and DoorGroup, a save
 * command returning GenericSaveEventArgs and a string-to-bool save confirmation. It also offers an
 * organization list and flags a view can use to show or enable fields.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDoorGroupGeneralViewModel : IRoutableViewModel
    {
        #region Properties

        string Title { get; }
        DoorGroup DoorGroup { get; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }

        #endregion

        #region Reactive Confirmations

        Interaction<string, bool> SaveConfirmation { get; }

        #endregion
        ReadOnlyObservableCollection<Organization> AvailableOrganizations { get; }
        bool HasParentOrg { get; }
        bool EnableOrganizations { get; }
        bool HasManagementPermissions { get; }
        bool IsEditable { get; }
    }
}
