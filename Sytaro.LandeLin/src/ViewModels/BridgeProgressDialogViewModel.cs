using System;
using ReactiveUI;
using Splat;
using System.Reactive;


namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Shows bridging progress with an optional door status. OK closes with true and Cancel with
    /// false.
    /// </summary>
    public class BridgeProgressDialogViewModel : Sytaro.LandeLin.Extensions.Dialogs.CustomDialogViewModel<bool>, IRoutableViewModel
    {
        #region Commands


        /// <summary>
        /// Command to perform the ok operation
        /// </summary>
        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        /// Command to perform the cancel operation
        /// </summary>
        public ReactiveCommand<Unit, Unit> CancelCommand;

        #endregion


        #region Properties
        private string _title;
        /// <summary>
        /// Title for the dialog
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { this.RaiseAndSetIfChanged(ref _title, value); }
        }



        private string _descriptionText;
        /// <summary>
        /// Description Text for the dialog
        /// </summary>
        public string DescriptionText
        {
            get { return _descriptionText; }
            set { this.RaiseAndSetIfChanged(ref _descriptionText, value); }
        }
        private DoorStatusViewModel _currentDoorStatusViewModel;
        /// <summary>
        /// Current Door Status View Model for the dialog
        /// </summary>
        public DoorStatusViewModel CurrentDoorStatusViewModel
        {
            get { return _currentDoorStatusViewModel; }
            set { this.RaiseAndSetIfChanged(ref _currentDoorStatusViewModel, value); }
        }

        private System.Collections.Generic.IEnumerable<string> _forbiddenStrings { get; set; }


        #endregion

        /// <summary>
        /// Title and description go straight to the backing fields, so no change notification is
        /// raised during construction. The door status may be null.
        /// </summary>
        public BridgeProgressDialogViewModel(IScreen screen, string title = "", string descriptionText = "", DoorStatusViewModel doorStatusViewModel = null) : base()
        {
            _title = title;
            _descriptionText = descriptionText;
            CurrentDoorStatusViewModel = doorStatusViewModel;
            // Event Triggered Commands
            // Initialize OkCommand
            OkCommand = ReactiveCommand.Create(() =>
                {
                // Send Close Dialog Message
                this.Close(true);
                });

            OkCommand.Subscribe();

            // Initialize CancelCommand
            CancelCommand = ReactiveCommand.Create(() => {

                                    // Send Close Dialog Message
                    this.Close(false);
            });

            CancelCommand.Subscribe();

            // Cancel errors are logged and then thrown again from the handler, so they are not
            // silently swallowed.
            CancelCommand.ThrownExceptions.Subscribe(ex => {
                this.Log().ErrorException("Cancel Error", ex);
                throw ex;
            });


        }


        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment { get => "bridgeprogressdialog"; }
    }
}
