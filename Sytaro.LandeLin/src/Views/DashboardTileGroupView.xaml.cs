/*
 * Shows a group of dashboard tiles. The view model is held in a WPF dependency property and copied
 * into DataContext. While the view is active, the view model's Tiles collection fills the tiles
 * list.
 */
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.Views
{
	public partial class DashboardTileGroupView : System.Windows.Controls.UserControl, IViewFor<ViewModels.DashboardTileGroupViewModel>
	{
		/// <summary>
		/// Backing store for ViewModel with a null default, so nothing binds until a view model is
		/// assigned.
		/// </summary>
		public static readonly System.Windows.DependencyProperty ViewModelProperty =
			System.Windows.DependencyProperty.Register("ViewModel", typeof(ViewModels.DashboardTileGroupViewModel),
				typeof(DashboardTileGroupView), new System.Windows.PropertyMetadata(null));

		public DashboardTileGroupView()
		{
			this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext);
			this.WhenActivated(d =>
			{
				if (ViewModel != null)
				{
					// Runs only when ViewModel is non-null at activation. Passing the binding to d
					// disposes it on deactivation.
					d(this.OneWayBind(ViewModel, vm => vm.Tiles, v => v.tiles.ItemsSource));
				}
			});
			this.InitializeComponent();
		}

		public ViewModels.DashboardTileGroupViewModel ViewModel
		{
			get => (ViewModels.DashboardTileGroupViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}


		object? IViewFor.ViewModel
		{
			get => ViewModel;
			// Untyped access used by ReactiveUI. A non-null value of any other type makes the cast
			// throw.
			set => ViewModel = (ViewModels.DashboardTileGroupViewModel)value;
		}
	}
}
