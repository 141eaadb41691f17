/*
 * Code-behind for a MahApps Metro dialog where the user picks a new location from the existing
 * ones and then confirms or cancels. Bindings are set up on each activation and disposed on
 * deactivation, and the view model is also made the DataContext.
 */
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for MigrateLocationDialogView.xaml
    /// </summary>
    public partial class MigrateLocationDialogView : BaseMetroDialog, IViewFor<MigrateLocationDialogViewModel>
    {
        public MigrateLocationDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Copying the view model into DataContext lets plain XAML bindings resolve against
                // it, and the copy follows any later replacement of ViewModel.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.ExistingLocations, v => v.comboLocations.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedNewLocation, v => v.comboLocations.SelectedItem));
                // The commands go into the buttons' Command properties through OneWayBind, so WPF
                // itself uses each command's CanExecute to enable or disable its button.
                d(this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
            });
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(MigrateLocationDialogViewModel), typeof(MigrateLocationDialogView),
            new PropertyMetadata(null));

        public MigrateLocationDialogViewModel ViewModel
        {
            get => (MigrateLocationDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (MigrateLocationDialogViewModel)value; }
        }
    }
}
