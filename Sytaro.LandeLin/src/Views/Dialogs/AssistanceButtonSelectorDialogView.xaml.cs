/*
 * A MahApps Metro dialog that lets the user pick one assistance button configuration from a combo
 * box. Once the view is activated, the title, item list and selection are bound to the view model,
 * and the dialog's affirmative and negative buttons run the view model's OK and Cancel commands.
 * Each binding is handed to the activation disposer, so all of them are released when the view
 * deactivates.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels.Dialogs;

namespace Sytaro.LandeLin.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for AssistanceButtonSelectorDialogView.xaml
    /// </summary>
    public partial class AssistanceButtonSelectorDialogView : BaseMetroDialog, IViewFor<AssistanceButtonSelectorDialogViewModel>
    {
        public AssistanceButtonSelectorDialogView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableAssistanceButtons, v => v.comboAssistanceButtons.ItemsSource));
                // Two-way: picking an entry writes the combo box's SelectedValue into
                // SelectedAssistanceButtonConfigurationId, and setting that id in the view model
                // selects the matching entry.
                d(this.Bind(ViewModel, vm => vm.SelectedAssistanceButtonConfigurationId, v => v.comboAssistanceButtons.SelectedValue));
                d(this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
            });
        }
        
        #region ViewModel dp
        /// <summary>
        /// Backed by a dependency property, so assigning a new view model notifies ReactiveUI and
        /// the bindings above switch to it.
        /// </summary>
        public AssistanceButtonSelectorDialogViewModel ViewModel
        {
            get
            {
                return (AssistanceButtonSelectorDialogViewModel)GetValue(ViewModelProperty);
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(AssistanceButtonSelectorDialogViewModel), typeof(AssistanceButtonSelectorDialogView), new PropertyMetadata(null));
        #endregion

        /// <summary>
        /// Untyped access that ReactiveUI uses; assigning an object of any other type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (AssistanceButtonSelectorDialogViewModel)value; }
        
    }
}
