using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The controllers that have connected to the server and are not registered yet. Enabling one
    /// registers it (the server gives it its organisation, id and default IO) and takes it off the list.
    /// </summary>
    public class ManagePendingControllersViewModel : ReactiveObject, IManagePendingControllersViewModel
    {
        private readonly IControllerProvider _controllerProvider;
        private readonly ReadOnlyObservableCollection<Controller> _pendingControllers;

        public ManagePendingControllersViewModel(IScreen screen, IControllerProvider controllerProvider = null)
        {
            HostScreen = screen;
            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();

            _controllerProvider.PendingControllers.Connect()
                .Sort(SortExpressionComparer<Controller>.Ascending(x => x.MACAddress ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _pendingControllers)
                .DisposeMany()
                .Subscribe();

            EnableController = ReactiveCommand.CreateFromTask(async (Controller controller) =>
            {
                var result = await _controllerProvider.SaveControllerAsync(controller);
                if (result.SavedObject != null && controller.ControllerGuid.HasValue)
                {
                    _controllerProvider.HidePendingController(controller.ControllerGuid.Value);
                }
            });
            EnableController.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error enabling the pending controller", ex));
        }

        public ReadOnlyObservableCollection<Controller> PendingControllers => _pendingControllers;

        public ReactiveCommand<Controller, Unit> EnableController { get; }

        public IScreen HostScreen { get; }

        public string UrlPathSegment => "managependingcontrollers";
    }
}
