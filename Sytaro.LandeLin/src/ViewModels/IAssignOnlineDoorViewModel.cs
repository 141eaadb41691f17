/*
 * Exposes state for assigning an online door: the chosen door id, the assigned Door and a
 * controller id. It also has commands to load assigned doors, load the online door list and save.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using System.Reactive;
using System.Collections.Generic;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IAssignOnlineDoorViewModel
    {
        int OnlineDoorId { get; }
        Door AssignedDoor { get; }
        int ControllerId { get; }
        /// <summary>
        /// Yields full Door objects, while LoadOnlineDoors yields entries of the same type as the
        /// OnlineDoors items.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<Door>> LoadAssignedOnlineDoors { get; }
        DynamicData.Binding.ObservableCollectionExtended<SimpleKeyValueWithOrganization> OnlineDoors { get; }
        ReactiveCommand<Unit, IEnumerable<SimpleKeyValueWithOrganization>> LoadOnlineDoors { get; }
        ReactiveCommand<Unit, Unit> SaveDoor { get; }
    }
}
