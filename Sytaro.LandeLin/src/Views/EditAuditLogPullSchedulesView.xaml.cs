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
    /// The audit log pull tab of the system schedules screen: the schedules, and new, edit and
    /// remove (after confirmation) for the selected one.
    /// </summary>
    public partial class EditAuditLogPullSchedulesView : UserControl, IViewFor<EditAuditLogPullSchedulesViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(EditAuditLogPullSchedulesViewModel), typeof(EditAuditLogPullSchedulesView), new PropertyMetadata(null));

        public EditAuditLogPullSchedulesView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                var selected = this.WhenAnyValue(x => x.gridSchedules.SelectedItem).Select(x => (x as SystemScheduleViewModel)?.SystemSchedule);

                d(this.OneWayBind(ViewModel, vm => vm.AuditPullSystemSchedules, v => v.gridSchedules.ItemsSource));
                d(this.BindCommand(ViewModel, vm => vm.NewSystemScheduleCommand, v => v.btnNew));
                d(this.BindCommand(ViewModel, vm => vm.EditSystemScheduleCommand, v => v.btnEdit, selected));
                d(this.BindCommand(ViewModel, vm => vm.RemoveSystemScheduleCommand, v => v.btnRemove, selected));

                d(ViewModel.ConfirmRemove.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(metroWindow, "System Schedules",
                        interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        public EditAuditLogPullSchedulesViewModel ViewModel
        {
            get => (EditAuditLogPullSchedulesViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (EditAuditLogPullSchedulesViewModel)value;
        }
    }
}
