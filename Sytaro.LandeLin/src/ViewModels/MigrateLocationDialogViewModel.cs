/*
 * A dialog view model for choosing another location to migrate an existing one into. The
 * constructor subscribes to the location provider's live list, sorts it by name, drops the
 * original location and binds the result to ExistingLocations on the dispatcher. OK is enabled
 * only for a different, nonzero selection; running it asks the provider to migrate and passes the
 * returned integer to Close, while Cancel closes with 0.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Core.Common;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class MigrateLocationDialogViewModel : CustomDialogViewModel<int>, IRoutableViewModel
    {
        private ILocationProvider _locationProvider;

        public ReactiveCommand<Unit, Unit> CancelCommand;
        public ReactiveCommand<Unit, Unit> RemoveLocation;

        private Location _originalLocation;
        private Location _selectedNewLocation;
        private CustomObservableCollection<Tuple<string>> _existingCities;
        private readonly ReadOnlyObservableCollection<Location> _existingLocations;
        private readonly ReadOnlyObservableCollection<Tuple<string>> _existingPostalCodeList;

        private string _title;

        public ReactiveCommand<Unit, int> OkCommand { get; private set; }

        public Location OriginalLocation
        {
            get { return _originalLocation; }
            set { this.RaiseAndSetIfChanged(ref _originalLocation, value); }
        }

        public Location SelectedNewLocation
        {
            get { return _selectedNewLocation; }
            set { this.RaiseAndSetIfChanged(ref _selectedNewLocation, value); }
        }

        public CustomObservableCollection<Tuple<string>> ExistingCities
        {
            get { return _existingCities; }
            set { this.RaiseAndSetIfChanged(ref _existingCities, value); }
        }

        public string Title
        {
            get { return _title; }
            set { this.RaiseAndSetIfChanged(ref _title, value); }
        }

        protected bool LocationNameIsUnique { get; set; }

        #region ValidationHelpers

        public ReadOnlyObservableCollection<Location> ExistingLocations => _existingLocations;
        public ReadOnlyObservableCollection<Tuple<string>> ExistingPostalCodeList => _existingPostalCodeList;

        #endregion


        public MigrateLocationDialogViewModel(IScreen screen, Location location, string title = "",ILocationProvider locationProvider = null)
        {
            _title = title;
            OriginalLocation = location;
            // An injected provider takes precedence; otherwise it is resolved from the Splat
            // service locator.
            _locationProvider = locationProvider ?? Locator.Current.GetService<ILocationProvider>();

            // The filter captures the constructor's location argument, not the OriginalLocation
            // property, so later changes to OriginalLocation do not change which entry is hidden;
            // location must not be null.
            var locationsExcludingCurrent = _locationProvider.All.Connect()
                .Sort(SortExpressionComparer<Location>.Ascending(x => x.LocationName), SortOptimisations.None,100)
                .ObserveOnDispatcher()
                .Filter(x => x.LocationId != location.LocationId)
                .Bind(out _existingLocations, 25)
                .DisposeMany()
                .Subscribe();

            // For example, with an original id of 5, selecting id 5 or id 0 keeps OK disabled,
            // while selecting id 7 enables it; OriginalLocation must be non-null when this runs.
            var okCanExecute = this.WhenAnyValue(x => x.SelectedNewLocation)
                                .Select(x => x != null && 
                                             x.LocationId != 0 &&
                                             x.LocationId != OriginalLocation.LocationId);


            // The integer produced by the provider's migrate task becomes the command's output.
            OkCommand = ReactiveCommand.CreateFromTask(_ => _locationProvider.MigrateLocationAsync(OriginalLocation.LocationId, SelectedNewLocation.LocationId), okCanExecute);

            // The dialog closes with whatever integer the migration returned.
            OkCommand.Subscribe(result => Close(result));
            // A failed migration is only logged, so the dialog stays open.
            OkCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error with location dialog", ex));

            CancelCommand = ReactiveCommand.Create(() => Close(0));
            CancelCommand.Subscribe();
            // Cancel failures are logged and then thrown again.
            CancelCommand.ThrownExceptions.Subscribe(ex => { this.Log().ErrorException("Cancel Error", ex); throw ex; });
        }

        #region IRoutableViewModel Implementation

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// This is the fixed route segment that ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment
        {
            get { return "migratelocationdialog"; }
        }

        #endregion

    }
}
