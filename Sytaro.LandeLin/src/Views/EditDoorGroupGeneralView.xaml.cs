/*
 * A WPF view for a door group's general settings that uses ReactiveUI to bind its controls to an
 * IEditDoorGroupGeneralViewModel. When the view is activated it links text boxes and checkboxes
 * two-way to fields of the view model's DoorGroup, gates enabled state and visibility on
 * permission and organization flags, and registers a handler that shows a MahApps confirmation
 * dialog after a save. Every subscription is added to the activation's disposables, so all of them
 * end when the view deactivates.
 */
namespace Sytaro.LandeLin.Views
{
    using System.Reactive.Disposables;
    using System.Windows;
    using ViewModels;
    using ReactiveUI;
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using Sytaro.Core.Properties;
    using Core.Localization;

    /// <summary>
    /// Interaction logic for EditDoorGroupGeneralView.xaml
    /// </summary>
    public partial class EditDoorGroupGeneralView : IViewFor<IEditDoorGroupGeneralViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditDoorGroupGeneralView"/> class.
        /// </summary>
        public EditDoorGroupGeneralView()
        {
            InitializeComponent();

            // Bindings are created per activation and disposed on deactivation, so a view that is
            // shown again gets fresh bindings rather than stacked duplicates.
            this.WhenActivated(disposables =>
            {
                // Mirroring the view model into DataContext lets plain XAML bindings resolve
                // against the same object the code bindings use.
                this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext).DisposeWith(disposables);

                this.Bind(this.ViewModel, vm => vm.DoorGroup.DoorGroupName, v => v.txtDoorGroupName.Text).DisposeWith(disposables);
                this.Bind(this.ViewModel, vm => vm.DoorGroup.ExternalId, v => v.txtExternalId.Text).DisposeWith(disposables);

                this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.txtExternalId.IsEnabled, BooleanToVisibilityHint.Inverse).DisposeWith(disposables);

                this.Bind(this.ViewModel, vm => vm.DoorGroup.Notes, v => v.txtNotes.Text).DisposeWith(disposables);
                this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.txtNotes.IsEnabled, BooleanToVisibilityHint.Inverse).DisposeWith(disposables);

                this.Bind(this.ViewModel, vm => vm.DoorGroup.AutoEnroll, v => v.cbAutoEnroll.IsChecked).DisposeWith(disposables);
                // IsEditable gates the auto-enroll checkbox, the name box and the organization
                // combo together.
                this.OneWayBind(this.ViewModel, vm => vm.IsEditable, v => v.cbAutoEnroll.IsEnabled).DisposeWith(disposables);

                this.OneWayBind(this.ViewModel, vm => vm.IsEditable, v => v.txtDoorGroupName.IsEnabled).DisposeWith(disposables);

                this.OneWayBind(this.ViewModel, vm => vm.IsEditable, v => v.comboOrganization.IsEnabled).DisposeWith(disposables);

                // ReactiveUI converts the boolean to Visibility, so the organization label and
                // panel are both hidden when organizations are disabled.
                this.OneWayBind(this.ViewModel, vm => vm.EnableOrganizations, v => v.pnlOrgLabel.Visibility).DisposeWith(disposables);
                this.OneWayBind(this.ViewModel, vm => vm.EnableOrganizations, v => v.pnlOrgSettings.Visibility).DisposeWith(disposables);
                this.OneWayBind(this.ViewModel, vm => vm.AvailableOrganizations, v => v.comboOrganization.ItemsSource).DisposeWith(disposables);
                // The combo's selection is written back to the door group as its organization
                // Guid, not as the selected item.
                this.Bind(this.ViewModel, vm => vm.DoorGroup.OrganizationGuid, v => v.comboOrganization.SelectedValue).DisposeWith(disposables);

                this.Bind(this.ViewModel, vm => vm.DoorGroup.ShareWithChildrenOrgs, v => v.cbShareWithChildOrgs.IsChecked).DisposeWith(disposables);
                this.OneWayBind(this.ViewModel, vm => vm.HasManagementPermissions, v => v.cbShareWithChildOrgs.IsEnabled, BooleanToVisibilityHint.Inverse).DisposeWith(disposables);
                // The share-with-children checkbox and its label appear only when HasParentOrg is
                // true.
                this.OneWayBind(this.ViewModel, vm => vm.HasParentOrg, v => v.cbShareWithChildOrgs.Visibility).DisposeWith(disposables);
                this.OneWayBind(this.ViewModel, vm => vm.HasParentOrg, v => v.lblShareWithChildOrgs.Visibility).DisposeWith(disposables);

                // The custom-fields control gets the collection itself as its DataContext and is
                // hidden when the door group has none.
                this.OneWayBind(this.ViewModel, vm => vm.DoorGroup.CustomFields, v => v.customFields.DataContext).DisposeWith(disposables);
                this.OneWayBind(this.ViewModel, x => x.DoorGroup.HasCustomFields, x => x.customFields.Visibility).DisposeWith(disposables);

                // The view model raises SaveConfirmation and awaits this handler's output before
                // continuing.
                this.ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
                {
                    // The dialog is attached to the application's main window, cast to
                    // MetroWindow.
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    // Button text comes from the resource strings in the current translation
                    // culture.
                    MetroDialogSettings settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(metroWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorGroupSaved", TranslationSource.Instance.CurrentCulture), string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorSaved", TranslationSource.Instance.CurrentCulture)), MessageDialogStyle.Affirmative, settings);
                    // The interaction gets true only when the affirmative button closed the
                    // dialog, and false for any other result.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }).DisposeWith(disposables);
            });
        }

        /// <summary>
        /// View model binding property
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IEditDoorGroupGeneralViewModel), typeof(EditDoorGroupGeneralView), new PropertyMetadata(null));
        
        /// <summary>
        /// View model binding
        /// </summary>
        public IEditDoorGroupGeneralViewModel ViewModel
        {
            // Keeping the view model in a dependency property lets XAML set it and WhenAnyValue
            // observe its changes.
            get => (IEditDoorGroupGeneralViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => this.ViewModel;
            // A value of another type throws InvalidCastException here, while null passes through.
            set => this.ViewModel = (IEditDoorGroupGeneralViewModel)value;
        }
    }
}
