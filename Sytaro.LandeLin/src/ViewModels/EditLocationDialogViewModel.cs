/*
 * Edits a Location and saves it through the location provider, returning the saved location's id
 * to the dialog caller, or 0 on cancel. The constructor connects to the provider's All cache and
 * binds two read-only collections on the main thread: one single-element tuple per location's
 * postal code, and the locations sorted by name. OK is enabled only while the location name is not
 * blank; it saves, closes with the saved id, then refreshes the door provider. RemoveLocation
 * first opens a migrate dialog and removes the current location only if that dialog returns a
 * nonzero location id. Errors from OK, Cancel and RemoveLocation are logged.
 */
using System;
using System.Collections.Generic;
using ReactiveUI;
using Splat;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using System.Reactive;
using System.Reactive.Linq;
using System.Collections.ObjectModel;
using DynamicData.Binding;
using DynamicData;
using Sytaro.LandeLin.Support;
using Sytaro.Core;
using Sytaro.Core.Common;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditLocationDialogViewModel : CustomDialogViewModel<int>, IRoutableViewModel, IEnableLogger
    {
        #region Private Members
        /// <summary>
        /// Resolved from the locator and used only by RemoveLocation to show the migrate dialog.
        /// </summary>
        ICustomDialogManager _dialogManager;
        ILocationProvider _locationProvider;
        /// <summary>
        /// Always resolved from the locator; refreshed after each save and after each removal.
        /// </summary>
        IDoorProvider _doorProvider;
        public ReactiveCommand<Unit, Unit> CancelCommand;
        public ReactiveCommand<Unit, Unit> RemoveLocation;
        Location _currentLocation;
        CustomObservableCollection<Tuple<string>> _existingCities;
        private string _title;
        /// <summary>
        /// Filled by the Bind in the constructor, sorted ascending by LocationName.
        /// </summary>
        readonly ReadOnlyObservableCollection<Location> _existingLocations;
        /// <summary>
        /// One entry per location, so two locations sharing a postal code give two equal entries.
        /// </summary>
        readonly ReadOnlyObservableCollection<Tuple<string>> _existingPostalCodeList;
        #endregion
        #region Public Properties
        public ReactiveCommand<Unit, int> OkCommand { get; private set; }
        public Location CurrentLocation { get { return _currentLocation; } set { this.RaiseAndSetIfChanged(ref _currentLocation, value); } }
        
        /// <summary>
        /// List of existing cities to match against
        /// </summary>
        public CustomObservableCollection<Tuple<string>> ExistingCities { get { return _existingCities; } set { this.RaiseAndSetIfChanged(ref _existingCities, value); } }
        /// <summary>
        /// "Adding" or "Updating"
        /// </summary>
        public string Title { get { return _title; } set { this.RaiseAndSetIfChanged(ref _title, value); } }
        /// <summary>
        /// Set to false if LocationName exists in the system.
        /// </summary>
        protected bool LocationNameIsUnique { get; set; }
        public ReadOnlyObservableCollection<Location> ExistingLocations => _existingLocations;

        public ReadOnlyObservableCollection<Tuple<string>> ExistingPostalCodeList => _existingPostalCodeList;
        /// <summary>
        /// Key Value pairs of US 2-character state abbrev and the full state name
        /// </summary>
        public IDictionary<string, string> USStates { get { return LocationHelper.USStates; } }
        #endregion
        #region Constructors
        /// <summary>
        /// Only the location provider falls back to the locator; a null screen is stored as-is as
        /// HostScreen.
        /// </summary>
        public EditLocationDialogViewModel(IScreen screen, Location location, string title = "", ILocationProvider locationProvider = null)
        {
            HostScreen = screen;
            _title = title;
            CurrentLocation = location;

            _locationProvider = locationProvider ?? Locator.Current.GetService<ILocationProvider>();
            _doorProvider = Locator.Current.GetService<IDoorProvider>();

            _dialogManager = Locator.Current.GetService<ICustomDialogManager>();

            // Each pipeline below subscribes to this change-set stream separately, and each
            // receives the cache's current contents first.
            var locationProviderSourceCache = _locationProvider.All.Connect();

            LocationNameIsUnique = true;

            ExistingCities = new CustomObservableCollection<Tuple<string>>();
            // ObserveOn moves changes to the UI thread before Bind, since the bound collection is
            // read by UI bindings.
            locationProviderSourceCache.Transform(x => new Tuple<string>(x.PostalCode)).ObserveOn(RxApp.MainThreadScheduler).Bind(out _existingPostalCodeList).Subscribe(); ;


            // DisposeMany disposes locations that implement IDisposable when they leave the cache
            // or the subscription ends.
            locationProviderSourceCache
                .Sort(SortExpressionComparer<Location>.Ascending(x => x.LocationName))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _existingLocations)
                .DisposeMany()
                .Subscribe();
            // Tracks the nested path, so it reacts both to a new CurrentLocation and to edits of
            // its LocationName; a name of "  " disables OK.
            var canAffirm = this.WhenAny(x => x.CurrentLocation.LocationName, x => !string.IsNullOrWhiteSpace(x.Value));
            OkCommand = ReactiveCommand.CreateFromTask(async _ =>
            {

                Location editedLocation;
                // The id of the location returned by the provider, not of CurrentLocation, is what
                // the dialog returns.
                editedLocation = await _locationProvider.UpdateLocationAsync(CurrentLocation);

                // The dialog result is delivered before the door refresh is awaited; a refresh
                // error still reaches ThrownExceptions below.
                Close(editedLocation.LocationId);
                await _doorProvider.RefreshAsync();
                return editedLocation.LocationId;
            },
                  canAffirm);
            OkCommand.Subscribe(result =>
            {
            });

            // Subscribing here keeps ReactiveUI from sending command errors to
            // RxApp.DefaultExceptionHandler.
            OkCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error with location dialog", ex);
            });


            //Default cancel command
            CancelCommand = ReactiveCommand.Create(() => Close(0));
            // 0 is the cancel result; RemoveLocation likewise treats 0 from the migrate dialog as
            // no choice.
            CancelCommand.Subscribe();
            CancelCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Cancel Error", ex);
                throw ex;
            });


            //Remove Location Command
            RemoveLocation = ReactiveCommand.CreateFromTask(async _ =>
                {
                    MigrateLocationDialogViewModel migrateLocationDialogVM = new MigrateLocationDialogViewModel(HostScreen, CurrentLocation, "Assign New Location");
                    int resultLocationId = await _dialogManager.ShowDialogAsync(migrateLocationDialogVM);
                    // A 0 result from the migrate dialog leaves this location in place and this
                    // dialog open.
                    if (resultLocationId != 0)
                    {
                        //If a location was selected, delete this one and update any doors that need to be migrated
                        bool result = await _locationProvider.RemoveLocationAsync(CurrentLocation.LocationId);
                        // Closes with the replacement location's id, not the id of the location
                        // just removed.
                        Close(resultLocationId);
                        await _doorProvider.RefreshAsync();
                    }
                });
            RemoveLocation.Subscribe();
            RemoveLocation.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error removing location", ex);
            });
        }
        #endregion
        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "editlocationdialog";
    }
}
