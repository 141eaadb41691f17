/*
 * Lets the user pick a controller, one of its aux input ports and an input monitoring mode, then
 * closes the dialog with a ControllerAuxInputTrigger, or with null on cancel. The constructor
 * blocks on the provider's async controller list, fills AvailableControllers, pre-selects values
 * from an existing trigger if one is passed, and then wires the commands and the reactive
 * pipelines. Each non-empty SelectedControllerGuid makes the view model ask the provider for that
 * controller again and rebuild AvailableControllerAuxInputs from its AUX-type inputs. The three
 * visibility flags are computed from that collection and the selected Guid, and OkCommand is
 * enabled only while a port above zero is selected.
 */
using System;
using ReactiveUI;
using Splat;
using System.Reactive;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Reactive.Linq;
using Sytaro.Core.Enums;
using Sytaro.Client.Entities;
using ListEx = DynamicData.ListEx;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    public class ControllerAuxInputSelectorDialogViewModel : Sytaro.LandeLin.Extensions.Dialogs.CustomDialogViewModel<ControllerAuxInputTrigger>, IRoutableViewModel
    {
        /// <summary>
        /// Set from the constructor argument, or resolved from the Splat locator when that argument
        /// is null.
        /// </summary>
        private IControllerProvider _controllerProvider;


        #region Commands


        /// <summary>
        /// Command to perform the ok operation
        /// </summary>
        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        /// Command to perform the cancel operation
        /// </summary>
        public ReactiveCommand<Unit, Unit> CancelCommand;

        /// <summary>
        /// Command to Load all Controllers at Startup
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<Controller>> LoadControllersCommand { get; protected set; }

        /// <summary>
        /// Command to Load Available Controller Aux Inputs
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadAvailableControllerAuxInputsCommand { get; protected set; }
        #endregion


        #region Properties

        private Guid _selectedControllerGuid;

        /// <summary>
        /// Guid.Empty means no controller is selected; the aux-input pipeline and both visibility
        /// flags treat it that way.
        /// </summary>
        public Guid SelectedControllerGuid
        {
            get { return _selectedControllerGuid; }
            set { 
                this.RaiseAndSetIfChanged(ref _selectedControllerGuid, value);
            }
        }

        /// <summary>
        /// Built once in the constructor, keyed by ControllerGuid with the controller name as the
        /// value; controllers without a Guid are left out.
        /// </summary>
        private CustomObservableCollection<SimpleGuidKeyValuePair> _availableControllers;

        public CustomObservableCollection<SimpleGuidKeyValuePair> AvailableControllers
        {
            get { return _availableControllers; }
            set { this.RaiseAndSetIfChanged(ref _availableControllers, value); }
        }

        /// <summary>
        /// Replaced with a new instance on every non-empty controller selection, so the
        /// WhenAnyValue pipelines that watch this property get a new reference to evaluate.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _availableControllerAuxInputs;

        public CustomObservableCollection<SimpleKeyValuePair> AvailableControllerAuxInputs
        {
            get { return _availableControllerAuxInputs; }
            set { this.RaiseAndSetIfChanged(ref _availableControllerAuxInputs, value); }
        }


        /// <summary>
        /// Holds every value of the InputMonitoringMode enum, in the order Enum.GetValues returns
        /// them.
        /// </summary>
        public ObservableCollection<InputMonitoringMode> InputMonitoringModeOptions { get; }


        private InputMonitoringMode _selectedInputMonitoringMode;
        public InputMonitoringMode SelectedInputMonitoringMode
        {
            get => _selectedInputMonitoringMode;
            set => this.RaiseAndSetIfChanged(ref _selectedInputMonitoringMode, value);
        }


        private string _title;
        /// <summary>
        /// Title for the dialog
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { this.RaiseAndSetIfChanged(ref _title, value); }
        }

        #endregion

        #region ConditionalVisibility
        private ObservableAsPropertyHelper<bool> _showAvailableControllerInputItems;
        public bool ShowAvailableControllerInputItems => _showAvailableControllerInputItems.Value;

        private ObservableAsPropertyHelper<bool> _controllerHasAuxInputsAssigned;
        public bool ControllerHasAuxInputsAssigned => _controllerHasAuxInputsAssigned.Value;


        private ObservableAsPropertyHelper<bool> _showMissingAuxInputWarningMessage;

        public bool ShowMissingAuxInputWarningMessage => _showMissingAuxInputWarningMessage.Value;

        /// <summary>
        /// Aux port number of the chosen input; 0 means nothing is chosen, and OkCommand needs a
        /// value above 0.
        /// </summary>
        private int _selectedControllerAuxInputTriggerId;
        public int SelectedControllerAuxInputTriggerId
        {
            get { return _selectedControllerAuxInputTriggerId; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedControllerAuxInputTriggerId, value);
            }
        }

        #endregion

        /// <summary>
        /// ParentNotificationId is not stored; the OkCommand closure captures it and copies it into
        /// the result's NotificationId.
        /// </summary>
        public ControllerAuxInputSelectorDialogViewModel(int ParentNotificationId, IScreen screen = null,
            ControllerAuxInputTrigger controllerInputItem = null, IControllerProvider controllerProvider = null) : base()
        {
            System.Console.WriteLine("ControllerAuxInputSelectorDialogViewModel constructor");
            // Set Title of the Dialog
            _title = "Select Controller Aux Input";
            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();
            // Initialize HostScreen
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // Load Controllers
            var controllers = _controllerProvider.GetControllerListAsync().Result;

            // Update The Available Controllers Observable Collection
            this._availableControllers = new CustomObservableCollection<SimpleGuidKeyValuePair>();
            // Controllers whose ControllerGuid is null are skipped, so the user can never pick
            // them.
            foreach (var c in controllers)
            {
                if (c.ControllerGuid.HasValue)
                {
                   this.AvailableControllers.Add(new SimpleGuidKeyValuePair { Key = c.ControllerGuid.Value, Value = c.Name });
                }
            }

            InputMonitoringModeOptions = new ObservableCollection<InputMonitoringMode>(Enum.GetValues(typeof(InputMonitoringMode)).Cast<InputMonitoringMode>());

            // With no existing trigger the selections keep their defaults, Guid.Empty and port 0,
            // so OkCommand starts disabled.
            if (controllerInputItem == null)
            {
                controllerInputItem = new ControllerAuxInputTrigger();
            }
            else
            {
                // Load the currently selected controller
                try
                {
                    // These are set before the pipelines below subscribe. WhenAnyValue emits the
                    // current value when subscribed, so the aux inputs for this pre-selected
                    // controller are still loaded.
                    this.SelectedControllerGuid = controllerInputItem.ControllerGuid;
                    this.SelectedControllerAuxInputTriggerId = controllerInputItem.ControllerAuxPort;
                    this.SelectedInputMonitoringMode = controllerInputItem.InputMonitoringMode;
                }
                catch(Exception ex)
                {
                    // A failure here is only logged; construction goes on with whatever values
                    // were set before the exception.
                    this.Log().ErrorException("Error loading selected controller", ex);
                }
            }

            // For example, port 2 enables Ok and port 0 disables it.
            var NotificationOkCommandEnabled = this.WhenAnyValue(x => x.SelectedControllerAuxInputTriggerId, aux => aux > 0);

            // Initialize OkCommand
            OkCommand = ReactiveCommand.Create(() =>
            {
                // Find the Controller
                Controller controller = controllers.Where(x => x.ControllerGuid == SelectedControllerGuid).FirstOrDefault();

                // Create the Result
                var result = new ControllerAuxInputTrigger
                {
                    NotificationId = ParentNotificationId,
                    ControllerAuxPort = this.SelectedControllerAuxInputTriggerId,
                    ControllerGuid = this.SelectedControllerGuid,
                    ControllerId = controller != null ? controller.ControllerId : 0,
                    ControllerName = controller != null ? controller.Name : "",
                    InputMonitoringMode = this.SelectedInputMonitoringMode
                };

                // Send Close Dialog Message
                this.Close(result);
            }, NotificationOkCommandEnabled);

            // Subscribing with no handler; the command's work is the Close call inside its body.
            OkCommand.Subscribe();

            // Initialize CancelCommand
            CancelCommand = ReactiveCommand.Create(() =>
            {
                // Send Close Dialog Message
                this.Close(null);
            });

            // Subscribing with no handler, in the same way as OkCommand.
            CancelCommand.Subscribe();

            // The handler logs the exception and then rethrows it from inside the subscriber.
            CancelCommand.ThrownExceptions.Subscribe((ex) =>
            {
                this.Log().ErrorException("Cancel Error", ex);
                throw ex;
            });

            // Update the available aux inputs when the controller selection is changed
            this.WhenAnyValue(x => x.SelectedControllerGuid)
            .Where(x => x != Guid.Empty)
            .Subscribe(x => {
                // Starts a fresh list for each selection, so ports from a previously selected
                // controller never carry over.
                List<SimpleKeyValuePair> auxInputs = new List<SimpleKeyValuePair>();

                // Asks the provider by Guid instead of reusing the list loaded at startup. A null
                // controller, IO block or input list leaves the result empty.
                Controller controller = this._controllerProvider.GetControllerByGuid(x);
                if (controller != null && controller.ControllerIO != null && controller.ControllerIO.ControllerInputs != null)
                {
                    foreach (var item in controller.ControllerIO.ControllerInputs)
                    {
                        // Only inputs typed AUX become choices; every other input type is ignored.
                        if (item.InputType == ControllerInputTypeConfig.AUX)
                        {
                            
                            // The port number is the key and the label comes from
                            // GetAuxInputPortName; for example, port 3 gives "Input 3 (Terminal
                            // 8)".
                            var simpleKeyValuePair = new SimpleKeyValuePair { Key = item.Port, Value = GetAuxInputPortName(item.Port) };
                            auxInputs.Add(simpleKeyValuePair);
                            System.Console.WriteLine($"**   added {simpleKeyValuePair.Key}  {simpleKeyValuePair.Value}");
                        }
                    }
                }

                // A new empty collection is assigned first, and the gathered inputs are then added
                // to it through DynamicData's ListEx.Add.
                this.AvailableControllerAuxInputs = new CustomObservableCollection<SimpleKeyValuePair>();
                ListEx.Add(this.AvailableControllerAuxInputs, auxInputs);
            });

            // Determine Visibility here
            this._controllerHasAuxInputsAssigned = this.WhenAnyValue(x => x.AvailableControllerAuxInputs)
              .Select(x => x?.Count > 0)
              .ToProperty(this, x => x.ControllerHasAuxInputsAssigned);

            // True only when a controller is selected and ControllerHasAuxInputsAssigned is true.
            this._showAvailableControllerInputItems = this
                .WhenAnyValue(x => x.SelectedControllerGuid, y => y.ControllerHasAuxInputsAssigned, 
                (x, y) => x != Guid.Empty && y)
              .ToProperty(this, x => x.ShowAvailableControllerInputItems);

            // Shows the warning when a controller is selected but the aux collection is null or
            // empty. In that state ShowAvailableControllerInputItems is false, so the ports list
            // and the warning don't show together.
            this._showMissingAuxInputWarningMessage = this
                .WhenAnyValue(x => x.AvailableControllerAuxInputs, y => y.SelectedControllerGuid, 
                (x, c) => c != Guid.Empty && (x == null || x.Count == 0))
              .ToProperty(this, x => x.ShowMissingAuxInputWarningMessage);

        }


        /// <summary>
        /// Assigned in the constructor from the screen argument, or from the locator when that
        /// argument is null.
        /// </summary>
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Fixed route segment that ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment { get => "controllerauxinputselectordialog"; }


        /// <summary>
        /// Maps ports 1 to 3 to labels naming their terminals; port 0 and every other value give
        /// "N/A".
        /// </summary>
        private string GetAuxInputPortName(int port)
        {
            switch (port)
            {
                case 0:
                    return "N/A";
                case 1:
                    return "Input 1 (Terminal 12)";
                case 2:
                    return "Input 2 (Terminal 10)";
                case 3:
                    return "Input 3 (Terminal 8)";
                default:
                    return "N/A";
            }
        }
    }
}
