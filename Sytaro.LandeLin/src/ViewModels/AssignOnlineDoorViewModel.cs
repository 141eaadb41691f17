/*
 * Holds the state for assigning an online door to a controller, and can fill its own list of door
 * choices. When the caller passes no list, the constructor wires ControllerId to the
 * LoadOnlineDoors command. That command asks the door provider for online doors, and the result
 * replaces the list's contents behind a leading "None" entry with key 0. Load failures are logged,
 * not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class AssignOnlineDoorViewModel : ReactiveObject, IAssignOnlineDoorViewModel
    {
        private IControllerProvider _controllerProvider;
        private IDoorProvider _doorProvider;

        private ObservableCollectionExtended<SimpleKeyValueWithOrganization> _onlineDoors;
        private int _onlineDoorId;
        private Door _assignedDoor;
        private int _controllerId;
        private int _controllerOrder;
       
        public int OnlineDoorId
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
        
        public ObservableCollectionExtended<SimpleKeyValueWithOrganization> OnlineDoors
        {
            get => _onlineDoors;
            set => this.RaiseAndSetIfChanged(ref _onlineDoors, value);
        }

        public ReactiveCommand<Unit, IEnumerable<Door>> LoadAssignedOnlineDoors { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValueWithOrganization>> LoadOnlineDoors { get; private set; }

        public ReactiveCommand<Unit, Unit> SaveDoor { get; private set; }

        /// <summary>
        /// Providers must be resolved before the command wiring below, because LoadOnlineDoors
        /// calls _doorProvider; null arguments fall back to the Splat service locator.
        /// </summary>
        public AssignOnlineDoorViewModel(int controllerId, ObservableCollectionExtended<SimpleKeyValueWithOrganization> onlineDoors,
                                         IControllerProvider controllerProvider = null, IDoorProvider doorProvider = null, int assignedDoorId = 0)
        {
            ControllerId = controllerId;
            OnlineDoors = onlineDoors;
         
            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();

            OnlineDoorId = assignedDoorId;

            // Runs the provider query asynchronously; a faulted task is delivered to
            // ThrownExceptions, not to the result subscription below.
            LoadOnlineDoors = ReactiveCommand.CreateFromTask(
                async (_) =>
                {
                    return await _doorProvider.GetDoorsByDoorTypeAsKeyValuePairAsync(DoorType.Online);
                });

            LoadOnlineDoors.Subscribe(result =>
            {
                // A null or empty result leaves the current list untouched, so an empty load never
                // wipes earlier choices.
                if (result != null && result.Count() > 0)
                {
                    // Clearing keeps the same collection instance, so views bound to it see the
                    // update; a new collection is made only when none exists.
                    if (OnlineDoors == null)
                        OnlineDoors = new ObservableCollectionExtended<SimpleKeyValueWithOrganization>();
                    else
                        OnlineDoors.Clear();
                    // Key 0 matches the default OnlineDoorId of 0, so an unassigned controller
                    // shows this entry. For example, three doors from the provider give a list of
                    // four items, with None first.
                    OnlineDoors.Add(new SimpleKeyValueWithOrganization
                    {
                        Key = 0,
                        Value = "None"
                    });
                    foreach (var res in result)
                    {
                        OnlineDoors.Add(res);
                    }
                }
            });

            // Provider failures end up only in this log, and the list keeps its previous contents.
            LoadOnlineDoors.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading doors for Edit Controller General", ex);
            });

            // Loading is wired only when the caller supplied no list. WhenAnyValue emits the
            // current ControllerId immediately, so the command runs during construction and again
            // on each later ControllerId change.
            if (OnlineDoors == null)
                this.WhenAnyValue(x => x.ControllerId).Select(a => Unit.Default).InvokeCommand(this, x => x.LoadOnlineDoors);
        }
    }
}
