/*
 * Backs a dialog in which the operator chooses a lock type for a new door. The constructor creates
 * a Door pre-filled with the operator's default organization and the default location. It then
 * loads the application configuration and builds the option list from the LockType enum, filtered
 * by that configuration. Accept is enabled once the door's LockType has a positive value and
 * returns the Door through Close, while cancel returns null.
 */
using NLog;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using Sytaro.LandeLin.Extensions.Dialogs;
using System.Reactive;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    public class SelectLockTypeDialogViewModel : CustomDialogViewModel<Door>, IRoutableViewModel
    {
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;
        private ILocationProvider _locationProvider;
        public string Title => "Select Lock Type";

        public string UrlPathSegment => "selectuserdialog";

        public IScreen HostScreen { get; private set; }

        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }

        #region props

        private SytaroConfiguration _configuration;
        public SytaroConfiguration Configuration
        {
            get => _configuration;
            set => this.RaiseAndSetIfChanged(ref _configuration, value);
        }
        private Door _door;
        public Door Door
        {
            get => _door;
            set => this.RaiseAndSetIfChanged(ref _door, value);
        }

        private IEnumerable<LockTypeKeyValuePair> _lockTypeOptions;
        public IEnumerable<LockTypeKeyValuePair> LockTypeOptions
        {
            get => _lockTypeOptions;
            set => this.RaiseAndSetIfChanged(ref _lockTypeOptions, value);
        }

        #endregion props

        public SelectLockTypeDialogViewModel(IScreen screen)
        {
            HostScreen = screen;

            Door = new Door();

            var settingsProvider = Locator.Current.GetService<ISettingsProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            _locationProvider = Locator.Current.GetService<ILocationProvider>();

            Configuration = settingsProvider.GetApplicationConfiguration();

            // Organization and location come from provider defaults, not from anything chosen in
            // this dialog.
            Door.OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid();
            Door.LocationId = _locationProvider.GetDefaultLocationId();

            // Configuration must be loaded first, because the SwitchTechCore option depends on it.
            LockTypeOptions = BuildLockTypesList();

            // The zero default of LockType, or any negative value, keeps accept disabled.
            IObservable<bool> validDoor = this.WhenAnyValue(x => x.Door.LockType, ld => (int)ld > 0);

            AffirmativeCommand = ReactiveCommand.Create(() =>
            {
                Close(Door);

            }, validDoor);
            AffirmativeCommand.Subscribe();

            // Cancel has no enable condition and closes with null instead of the Door.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                Close(null);

            }, null);
            CancelCommand.Subscribe();

        }

        /// <summary>
        /// Walks the LockType values in Enum.GetValues order, which is sorted by underlying value,
        /// and returns the ones that may be offered, each paired with display text. Zero is
        /// skipped, the two DPS types are dropped, and SwitchTechCore depends on configuration. All
        /// other values are added.
        /// </summary>
        public List<LockTypeKeyValuePair> BuildLockTypesList()
        {
            List<LockTypeKeyValuePair> options = new List<LockTypeKeyValuePair>();
            bool allowAlt = _clientStateProvider.EnableAdvancedDoorFeatures;

            Type type = typeof(LockType);
            Array values = Enum.GetValues(type);
            foreach (var obj in values)
            {
                // The enum field is looked up by the value's name to read its attributes. A value
                // with no matching field is left out.
                FieldInfo fi = obj.GetType().GetField(obj.ToString());
                if (fi != null)
                {
                    var attributes = (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    // Display text is the first DescriptionAttribute's text when present and
                    // non-empty; otherwise it is the enum name itself.
                    string modeStr = attributes.Length > 0 && !string.IsNullOrEmpty(attributes[0].Description)
                        ? attributes[0].Description
                        : obj.ToString();

                    // The zero value is never listed, which matches the accept rule that requires
                    // a positive lock type.
                    if ((LockType)obj != default(LockType))
                    {
                        // The legacy DPS lock types are never offered.
                        if ((LockType)obj == LockType.CylindricalDPS || (LockType)obj == LockType.MortiseDPS)
                        {

                        }
                        else if ((LockType)obj == LockType.SwitchTechCore)
                        {
                            // SwitchTechCore appears only when the loaded configuration has
                            // EnableSwitchTechIntegration set. A missing configuration hides it.
                            if (Configuration != null && Configuration.EnableSwitchTechIntegration)  //must be enabled to allow it
                            {
                                options.Add(new LockTypeKeyValuePair() { Key = (LockType)obj, Description = modeStr });
                            }
                        }
                        else
                        {
                            options.Add(new LockTypeKeyValuePair() { Key = (LockType)obj, Description = modeStr });
                        }
                    }
                }
            }

            return options;

        }
    }

}
