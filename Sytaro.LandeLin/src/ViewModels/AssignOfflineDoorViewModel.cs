/*
 * Holds the state for assigning an offline door to a controller: the controller id, the list of
 * selectable doors supplied by the caller, and the chosen door id. Each property raises a
 * ReactiveUI change notification only when its new value differs, so bound views refresh only on
 * real changes. Nothing here loads data: the door list is whatever the constructor receives.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using DynamicData.Binding;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class AssignOfflineDoorViewModel : ReactiveObject, IAssignOfflineDoorViewModel
    {
        private IControllerProvider _controllerProvider;
        private IDoorProvider _doorProvider;

        private int _onlineDoorId;
        private Door _assignedDoor;
        private int _controllerId;
        private int _controllerOrder;
        private ObservableCollectionExtended<SimpleKeyValueWithOrganization> _onlineDoors;

        public int OfflineDoorId
        {
            get => _onlineDoorId;
            set => this.RaiseAndSetIfChanged(ref _onlineDoorId, value);
        }

        public Door AssignedDoor
        {
            get => _assignedDoor;
            set => this.RaiseAndSetIfChanged(ref _assignedDoor, value);
        }

        public int ControllerId
        {
            get => _controllerId;
            set => this.RaiseAndSetIfChanged(ref _controllerId, value);
        }

        public int ControllerOrder
        {
            get => _controllerOrder;
            set => this.RaiseAndSetIfChanged(ref _controllerOrder, value);
        }
        
        /// <summary>
        /// The selectable doors, stored by reference exactly as the constructor received them, so
        /// it may be null.
        /// </summary>
        public ObservableCollectionExtended<SimpleKeyValueWithOrganization> OfflineDoors
        {
            get => _onlineDoors;
            set => this.RaiseAndSetIfChanged(ref _onlineDoors, value);
        }

        public ReactiveCommand<Unit, IEnumerable<Door>> LoadAssignedDoors { get; private set; }

        /// <summary>
        /// Providers passed as null are resolved from the Splat service locator instead;
        /// assignedDoorId defaults to 0, so a caller giving none starts with door id 0 selected.
        /// </summary>
        public AssignOfflineDoorViewModel(int controllerId, ObservableCollectionExtended<SimpleKeyValueWithOrganization> onlineDoors,
                                         IControllerProvider controllerProvider = null, IDoorProvider doorProvider = null, int assignedDoorId = 0)
        {
            ControllerId = controllerId;
            // The caller's collection is kept by reference, so later edits the caller makes to it
            // show through this property.
            OfflineDoors = onlineDoors;
         
            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();

            OfflineDoorId = assignedDoorId;
        }
    }
}
