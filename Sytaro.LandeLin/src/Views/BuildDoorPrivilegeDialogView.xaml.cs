/*
 * Code-behind for a MahApps Metro dialog that edits one door privilege. Once the dialog activates,
 * ReactiveUI bindings link its door and time schedule pickers, four option check boxes, title and
 * two buttons to a BuildDoorPrivilegeDialogViewModel. Each binding is handed to the activation
 * disposer, so it lives only while the view is active. The view model sits in a dependency
 * property and is exposed both typed and untyped through IViewFor.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for BuildDoorPrivilegeDialogView.xaml
    /// </summary>
    public partial class BuildDoorPrivilegeDialogView : BaseMetroDialog, IViewFor<BuildDoorPrivilegeDialogViewModel>
    {
	    public BuildDoorPrivilegeDialogView()
        {
            InitializeComponent();

            // Bindings are created here rather than directly in the constructor, so each one is
            // disposed when the view deactivates and rebuilt on the next activation.
            this.WhenActivated(d =>
            {
                // Copies every ViewModel change into DataContext, so markup bindings resolve
                // against the same view model as the code below.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel, vm => vm.Doors, v => v.selectDoor.ItemsSource));
                // Two-way, so picking a door writes CurrentDoorPrivilege.ItemId, and a preset
                // ItemId selects the matching door.
                d(this.Bind(ViewModel, vm => vm.CurrentDoorPrivilege.ItemId, v => v.selectDoor.SelectedValue));
                d(this.OneWayBind(ViewModel, vm => vm.TimeSchedules, v => v.selectTimeSchedule.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorPrivilege.TimeScheduleId, v => v.selectTimeSchedule.SelectedValue));

                d(this.Bind(ViewModel, vm => vm.CurrentDoorPrivilege.FirstPersonIn, v => v.firstPersonIn.IsChecked));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorPrivilege.Toggle, v => v.toggle.IsChecked));              
                d(this.Bind(ViewModel, vm => vm.CurrentDoorPrivilege.PassThrough, v => v.passThrough.IsChecked));
                d(this.Bind(ViewModel, vm => vm.CurrentDoorPrivilege.Lockdown, v => v.lockdown.IsChecked));
                
                // Enabled state uses two-way Bind, not OneWayBind, and the view model's CanBe
                // flags decide which options the user may change.
                d(this.Bind(ViewModel, vm => vm.CanBeFirstPersonIn, v => v.firstPersonIn.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.CanBeToggle, v => v.toggle.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.CanBePassThrough, v => v.passThrough.IsEnabled));
                d(this.Bind(ViewModel, vm => vm.CanBeLockdown, v => v.lockdown.IsEnabled));

                d(this.OneWayBind(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));

                // One ShowAllForm value drives the visibility of the time schedule label, its
                // picker and the privilege grid, so all three show or hide together.
                d(this.OneWayBind(ViewModel, vm => vm.ShowAllForm, v => v.lblTimeSchedule.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAllForm, v => v.selectTimeSchedule.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAllForm, v => v.gridPrivledges.Visibility));               
            });
        }
        #region ViewModel
        /// <summary>
        /// The view model dependency property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty =
    System.Windows.DependencyProperty.Register("ViewModel", typeof(BuildDoorPrivilegeDialogViewModel), typeof(BuildDoorPrivilegeDialogView), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public BuildDoorPrivilegeDialogViewModel ViewModel
        {
            get => (BuildDoorPrivilegeDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (BuildDoorPrivilegeDialogViewModel)value;
        }
        #endregion
    }
}
