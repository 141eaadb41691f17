/*
 * Pairs one SimpleDoor with one DoorGroup and builds the checkbox view model that shows them
 * together, copying the door's id and name and the group's id and name into it at construction.
 */
using Splat;
using ReactiveUI;
using System.Reactive.Disposables;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using System.Reactive;
using System.Reactive.Subjects;
using Sytaro.Core.Enums;
using System.Reactive.Linq;
namespace Sytaro.LandeLin.ViewModels
{
    public class DoorCheckWrapperViewModel : ReactiveObject
    {
        public SimpleDoor Door { get; }
        public DoorGroup DoorGroup { get;  }

        public DoorGroupCheckBoxControlViewModel DoorGroupCheckBoxVM { get; }

        public DoorCheckWrapperViewModel(SimpleDoor door, DoorGroup doorGroup)
        {
            Door = door;
            DoorGroup = doorGroup;

            // The values are copied once, so reassigning Door or DoorGroup properties later does
            // not update the checkbox model.
            DoorGroupCheckBoxVM = new DoorGroupCheckBoxControlViewModel()
            {
                DoorId = door.DoorId,
                DoorName = door.Name,
                DoorGroupId = doorGroup.DoorGroupId,
                DoorGroupName = doorGroup.DoorGroupName
            };


        }
    }

}
