using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageCalendarsView.xaml
    /// </summary>
    public partial class ManageCalendarsView : UserControl, IViewFor<ManageCalendarsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ManageCalendarsViewModel), typeof(ManageCalendarsView), new PropertyMetadata(null));

        public ManageCalendarsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.Calendars, v => v.comboCalendars.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedCalendar, v => v.comboCalendars.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.SelectedYear, v => v.txtSelectedYear.Text));
                d(this.OneWayBind(ViewModel, vm => vm.Months, v => v.listMonths.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.SelectedCalendarEventDetailsVM, v => v.eventDetails.ViewModel));

                d(this.BindCommand(ViewModel, vm => vm.NavigateYearBack, v => v.btnYearBack));
                d(this.BindCommand(ViewModel, vm => vm.NavigateYearForward, v => v.btnYearForward));
                d(this.BindCommand(ViewModel, vm => vm.RemoveCalendar, v => v.btnRemoveCalendar));
                // New passes no calendar (the command makes one); Edit passes the selected one.
                d(this.BindCommand(ViewModel, vm => vm.SetCalendar, v => v.btnNewCalendar, Observable.Return<Sytaro.Client.Entities.Calendar>(null)));
                d(this.BindCommand(ViewModel, vm => vm.SetCalendar, v => v.btnEditCalendar, this.WhenAnyValue(x => x.ViewModel.SelectedCalendar)));
            });
        }

        public ManageCalendarsViewModel ViewModel
        {
            get => (ManageCalendarsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ManageCalendarsViewModel)value;
        }
    }
}
