using System;
using System.Collections.ObjectModel;
using System.Linq;

using DynamicData;
using DynamicData.Binding;

using ReactiveUI;
using Splat;
using System.Reactive;
using System.Reactive.Linq;
using System.Net.Mail;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View Model For the Reassign Controller Dialog View
    /// </summary>
    public class ReassignControllerDialogViewModel : CustomDialogViewModel<bool>, IRoutableViewModel
    {
        /// <summary>
        /// Provider of Controller Data
        /// </summary>
        private IControllerProvider _controllerProvider;

        /// <summary>
        /// Command to Save the Controller Reassignment
        /// </summary>
        public ReactiveCommand<Unit, Unit> SaveCommand { get; set; }

        /// <summary>
        /// Command to close the dialog
        /// </summary>
        public ReactiveCommand<Unit, Unit> CloseCommand { get; set; }

        /// <summary>
        /// Holds the value for the Selected Controller Entity
        /// </summary>
        private Guid _selectedControllerGuid;

        /// <summary>
        /// Guid of the controller to reassign the current controller to
        /// </summary>
        public Guid SelectedControllerGuid
        {
            get { return _selectedControllerGuid; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedControllerGuid, value);
            }
        }

        /// <summary>
        /// Readonly Observable Collection of Available Controllers
        /// </summary>
        private readonly ReadOnlyObservableCollection<Controller> _availableControllers;
        public ReadOnlyObservableCollection<Controller> AvailableControllers => _availableControllers;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newController">The controller that has been converted which is we would like to assign a new controller name and UUID to</param>
        /// <param name="screen"></param>
        public ReassignControllerDialogViewModel(Controller newController, IScreen screen = null) : base()
        {
            _controllerProvider = Locator.Current.GetService<IControllerProvider>();

            // Initialize HostScreen
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // Create the Observable Collection of Available Controllers
            _controllerProvider.AllObjects.Connect().Filter(x => x.Status == "Disconnected")
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _availableControllers)
                .DisposeMany()
                .Subscribe();


            // Initialize the Save Command
            SaveCommand = ReactiveCommand.CreateFromTask(async (_) => 
            {
                // The lookup runs against the filtered list. If the chosen controller is no longer
                // "Disconnected", it is not found, and the early return leaves the dialog open.
                var SelectedController = this._availableControllers.Where(x => x.ControllerGuid == SelectedControllerGuid).FirstOrDefault();

                if (SelectedController == null)
                {
                    this.Log().Error("Selected Controller to reassign couldn't be found");
                    return;
                }
                else
                {
                    // Both ControllerGuid values are nullable and must have a value, since the
                    // provider call takes plain Guids. When either is missing, this logs and still
                    // falls through to Close(true).
                    if(newController.ControllerGuid != null && SelectedController.ControllerGuid != null)
                    {
                        // Argument order matters: the converted controller comes first, and the
                        // disconnected target it takes over comes second.
                        var result = await _controllerProvider.ReassignControllerAsync(newController.ControllerGuid.Value, SelectedController.ControllerGuid.Value);
                    }
                    else
                    {
                        this.Log().Error("Unexpected Error: Couldn't reassign controller. Missing Controller Guid value. ");
                    }
                }

                // Send Close Dialog Message
                this.Close(true);
            });

            // Any exception from the reassign call closes the dialog with false instead of
            // propagating to the caller.
            SaveCommand.ThrownExceptions.Subscribe((ex) =>
            {
                // Send Close Dialog Message
                this.Close(false);
            });

            SaveCommand.Subscribe();

            // Initialize the Cancel Command
            CloseCommand = ReactiveCommand.Create(() =>
            {
                // Send Close Dialog Message
                this.Close(false);
            });

            CloseCommand.ThrownExceptions.Subscribe((ex) =>
            {
                // Send Close Dialog Message
                this.Close(false);
            });

            CloseCommand.Subscribe();

        }

        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "LoginDialogViewModel";
    }
}
