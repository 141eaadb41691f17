using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    public partial class EditUserDialogView : BaseMetroDialog, IViewFor<EditUserDialogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(EditUserDialogViewModel), typeof(EditUserDialogView), new PropertyMetadata(null));

        public EditUserDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                d(this.Bind(ViewModel, vm => vm.User.FirstName, v => v.txtFirstName.Text));
                d(this.Bind(ViewModel, vm => vm.User.LastName, v => v.txtLastName.Text));
                d(this.Bind(ViewModel, vm => vm.User.UserName, v => v.txtUserName.Text));
                d(this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton));
            });
        }

        public EditUserDialogViewModel ViewModel
        {
            get => (EditUserDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (EditUserDialogViewModel)value;
        }
    }
}
