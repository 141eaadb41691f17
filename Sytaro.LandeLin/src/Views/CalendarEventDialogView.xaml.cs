/*
 * Edits one calendar event in a MahApps Metro dialog by binding its controls to a
 * CalendarEventDialogViewModel through ReactiveUI. On activation, the view binds the name and
 * notes text, the start and end day and time choices, and the month and year labels. It hides the
 * end-time controls for all-day events and wires the cancel, OK and delete buttons to commands.
 * Each binding is handed to the activation disposable, so it is removed when the view deactivates.
 */
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Core.Common;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for CalendarEventDialogView.xaml.
    /// </summary>
    public partial class CalendarEventDialogView : BaseMetroDialog, IViewFor<CalendarEventDialogViewModel>
    {
        public CalendarEventDialogView()
        {
            // This must run before WhenActivated, because the bindings refer to named controls
            // that the XAML creates.
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.Bind(ViewModel, vm => vm.CurrentCalendarEvent.Name, v => v.txtName.Text));
                d(this.Bind(ViewModel, vm => vm.CurrentCalendarEvent.Notes, v => v.txtNotes.Text));

                // Set up the ItemsSource bindings for our ComboBox controls.
                d(this.OneWayBind(ViewModel, vm => vm.DaysInMonth, v => v.comboStartDay.ItemsSource));
                // Days are bound through SelectedValue, while the time combos below use
                // SelectedItem.
                d(this.Bind(ViewModel, vm => vm.SelectedStartDay, v => v.comboStartDay.SelectedValue));

                // One way label binding for each month and year pair.
                d(this.OneWayBind(ViewModel, vm => vm.CalendarEventMonthName, v => v.lblStartMonth.Content));
                d(this.OneWayBind(ViewModel, vm => vm.CalendarEventYear, v => v.lblStartYear.Content));

                // End days come from DaysRemainingInMonth, and both end labels reuse the start
                // month and year properties, so start and end share one month.
                d(this.OneWayBind(ViewModel, vm => vm.DaysRemainingInMonth, v => v.comboEndDay.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.CalendarEventMonthName, v => v.lblEndMonth.Content));
                d(this.OneWayBind(ViewModel, vm => vm.CalendarEventYear, v => v.lblEndYear.Content));
                d(this.Bind(ViewModel, vm => vm.SelectedEndDay, v => v.comboEndDay.SelectedValue));

                // Bind our time option observable collections to our comboboxes.
                d(this.OneWayBind(ViewModel, vm => vm.StartTimeOptions, v => v.comboStartTime.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedStartTimeOption, v => v.comboStartTime.SelectedItem));

                d(this.OneWayBind(ViewModel, vm => vm.EndTimeOptions, v => v.comboEndTime.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedEndTimeOption, v => v.comboEndTime.SelectedItem));

                // Hide our combo/labels if this event is an all day type event.
                d(this.OneWayBind(ViewModel, vm => vm.AllDay, v => v.comboEndTime.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.AllDay, v => v.lblEndTime.Visibility, BooleanToVisibilityHint.Inverse));

                // Bind our buttons.
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton));
                // BindCommand also makes each button's enabled state follow its command's
                // CanExecute.
                d(this.BindCommand(ViewModel, vm => vm.OkCommand,     v => v.PART_AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.DeleteCommand, v => v.PART_DeleteButton));

                // Bind our title.
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
            });
        }

        /// <summary>
        /// The default of null leaves the bindings without a source until a view model is assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
                    "ViewModel",
                    typeof(CalendarEventDialogViewModel),
                    typeof(CalendarEventDialogView), new PropertyMetadata(null));

        public CalendarEventDialogViewModel ViewModel
        {
            get => (CalendarEventDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }
        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A value that is not a CalendarEventDialogViewModel makes this cast throw, while null
            // passes through.
            set => ViewModel = (CalendarEventDialogViewModel)value;
        }
    }
}
