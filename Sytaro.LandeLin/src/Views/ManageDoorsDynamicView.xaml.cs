/*
 * A WPF view for managing doors that ties its buttons, key bindings, filter checkboxes, search
 * box, door grid and advanced-search panel to an IManageDoorsDynamicViewModel through ReactiveUI
 * bindings created on activation. On activation it also answers the view model's
 * removal-confirmation interaction with a MahApps Yes/No dialog and shows or hides the video
 * column. The activation subscription is stored in _disposables, and the view disposes itself from
 * its own Unloaded event. Disposal clears WPF bindings, detaches the view model and releases those
 * subscriptions.
 */
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using System.Reactive.Concurrency;  
using System.Reactive.Linq;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.ViewModels;
using System.Reactive;
using System.Windows.Data;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.LandeLin.Views
{
    public partial class ManageDoorsDynamicView : ReactiveUserControl<IManageDoorsDynamicViewModel>, IDisposable
    {
        /// <summary>
        /// Holds the subscription returned by WhenActivated, so disposing it also stops activation
        /// handling for this view.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// Set only after a disposal attempt completes without throwing, so repeated Dispose calls
        /// do nothing.
        /// </summary>
        private bool _isDisposed = false;

        public ManageDoorsDynamicView()
        {
            InitializeComponent();

            // Unload triggers a full Dispose, so a second load finds the activation subscription
            // already disposed and its bindings are not created again.
            this.Unloaded += OnUnloaded;

            this.WhenActivated(d =>
            {
                d(Disposable.Create(() => System.Console.WriteLine("   ManageDoorsDynamicView disposed")));
                // Mirrors ViewModel into DataContext so any plain WPF {Binding} in the XAML
                // resolves against the same view model.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));
                // The refresh command is bound to both a button and a key binding so either one
                // runs it.
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.keyRefresh));

                d(this.BindCommand(ViewModel, vm => vm.GlobalLockdownCommand, v => v.btnGlobalLockdown));

                d(this.BindCommand(ViewModel, vm => vm.NewDoorCommand, v => v.btnNewDoor));
                d(this.BindCommand(ViewModel, vm => vm.NewDoorCommand, v => v.keyNew));

                d(this.BindCommand(ViewModel, vm => vm.RemoveSelectedDoorsCommand, v => v.btnRemoveSelected));
                d(this.BindCommand(ViewModel, vm => vm.ViewAdvancedSearch, v => v.btnViewAdvancedSearch));
                d(this.BindCommand(ViewModel, vm => vm.CloseAdvancedSearch, v => v.btnCloseAdvancedSearch));
                d(this.BindCommand(ViewModel, vm => vm.SaveAdvancedSearchCriteria, v => v.btnSaveAdvancedSearchCriteria));
                d(this.BindCommand(ViewModel, vm => vm.SubmitAdvancedSearch, v => v.btnSubmitAdvancedSearch));

                d(this.BindCommand(ViewModel, vm => vm.GlobalLockdownCommand, v => v.btnGlobalLockdown));

                // update the view model's online and offline filters based on the checkbox values
                d(this.Bind(ViewModel, vm => vm.OnlineFilter, v => v.cbOnline.IsChecked));
                d(this.Bind(ViewModel, vm => vm.OfflineFilter, v => v.cbOffline.IsChecked));

                // Two-way binding: typing updates SearchText, and changes made in the view model
                // update the text box.
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));

                // Two-way binding, so the view model can set or clear the select-all box as well
                // as read it.
                d(this.Bind(ViewModel, vm => vm.AllSelected, v => v.cbSelectAll.IsChecked));
                d(this.Bind(ViewModel, vm => vm.ConnectableFilter, v => v.cbConnectable.IsChecked));
                d(this.Bind(ViewModel, vm => vm.DoorOpenFilter, v => v.cbDoorOpen.IsChecked));
                d(this.Bind(ViewModel, vm => vm.DoorClosedFilter, v => v.cbDoorClosed.IsChecked));
                d(this.Bind(ViewModel, vm => vm.UnlockedFilter, v => v.cbUnlocked.IsChecked));
                d(this.Bind(ViewModel, vm => vm.LockedFilter, v => v.cbLocked.IsChecked));
                d(this.Bind(ViewModel, vm => vm.LockDownFilter, v => v.cbLockDown.IsChecked));
                d(this.Bind(ViewModel, vm => vm.DoorHasUpdatesFilter, v => v.cbDoorHasUpdates.IsChecked));

                d(this.OneWayBind(ViewModel, vm => vm.Doors, v => v.gridDoors.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                // The inverse hint swaps visibility with the close button: when ShowAdvancedSearch
                // is true this button is collapsed and the close button on the next line is shown.
                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.btnViewAdvancedSearch.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.btnCloseAdvancedSearch.Visibility));
                d(this.BindCommand(ViewModel, vm => vm.ImportCommand, v => v.btnImport));
                d(this.BindCommand(ViewModel, vm => vm.ExportCommand, v => v.btnExport));

                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.gridAdvancedSearchActions.Visibility));
                // Also inverse, so the standard action row and the advanced-search action row are
                // never visible together.
                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.gridStandardActions.Visibility,
                    BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.SavedAdvancedSearchCriteriaList,
                    v => v.listSavedAdvancedSearchCriteria.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.DoorAdvancedSearchVM, v => v.advancedSearchVM.ViewModel));

                // Handles the view model's ConfirmRemove interaction by showing an async Yes/No
                // dialog on the main window, with button texts and messages looked up for the
                // current culture.
                d(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;

                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };


                    var r = await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorConfirmRemoval", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorConfirmRemovalDesc", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        MessageDialogStyle.AffirmativeAndNegative, settings);


                    // Only the affirmative button yields true. Choosing "No", which maps to
                    // Negative, yields false.
                    interaction.SetOutput((r == MessageDialogResult.Affirmative));
                }));

                // Follows IsVideoIntegrationEnabled through ViewModel changes. For example, true
                // makes VideoColumn visible and false collapses it.
                d(this.WhenAnyValue(x => x.ViewModel.IsVideoIntegrationEnabled)
                    .Subscribe(x =>
                    {
                        VideoColumn.Visibility = x ? Visibility.Visible : Visibility.Collapsed;
                    }));

                // Gives the control focus each time it is activated.
                this.Focus();
            }).DisposeWith(_disposables);
        }

        // Finalizer/destructor for backup cleanup
        ~ManageDoorsDynamicView()
        {
            // Passing false skips all managed cleanup, so from the finalizer this only logs and
            // marks the instance disposed.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is no longer queued, so Dispose(false) will
            // not run later.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Follows the standard dispose pattern, where disposing is true for explicit calls and
        /// false from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            System.Console.WriteLine("ManageDoorsDynamicView Dispose");
            System.Console.WriteLine($"ManageDoorsDynamicView Dispose called at {DateTime.Now}");

            // Exceptions are caught and written to the console instead of being rethrown, and an
            // exception leaves _isDisposed false, so a later call tries again.
            try
            {
                if (disposing)
                {
                    // Clear all bindings to prevent memory leaks
                    BindingOperations.ClearAllBindings(this);

                    // Clear DataContext
                    DataContext = null;
                    // Clearing ViewModel and DataContext detaches the view model from this view
                    // before the activation subscriptions are disposed on the following lines.
                    ViewModel = null;

                    // Dispose ReactiveUI subscriptions
                    _disposables.Dispose();

                    // Unsubscribe from events
                    Unloaded -= OnUnloaded;

                    // Clear grid bindings

                    if (gridDoors != null)
                    {
                        // Clears bindings on the grid and nulls ItemsSource so the grid no longer
                        // holds the view model's Doors collection.
                        BindingOperations.ClearAllBindings(gridDoors);
                        gridDoors.ItemsSource = null;
                    }

                    // Clear header viewmodel bindings
                    if (header != null)
                    {
                        // Clears any WPF bindings on the child header control, whose ViewModel was
                        // set by the one-way binding during activation.
                        BindingOperations.ClearAllBindings(header);
                    }

                    // Clear advanced search viewmodel bindings
                    if (advancedSearchVM != null)
                    {
                        BindingOperations.ClearAllBindings(advancedSearchVM);
                    }

                    // Forces a collection and waits for pending finalizers. This only runs on the
                    // explicit-dispose path.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                _isDisposed = true;
                System.Console.WriteLine($"ManageDoorsDynamicView Dispose completed at {DateTime.Now}");
            }
            catch (Exception ex)
            {
                // Log any disposal errors but don't throw
                System.Console.WriteLine($"Error during ManageDoorsDynamicView Dispose: {ex.Message}");
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine("ManageDoorsDynamicView Unloaded event fired");
            // Unloaded is the only place in this class that calls Dispose.
            Dispose();
        }
    }
}
