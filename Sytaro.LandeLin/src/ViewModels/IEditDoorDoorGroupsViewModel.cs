#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Collections.ObjectModel;
using System.Reactive;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDoorDoorGroupsViewModel : IRoutableViewModel, ITabViewModel
    {
        #region Reactive Commands

        ReactiveCommand<Unit, Unit> LoadAssignedDoorGroups { get; }
        ReactiveCommand<DoorGroup, Unit> AddDoorToDoorGroup { get; }
        ReactiveCommand<string, Unit> CreateNewDoorGroup { get; }
        ReactiveCommand<DoorGroup, Unit> RemoveDoorGroupFromDoor { get; }
        ReactiveCommand<DoorGroup, Unit> NavigateToDoorGroupCommand { get; }

        #endregion

        #region Properties

        IEditDoorViewModel ParentViewModel { get; }

        DoorGroup SelectedDoorGroupInput { get; set; }
        int DoorId { get; }
        string SelectedDoorGroupInputText { get; set; }
        ReadOnlyObservableCollection<DoorGroup> DoorGroups { get; }
        ReadOnlyObservableCollection<DoorGroup> AssignedDoorGroups { get; }
        #endregion
    }
}
#endif
