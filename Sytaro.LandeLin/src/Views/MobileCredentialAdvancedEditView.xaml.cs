/*
 * Binds an advanced-edit view model to this control's named inputs while the control is active:
 * the chosen property, the value given by drop-down, text box or date picker, and the remove
 * command. Each binding goes to d, so it is disposed when the control deactivates. The view
 * model's Show flags decide which value input is visible. The view model is held in a dependency
 * property that the IViewFor members read and write.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

using ReactiveUI;

using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
	/// <summary>
	/// Interaction logic for MobileCredentialAdvancedEditView.xaml
	/// </summary>
	public partial class MobileCredentialAdvancedEditView : UserControl, IViewFor<ICredentialAdvancedEditViewModel>
	{
		public MobileCredentialAdvancedEditView()
		{
			InitializeComponent();
			this.WhenActivated(d =>
			{
				// Copies each new view model into DataContext, so bindings declared in XAML use
				// the same object as these code bindings.
				d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
				
				d(this.Bind(ViewModel, vm => vm.AdvancedEdit.EditProperty, v => v.comboProperty.SelectedItem));

				d(this.OneWayBind(ViewModel, vm => vm.ShowDropDown, v => v.comboValueOptions.Visibility));
				d(this.OneWayBind(ViewModel, vm => vm.ShowTextBox, v => v.txtSearchValue.Visibility));

				d(this.OneWayBind(ViewModel, vm => vm.SelectedPropertyValueOptions, v => v.comboValueOptions.ItemsSource));
				d(this.Bind(ViewModel, vm => vm.SelectedPropertyValueOption, v => v.comboValueOptions.SelectedItem));

				d(this.Bind(ViewModel, vm => vm.SelectedDate, v => v.dateSearchValue.SelectedDate));
				d(this.OneWayBind(ViewModel, vm => vm.ShowDatePicker, v => v.dateSearchValue.Visibility));

				d(this.Bind(ViewModel, vm => vm.AdvancedEdit.EditValue, v => v.txtSearchValue.Text));

				d(this.BindCommand(ViewModel, vm => vm.RemoveEdit, v => v.btnRemoveEdit));
			});
		}

		#region ViewModel Dependency Property
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register("ViewModel", typeof(ICredentialAdvancedEditViewModel), typeof(MobileCredentialAdvancedEditView), new PropertyMetadata(null));

		public ICredentialAdvancedEditViewModel ViewModel
		{
			get { return (ICredentialAdvancedEditViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			// A non-null object of another type makes this cast throw InvalidCastException, while
			// null passes through.
			set { ViewModel = (ICredentialAdvancedEditViewModel)value; }
		}
		#endregion
	}
}
