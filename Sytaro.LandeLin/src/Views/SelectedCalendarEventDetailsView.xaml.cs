/*
 * Code-behind for a panel that shows details of the selected calendar event, bound to its view
 * model through ReactiveUI. Activation binds the details grid's visibility to HasEvent. It fills
 * labels from the event's name, notes and start time. The start and end times are also formatted
 * as text.
 */
using System.Reactive.Linq;
using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for SelectedCalendarEventDetailsView.xaml
    /// </summary>
    public partial class SelectedCalendarEventDetailsView : IViewFor<SelectedCalendarEventDetailsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(SelectedCalendarEventDetailsViewModel), typeof(SelectedCalendarEventDetailsView), new PropertyMetadata(null));

        public SelectedCalendarEventDetailsViewModel ViewModel
        {
            get => (SelectedCalendarEventDetailsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (SelectedCalendarEventDetailsViewModel)value;
        }

        public SelectedCalendarEventDetailsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // HasEvent alone decides whether the whole details grid is visible.
                d(this.OneWayBind(ViewModel, vm => vm.HasEvent, v => v.gridDetails.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.CalendarEvent.Name, v => v.lblName.Content));
                d(this.OneWayBind(ViewModel, vm => vm.CalendarEvent.Notes, v => v.lblNotes.Content));
                d(this.OneWayBind(ViewModel, vm => vm.CalendarEvent.StartDateTime, v => v.lblStartDateTime.Content));

                // The "f" format gives the full date with a short time in the current culture.
                // This subscribes to the ViewModel instance present at activation, so it must be
                // non-null then. A view model assigned later is not tracked by this chain.
                d(this.ViewModel.WhenAnyValue(vm => vm.CalendarEvent.StartDateTime)
                    .Select(x => $"{x:f}")
                    .BindTo(this, v => v.lblStartDateTime.Content));

                d(this.ViewModel.WhenAnyValue(vm => vm.CalendarEvent.EndDateTime)
                    .Select(x => $"{x:f}")
                    .BindTo(this, v => v.lblEndDateTime.Content));
            });
        }
    }
}
