/*
 * Code-behind for a MahApps metro dialog that shows a license message from
 * LicenseMessageDialogViewModel. Because it derives from BaseMetroDialog, it exposes the view
 * model itself through a dependency property and the IViewFor interface. While the dialog is
 * active, it copies the view model into DataContext, binds the title and message text one way, and
 * ties CloseButton to the view model's CancelCommand.
 */
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for LicenseMessageDialogView.xaml
    /// </summary>
    public partial class LicenseMessageDialogView : BaseMetroDialog, IViewFor<LicenseMessageDialogViewModel>
    {
        /// <summary>
        /// Storing the view model in a dependency property lets WhenAnyValue and the bindings in
        /// the constructor observe when it is replaced.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(LicenseMessageDialogViewModel), typeof(LicenseMessageDialogView), new PropertyMetadata(default(LicenseMessageDialogViewModel)));

        public LicenseMessageDialogViewModel ViewModel
        {
            get => (LicenseMessageDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        #region IViewFor implementation

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // ReactiveUI sets the view model through this untyped member, and the cast throws
            // InvalidCastException for any other type.
            set => ViewModel = (LicenseMessageDialogViewModel)value;
        }

        #endregion

        public LicenseMessageDialogView()
        {
            InitializeComponent();
            this.WhenActivated(
                   d =>
                   {
                       d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                       d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                       d(this.OneWayBind(ViewModel, vm => vm.MessageText, v => v.txtMessage.Text));
                       // Closing goes through CancelCommand, so the view model decides what
                       // dismissing the dialog does.
                       d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CloseButton));
                   });
        }
    }
}
