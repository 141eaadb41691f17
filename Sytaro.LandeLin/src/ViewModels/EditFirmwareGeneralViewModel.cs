/*
 * Backs the General tab for editing one firmware file. The constructor resolves its services,
 * builds a localized title and breadcrumbs, and wires a save command that the header toolbar
 * exposes. Saving goes through the firmware provider. When the result carries a FirmwareFile, it
 * is swapped into ControllerFirmware so bindings see the stored copy. A missing provider stops
 * construction, since every save depends on it.
 */
using System;
using System.Linq.Expressions;
using System.Reactive;

using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Collections.Generic;

using NodaTime.Text;
using NodaTime;

using Sytaro.LandeLin.Extensions;
using _Resources = Sytaro.Core.Properties.Resources;
using Sytaro.LandeLin.Providers;


using ReactiveUI;
using DynamicData;
using Sytaro.Core.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using System.Reactive.Subjects;
using Sytaro.Core.Localization;
using NodaTime.Extensions;
using Sytaro.Core.Enums;
using Splat;
using System.Reactive.Concurrency;

namespace Sytaro.LandeLin.ViewModels

{
    public class EditFirmwareGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEditFirmwareGeneralViewModel
    {
        private IFirmwareProvider _controllerFirmwareProvider;
        private IServiceFactory _serviceFactory;
        private readonly Interaction<string, bool> _saveConfirmation;
        private Sytaro.Client.Entities.FirmwareFile _controllerFirmware;
        private IEditFirmwareViewModel _parentViewModel;
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();





        /// <summary>
        /// Null service arguments fall back to the Splat locator. Only a firmware provider that
        /// still cannot be found throws.
        /// </summary>
        public EditFirmwareGeneralViewModel(IScreen screen, FirmwareFile controllerFirmware, IServiceFactory serviceFactory = null, IFirmwareProvider controllerFirmwareProvider = null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            HostScreen = screen;

            _controllerFirmwareProvider = controllerFirmwareProvider ?? Locator.Current.GetService<IFirmwareProvider>();
            if (_controllerFirmwareProvider == null)
            {
                throw new System.Exception("Could not locate provider.");
            }

            _title = _Resources.ResourceManager.GetString("General", TranslationSource.Instance.CurrentCulture);

            // The label is chosen from the caller's argument before null is replaced below. A null
            // or unsaved file (ControllerFirmwareId 0) gets the localized new-firmware label,
            // while a file with id 12 shows its RawVersion instead.
            string breadcrumbItem2ndName = "";

            //check if controller firmware null or if this controller firmware trying to be edited (controllerControllerId=0)
            if (controllerFirmware != null && controllerFirmware.ControllerFirmwareId != 0)
                breadcrumbItem2ndName = controllerFirmware.RawVersion;
            else
                breadcrumbItem2ndName = _Resources.ResourceManager.GetString("FirmwareNewControllerFirmware", TranslationSource.Instance.CurrentCulture);

            // The label comes first and the tab title second, e.g. [RawVersion, localized
            // General].
            Breadcrumbs = new List<string>(2) { breadcrumbItem2ndName, _title };

            // Makes sure the constructor leaves a file for the save command to send, even when the
            // tab opens for a new firmware.
            if (controllerFirmware is null)
            {
                controllerFirmware = new FirmwareFile();
            }

            ControllerFirmware = controllerFirmware;

            _saveConfirmation = new Interaction<string, bool>();


            // Saves the file through the provider; the saved file replaces the edited one.
            SaveCommand = ReactiveCommand.CreateFromTask(() => _controllerFirmwareProvider.SaveControllerFirmwareAsync(ControllerFirmware));
            // A result whose SavedObject is null or not a FirmwareFile leaves the edited file in
            // place. RaiseAndSetIfChanged only notifies when the reference differs.
            SaveCommand.Subscribe(result => { if (result.SavedObject is FirmwareFile saved) ControllerFirmware = saved; });
            // Handling ThrownExceptions keeps a failed save from reaching ReactiveUI's default
            // exception handler. The failure is only logged and ControllerFirmware is left
            // unchanged.
            SaveCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error saving firmware", ex));

            HeaderCommands = new List<CommandWrapper>()  //this defines the toolbar at the top right area
            {
                new CommandWrapper { Content = _Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand }
            };
        }

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public Sytaro.Client.Entities.FirmwareFile ControllerFirmware
        {
            get => _controllerFirmware;
            set => this.RaiseAndSetIfChanged(ref _controllerFirmware, value);
        }

        public IEditFirmwareViewModel ParentViewModel
        {
            get => _parentViewModel;
            set => this.RaiseAndSetIfChanged(ref _parentViewModel, value);
        }

        public ReactiveCommand<System.Reactive.Unit, Sytaro.Core.UI.GenericSaveEventArgs> SaveCommand { get; set; }

        // Reference to IScreen that owns the routable view model.
        public IScreen HostScreen { get; protected set; }

        // Unique identifier for the routable view model.
        public string UrlPathSegment
        {
            get
            {
                // This is a fixed segment, so every instance of this tab shares the same routing
                // path.
                return "editcontrollerfirmwaregeneral";
            }
        }

        public ViewModelActivator Activator => _viewModelActivator;


    }
}
