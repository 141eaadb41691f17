/*
 * Describes a routable view model that manages which doors belong to a door group. Two reload
 * commands take no input: one refills the selectable door list, the other the assigned doors. The
 * add, remove and navigate commands each take a SimpleKeyValueWithOrganization door entry.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDoorGroupDoorsViewModel : IRoutableViewModel
    {
        ReactiveCommand<Unit, Unit> ReloadDoorKeyValueList { get; }
        ReactiveCommand<Unit, Unit> ReloadAssignedDoors { get; }
        ReactiveCommand<SimpleKeyValueWithOrganization, Unit> AddDoorToDoorGroup { get; }
        ReactiveCommand<SimpleKeyValueWithOrganization, Unit> RemoveDoorFromDoorGroup { get; }
        ReactiveCommand<SimpleKeyValueWithOrganization, Unit> NavigateToDoorCommand { get; }

        DoorGroup DoorGroup { get; }
        SimpleKeyValueWithOrganization SelectedDoorInput { get; set; }
        /// <summary>
        /// ReadOnlyObservableCollection lets a view observe changes to these lists without being
        /// able to add or remove items itself.
        /// </summary>
        ReadOnlyObservableCollection<SimpleKeyValueWithOrganization> DoorKeyValueList { get; }
        ReadOnlyObservableCollection<SimpleKeyValueWithOrganization> AssignedDoors { get; }
        bool EnableOrganizations { get; }
        bool HasManagementPermissions { get; }
    }
}
