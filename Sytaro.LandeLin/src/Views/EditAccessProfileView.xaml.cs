using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    public partial class EditAccessProfileView : BaseMetroDialog, IViewFor<EditAccessProfileViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(EditAccessProfileViewModel), typeof(EditAccessProfileView), new PropertyMetadata(null));

        public EditAccessProfileView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                d(this.OneWayBind(ViewModel, vm => vm.DescriptionText, v => v.lblDescription.Text));
                d(this.Bind(ViewModel, vm => vm.AccessProfile.Name, v => v.txtName.Text));
                d(this.Bind(ViewModel, vm => vm.AccessProfile.ExternalId, v => v.txtExternalId.Text));
                d(this.Bind(ViewModel, vm => vm.AccessProfile.Notes, v => v.txtNotes.Text));
                d(this.OneWayBind(ViewModel, vm => vm.EnableOrganizations, v => v.pnlOrgSettings.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableOrganizations, v => v.comboOrganization.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.AccessProfile.OrganizationGuid, v => v.comboOrganization.SelectedValue));
                d(this.Bind(ViewModel, vm => vm.AccessProfile.ShareWithChildrenOrgs, v => v.cbShareWithChildOrgs.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasParentOrg, v => v.cbShareWithChildOrgs.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton.Command));
            });
        }

        public EditAccessProfileViewModel ViewModel
        {
            get => (EditAccessProfileViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (EditAccessProfileViewModel)value;
        }
    }
}
