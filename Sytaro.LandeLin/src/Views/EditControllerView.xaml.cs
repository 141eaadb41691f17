/*
 * Hosts the tabbed controller editor and binds its header, tabs and selected tab to the view model
 * while the view is active. When the user leaves the assigned-offline-doors tab, the selection is
 * put back, that tab is asked to resolve unsaved changes, and the move goes ahead only if it
 * allows leaving. That tab's unsaved-changes interaction is answered with a Metro dialog whose
 * buttons map to Save, Revert or Cancel. The selected tab's breadcrumbs and header commands are
 * copied into the shared header view model whenever they change, and every subscription ends on
 * deactivation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views.Extensions;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditControllerView.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    public partial class EditControllerView : IViewFor<IEditControllerViewModel>
    {
        /// <summary>
        /// True while this code resets the tab selection itself, so the SelectionChanged events
        /// that reset raises are ignored instead of starting the unsaved-changes check again.
        /// </summary>
        private bool _suppressTabChangeHandling;

        public EditControllerView()
        {
            InitializeComponent();
            // Each binding, handler and subscription is passed to d so it is disposed when the
            // view deactivates.
            this.WhenActivated(d =>
                               {
                                   // DataContext follows ViewModel so XAML bindings and these code
                                   // bindings use the same view model.
                                   d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                                   d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                                   d(this.OneWayBind(ViewModel, vm => vm.TabItems, v => v.tabs.ItemsSource));
                                   // Two-way, so a tab the user picks updates SelectedItem and a
                                   // SelectedItem set by the view model switches the tab.
                                   d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.tabs.SelectedItem));

                                   // The async lambda is an async void handler, so WPF completes
                                   // the selection change before the awaited check resumes;
                                   // OnTabSelectionChangedAsync therefore puts the old tab back
                                   // itself.
                                   SelectionChangedEventHandler tabSelectionChanged = async (s, e) => await OnTabSelectionChangedAsync(e);
                                   tabs.SelectionChanged += tabSelectionChanged;
                                   d(Disposable.Create(() => tabs.SelectionChanged -= tabSelectionChanged));

                                   // First() requires TabItems to contain an
                                   // IEditAssignedOfflineDoorsViewModel; with none, activation
                                   // throws InvalidOperationException.
                                   d(ViewModel.TabItems.OfType<IEditAssignedOfflineDoorsViewModel>().First().UnsavedChangesConfirmation.RegisterHandler(
                                       async interaction =>
                                       {
                                           var metroWindow = Application.Current.MainWindow as MetroWindow;

                                           // Each resource lookup falls back to English text when
                                           // the key has no value for the current culture.
                                           var settings = new MetroDialogSettings
                                                          {
                                                              AffirmativeButtonText = Core.Properties.Resources.ResourceManager.GetString("SaveNow", TranslationSource.Instance.CurrentCulture) ?? "Save Now",
                                                              NegativeButtonText = Core.Properties.Resources.ResourceManager.GetString("DiscardChanges", TranslationSource.Instance.CurrentCulture) ?? "Discard Changes",
                                                              ColorScheme = MetroDialogColorScheme.Theme,
                                                          };

                                           var title = Core.Properties.Resources.ResourceManager.GetString("UnsavedChangesPromptTitle", TranslationSource.Instance.CurrentCulture)
                                                       ?? "Unsaved Changes";
                                           var message = Core.Properties.Resources.ResourceManager.GetString("UnsavedChangesPromptMessage", TranslationSource.Instance.CurrentCulture)
                                                         ?? "You have unsaved changes that must be saved for this configuration to take effect. Please choose to either save or discard your changes before leaving.";

                                           var r = await DialogManager.ShowMessageAsync(
                                                       metroWindow,
                                                       title,
                                                       message,
                                                       MessageDialogStyle.AffirmativeAndNegative,
                                                       settings);

                                           // Affirmative (Save Now) maps to Save and Negative
                                           // (Discard Changes) to Revert; any other result maps to
                                           // Cancel.
                                           OfflineDoorUnsavedChangesAction action;
                                           if (r == MessageDialogResult.Affirmative)
                                               action = OfflineDoorUnsavedChangesAction.Save;
                                           else if (r == MessageDialogResult.Negative)
                                               action = OfflineDoorUnsavedChangesAction.Revert;
                                           else
                                               action = OfflineDoorUnsavedChangesAction.Cancel;

                                           // Completes the interaction so the view model that
                                           // raised it receives the chosen action.
                                           interaction.SetOutput(action);
                                       }));

                                   // The chained WhenAnyValue emits again when ViewModel,
                                   // SelectedItem or Breadcrumbs changes, so switching tabs also
                                   // updates the header.
                                   d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs)
                                        .Subscribe(
                                            b =>
                                            {
                                                ViewModel.Header.Breadcrumbs = b;
                                            }));

                                   d(this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands)
                                        .Subscribe(
                                            commands =>
                                            {
                                                // A null command list still replaces the header's
                                                // collection with an empty one, so the previous
                                                // tab's commands disappear.
                                                if (commands == null) ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();
                                                else
                                                {
                                                    // The header gets a new collection on each change,
                                                    // filled with the tab's commands in their original
                                                    // order.
                                                    ViewModel.Header.HeaderCommands = new CustomObservableCollection<CommandWrapper>();

                                                    foreach (var c in commands)
                                                    {
                                                        ViewModel.Header.HeaderCommands.Add(c);
                                                    }
                                                }
                                            }));
                               });
        }

        /// <summary>
        /// Runs for each tab selection change that is not caused by this method's own resets.
        /// </summary>
        private async System.Threading.Tasks.Task OnTabSelectionChangedAsync(SelectionChangedEventArgs e)
        {
            if (_suppressTabChangeHandling || ViewModel == null) {
                return;
            }

            // Changes with nothing removed or nothing added, such as the first selection, need no
            // check and are left as they are.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) {
                return;
            }

            // Only leaving the assigned-offline-doors tab is checked; moves away from any other
            // tab pass through.
            var leavingTab = e.RemovedItems[0] as IEditAssignedOfflineDoorsViewModel;
            if (leavingTab == null) {
                return;
            }

            var newTab = e.AddedItems[0] as TabReactiveObject;

            // Puts both the control and the view model back on the tab being left while the flag
            // mutes the resulting events, so the dialog appears with that tab still shown.
            _suppressTabChangeHandling = true;
            tabs.SelectedItem = leavingTab;
            ViewModel.SelectedItem = leavingTab as TabReactiveObject;
            _suppressTabChangeHandling = false;

            // If this returns false, the user stays on the tab being left and the requested tab is
            // dropped.
            var canLeave = await leavingTab.HandleUnsavedChangesBeforeLeaveAsync();
            if (!canLeave) {
                return;
            }

            // Leaving is allowed, so the originally requested tab is selected with the handler
            // muted again.
            _suppressTabChangeHandling = true;
            tabs.SelectedItem = newTab;
            ViewModel.SelectedItem = newTab;
            _suppressTabChangeHandling = false;
        }

        /// <summary>
        /// Backed by a dependency property so the view model can be set through XAML bindings.
        /// </summary>
        public IEditControllerViewModel ViewModel
        {
            get { return (IEditControllerViewModel) GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(IEditControllerViewModel), typeof(EditControllerView), new PropertyMetadata(null));

        /// <summary>
        /// Untyped ReactiveUI access; the setter's cast throws if the value is not an
        /// IEditControllerViewModel.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IEditControllerViewModel)value; }
        }
    }
}
