using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageTimeSchedulesView.xaml
    /// </summary>
    public partial class ManageTimeSchedulesView : UserControl, IViewFor<IManageTimeSchedulesViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageTimeSchedulesViewModel), typeof(ManageTimeSchedulesView), new PropertyMetadata(null));

        public ManageTimeSchedulesView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.TimeSchedules, v => v.gridTimeSchedules.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SearchText, v => v.txtSearch.Text));
                d(this.Bind(ViewModel, vm => vm.NewTimeScheduleName, v => v.txtNewTimeScheduleName.Text));
                d(this.OneWayBind(ViewModel, vm => vm.IsNewFormVisible, v => v.pnlNewForm.Visibility));

                d(this.BindCommand(ViewModel, vm => vm.ToggleNewTimeScheduleForm, v => v.btnToggleNewForm));
                d(this.BindCommand(ViewModel, vm => vm.CreateNewTimeSchedule, v => v.btnCreate));
                d(this.BindCommand(ViewModel, vm => vm.ReloadTimeSchedules, v => v.btnReload));
                d(this.BindCommand(ViewModel, vm => vm.RemoveTimeSchedule, v => v.btnRemove,
                    this.WhenAnyValue(x => x.gridTimeSchedules.SelectedItem).Select(x => x as TimeScheduleViewModel)));

                d(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(metroWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeScheduleDeleteConfirm", TranslationSource.Instance.CurrentCulture),
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public IManageTimeSchedulesViewModel ViewModel
        {
            get => (IManageTimeSchedulesViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IManageTimeSchedulesViewModel)value;
        }
    }
}
