/*
 * WPF view for editing a user group's general settings: name, external ID, notes, auto-enroll,
 * organization sharing and custom fields. On activation it binds the view model's UserGroup fields
 * to the controls in both directions and drives enabled state and visibility from view model
 * flags. It also answers the view model's save-confirmation interaction with a modal dialog. The
 * view model lives in a dependency property, and the IViewFor members let ReactiveUI find and
 * assign it.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class EditUserGroupGeneralView : IViewFor<IEditUserGroupGeneralViewModel>
    {
        public EditUserGroupGeneralView()
        {
            InitializeComponent();
            
            // Each binding is passed to d so that it is disposed when the view deactivates, which
            // stops it from keeping the view model alive.
            this.WhenActivated(d =>
            {
                // Copying ViewModel into DataContext lets plain XAML bindings in the markup
                // resolve against the same view model as these code bindings.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.Bind(ViewModel, vm => vm.UserGroup.UserGroupName, v => v.txtUserGroupName.Text));
                d(this.Bind(ViewModel, vm => vm.UserGroup.ExternalId, v => v.txtExternalId.Text));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.txtExternalId.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.UserGroup.Notes, v => v.txtNotes.Text));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.txtNotes.IsEnabled, BooleanToVisibilityHint.Inverse));
                d(this.Bind(ViewModel, vm => vm.UserGroup.AutoEnroll, v => v.cbAutoEnroll.IsChecked));
                
                // IsEditable alone gates the name, auto-enroll and organization controls. The
                // external ID and notes are gated by HasManagementPermissions.
                d(this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.cbAutoEnroll.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.txtUserGroupName.IsEnabled));
                d(this.OneWayBind(ViewModel, vm => vm.IsEditable, v => v.comboOrganization.IsEnabled));
                
                // Organizations
                d(this.OneWayBind(ViewModel, vm => vm.EnableOrganizations, v => v.pnlOrgLabel.Visibility));
                // A bool bound to Visibility is turned into Visible or Collapsed, so the
                // organization section shows only when EnableOrganizations is true.
                d(this.OneWayBind(ViewModel, vm => vm.EnableOrganizations, v => v.pnlOrgSettings.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableOrganizations, v => v.comboOrganization.ItemsSource));
                // This is a two-way binding, so picking an entry in the combo writes straight into
                // UserGroup.OrganizationGuid.
                d(this.Bind(ViewModel, vm => vm.UserGroup.OrganizationGuid, v => v.comboOrganization.SelectedValue));
                d(this.Bind(ViewModel, vm => vm.UserGroup.ShareWithChildrenOrgs, v => v.cbShareWithChildOrgs.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.HasManagementPermissions, v => v.cbShareWithChildOrgs.IsEnabled, BooleanToVisibilityHint.Inverse));
                // The share checkbox and its label are shown only when HasParentOrg is true.
                d(this.OneWayBind(ViewModel, vm => vm.HasParentOrg, v => v.cbShareWithChildOrgs.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.HasParentOrg, v => v.lblShareWithChildOrgs.Visibility));
                
                // The custom fields control gets the collection as its own DataContext rather than
                // the whole view model.
                d(this.OneWayBind(ViewModel, vm => vm.UserGroup.CustomFields, v => v.customFields.DataContext));
                d(this.OneWayBind(ViewModel, x => x.UserGroup.HasCustomFields, x => x.customFields.Visibility));
                
                // ViewModel is read directly here, so it must already be set when the view
                // activates.
                d(ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    MetroWindow parentWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    var r = await DialogManager.ShowMessageAsync(parentWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("UserGroupSaved", TranslationSource.Instance.CurrentCulture), String.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("UserGroupSaveConfirm", TranslationSource.Instance.CurrentCulture)), MessageDialogStyle.Affirmative, settings);
                    // The interaction output is true only if the user pressed the affirmative OK
                    // button.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        #region IViewFor
        public IEditUserGroupGeneralViewModel ViewModel
        {
            get => (IEditUserGroupGeneralViewModel)GetValue(ViewModelProperty);

            set => SetValue(ViewModelProperty, value);
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                nameof(ViewModel),
                typeof(IEditUserGroupGeneralViewModel),
                typeof(EditUserGroupGeneralView),
                new PropertyMetadata(null));

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The cast throws InvalidCastException if the assigned object does not implement
            // IEditUserGroupGeneralViewModel.
            set => ViewModel = (IEditUserGroupGeneralViewModel)value;
        }
        #endregion
    }
}
