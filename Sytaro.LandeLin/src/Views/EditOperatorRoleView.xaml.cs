/*
 * Hosts an operator role's editor as tabs under a shared header while the view is active. The tab
 * list and the selected tab are bound to the view model. Whichever tab is selected supplies the
 * header's breadcrumbs and commands, which are passed to the header view model each time they
 * change.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
	/// <summary>
	/// Interaction logic for EditOperatorRoleView.xaml
	/// </summary>
	public partial class EditOperatorRoleView : ReactiveUI.IViewFor<Sytaro.LandeLin.ViewModels.IEditOperatorRoleViewModel>
	{
		#region Dependency properties

		public Sytaro.LandeLin.ViewModels.IEditOperatorRoleViewModel ViewModel
		{
			get => (Sytaro.LandeLin.ViewModels.IEditOperatorRoleViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
		public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register(nameof(ViewModel), typeof(Sytaro.LandeLin.ViewModels.IEditOperatorRoleViewModel), typeof(EditOperatorRoleView),
#pragma warning disable CS0618 // Type or member is obsolete
																																  new System.Windows.PropertyMetadata(null));
#pragma warning restore CS0618 // Type or member is obsolete

		object ReactiveUI.IViewFor.ViewModel { get => ViewModel; set => ViewModel = (Sytaro.LandeLin.ViewModels.IEditOperatorRoleViewModel)value; }
		#endregion
		public EditOperatorRoleView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
													{
														this.WhenAnyValue(x => x.ViewModel)
																			.BindTo(this, x => x.DataContext).DisposeWith(d);

														// Command editor header
														this.OneWayBind(ViewModel,
																						vm => vm.Header,
																						v => v.header.ViewModel).DisposeWith(d);

														// Tabs
														this.OneWayBind(ViewModel,
																			vm => vm.TabItems,
																			 v => v.tabs.ItemsSource).DisposeWith(d);
														// This binding is two-way: a tab the user clicks
														// becomes SelectedItem, and setting SelectedItem in
														// the view model switches tabs.
														this.Bind(ViewModel,
																			vm => vm.SelectedItem,
																			 v => v.tabs.SelectedItem).DisposeWith(d);

														// Breadcrumbs
														this.WhenAnyValue(v => v.ViewModel.SelectedItem.Breadcrumbs).Subscribe(b =>
														{
															this.ViewModel.Header.Breadcrumbs = b;
														}).DisposeWith(d);

														// Commands
														this.WhenAnyValue(v => v.ViewModel.SelectedItem.HeaderCommands).Subscribe(commands =>
														{
															// WhenAnyValue fires only when the selected tab or
															// its HeaderCommands property changes, so items
															// added later to the same collection are not copied.
															// A null value leaves the header with an empty list.
															if (commands == null)
																this.ViewModel.Header.HeaderCommands = new Sytaro.Core.Common.CustomObservableCollection<Sytaro.Core.UI.CommandWrapper>();
															else
															{
																// A fresh collection replaces the header's, which
																// drops the previous tab's commands before the new
																// ones are added one by one.
																this.ViewModel.Header.HeaderCommands = new Sytaro.Core.Common.CustomObservableCollection<Sytaro.Core.UI.CommandWrapper>();
																foreach (var c in commands)
																{
																	this.ViewModel.Header.HeaderCommands.Add(c);
																}
															}
														}).DisposeWith(d);
													});
		}
	}
}
