/*
 * Binds an operator role's name and description to the general tab's controls while the view is
 * active, and switches between two layouts depending on whether the role is new. The ViewModel
 * dependency property drives both the ReactiveUI bindings and, through DataContext, any plain XAML
 * bindings. Every binding is tied to the activation disposable, so all of them are released when
 * the view deactivates.
 */
using System.Reactive.Disposables;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
	/// <summary>
	/// Interaction logic for EditOperatorRoleGeneralView.xaml
	/// </summary>
	public partial class EditOperatorRoleGeneralView : ReactiveUI.IViewFor<Sytaro.LandeLin.ViewModels.IEditOperatorRoleGeneralViewModel>
	{
		#region Dependency properties

		public Sytaro.LandeLin.ViewModels.IEditOperatorRoleGeneralViewModel ViewModel
		{
			get => (Sytaro.LandeLin.ViewModels.IEditOperatorRoleGeneralViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
		public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register(nameof(ViewModel), typeof(Sytaro.LandeLin.ViewModels.IEditOperatorRoleGeneralViewModel), typeof(EditOperatorRoleGeneralView),
#pragma warning disable CS0618 // Type or member is obsolete
																																  new System.Windows.PropertyMetadata(null));
#pragma warning restore CS0618 // Type or member is obsolete

		/// <summary>
		/// Non-generic IViewFor access used by ReactiveUI. A value that is not an
		/// IEditOperatorRoleGeneralViewModel fails the cast with an InvalidCastException, while
		/// null passes through.
		/// </summary>
		object ReactiveUI.IViewFor.ViewModel { get => ViewModel; set => ViewModel = (Sytaro.LandeLin.ViewModels.IEditOperatorRoleGeneralViewModel)value; }
		#endregion

		public EditOperatorRoleGeneralView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				// Copying the view model into DataContext lets bindings declared in the XAML
				// resolve against it too.
				this.WhenAnyValue(x => x.ViewModel)
									.BindTo(this, x => x.DataContext).DisposeWith(d);

				// Name
				this.OneWayBind(ViewModel,
									vm => vm.OperatorRole.Name,
									v => v.lblOperatorRoleName.Content).DisposeWith(d);

				// The label above binds one way to the same Name, so it shows edits typed here
				// once they reach the view model.
				this.Bind(ViewModel,
							vm => vm.OperatorRole.Name,
							v => v.txtOperatorRoleName.Text).DisposeWith(d);
				
				this.OneWayBind(ViewModel,
					vm => vm.HasManagementPermissions,
					v => v.txtOperatorRoleName.IsEnabled,
					ReactiveUI.BooleanToVisibilityHint.Inverse).DisposeWith(d);

				// Description
				this.Bind(ViewModel,
									vm => vm.OperatorRole.Description,
									v => v.txtDescription.Text).DisposeWith(d);

				this.OneWayBind(ViewModel,
						vm => vm.HasManagementPermissions,
						v => v.txtDescription.IsEnabled,
						ReactiveUI.BooleanToVisibilityHint.Inverse).DisposeWith(d);

				// Toggle visibility between new OperatorRole and existing OperatorRole
				this.OneWayBind(ViewModel,
									vm => vm.OperatorRole.IsNew,
									v => v.gridNewOperatorRole.Visibility).DisposeWith(d);

				// With the inverse hint this grid shows when IsNew is false, so only one of the
				// two grids is visible at a time.
				this.OneWayBind(ViewModel,
									vm => vm.OperatorRole.IsNew,
									v => v.gridExistingOperatorRole.Visibility,
									ReactiveUI.BooleanToVisibilityHint.Inverse).DisposeWith(d);
			});
		}
	}
}
