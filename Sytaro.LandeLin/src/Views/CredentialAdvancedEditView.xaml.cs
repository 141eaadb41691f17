/*
 * Hosts the editor for one advanced credential edit and keeps its controls in step with the view
 * model while the view is active. The ViewModel is held in a dependency property and mirrored into
 * DataContext. Activation creates two-way bindings for the chosen property, the value option, the
 * date and the free-text value. It also creates one-way bindings for the option list and the
 * visibility flags that pick which input control shows, plus the remove command. Every binding is
 * tied to the activation scope, so deactivation releases it.
 */
#region Using Directives

using ReactiveUI;

using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for CredentialAdvancedEditView.xaml
    /// </summary>
    public partial class CredentialAdvancedEditView : UserControl, IViewFor<ViewModels.ICredentialAdvancedEditViewModel>
    {
        #region Properties

        /// <summary>
        /// Dependency property backing ViewModel so it can be set from XAML or data binding; it
        /// starts as null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ViewModels.ICredentialAdvancedEditViewModel), typeof(CredentialAdvancedEditView), new PropertyMetadata(null));

        public ViewModels.ICredentialAdvancedEditViewModel ViewModel
        {
            get => (ViewModels.ICredentialAdvancedEditViewModel)this.GetValue(ViewModelProperty);
            set => this.SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Non-generic IViewFor access; the setter casts, so an object that does not implement the
        /// view-model interface throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => this.ViewModel;
            set => this.ViewModel = (ViewModels.ICredentialAdvancedEditViewModel)value;
        }

        

        #endregion

        #region Constructors

        public CredentialAdvancedEditView()
        {
            this.InitializeComponent();
            this.WhenActivated(disposable =>
            {
                // DataContext follows ViewModel, including when it becomes null, so plain XAML
                // bindings see the same object.
                this.WhenAnyValue(x => x.ViewModel)
                    .BindTo(this, x => x.DataContext)
                    .DisposeWith(disposable);

                // The expression runs through AdvancedEdit, so replacing that object on the view
                // model is tracked too.
                this.Bind(ViewModel, vm => vm.AdvancedEdit.EditProperty, v => v.comboProperty.SelectedItem)
                    .DisposeWith(disposable);

               


                // ShowDropDown, ShowTextBox and ShowDatePicker decide which of the three value
                // inputs is visible.
                this.OneWayBind(ViewModel, vm => vm.ShowDropDown, v => v.comboValueOptions.Visibility).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ShowTextBox, v => v.txtSearchValue.Visibility).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.SelectedPropertyValueOptions, v => v.comboValueOptions.ItemsSource).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.SelectedPropertyValueOption, v => v.comboValueOptions.SelectedItem).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.SelectedDate, v => v.dateSearchValue.SelectedDate).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowDatePicker, v => v.dateSearchValue.Visibility).DisposeWith(disposable);

                // Free text and the date picker write to separate members: EditValue and
                // SelectedDate.
                this.Bind(ViewModel, vm => vm.AdvancedEdit.EditValue, v => v.txtSearchValue.Text).DisposeWith(disposable);

                // Clicking the button runs RemoveEdit, and the button's enabled state follows the
                // command's CanExecute.
                this.BindCommand(ViewModel, vm => vm.RemoveEdit, v => v.btnRemoveEdit).DisposeWith(disposable);
            });
        }

        #endregion
    }
}
