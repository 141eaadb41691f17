/*
 * Shows an operator role's privileges while the view is active: it loads claims through the view
 * model's command, binds the admin-role message and its visibility, and answers the view model's
 * save confirmation with a message dialog. It also defines a converter that maps an enum value to
 * a checked state by name, and back again. The SaveConfirmation handler reads ViewModel directly,
 * so a view model must already be set when the view activates.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
	/// <summary>
	/// Interaction logic for EditOperatorRolePrivilegesView.xaml
	/// </summary>
	public partial class EditOperatorRolePrivilegesView : ReactiveUI.IViewFor<Sytaro.LandeLin.ViewModels.IEditOperatorRolePrivilegesViewModel>
	{
		#region Dependency properties

		public Sytaro.LandeLin.ViewModels.IEditOperatorRolePrivilegesViewModel ViewModel
		{
			get => (Sytaro.LandeLin.ViewModels.IEditOperatorRolePrivilegesViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
		public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register(nameof(ViewModel), typeof(Sytaro.LandeLin.ViewModels.IEditOperatorRolePrivilegesViewModel), typeof(EditOperatorRolePrivilegesView),
#pragma warning disable CS0618 // Type or member is obsolete
																																  new System.Windows.PropertyMetadata(null));
#pragma warning restore CS0618 // Type or member is obsolete


		object ReactiveUI.IViewFor.ViewModel { get => ViewModel; set => ViewModel = (Sytaro.LandeLin.ViewModels.IEditOperatorRolePrivilegesViewModel)value; }
		#endregion

		public EditOperatorRolePrivilegesView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				// Each time a LoadClaimsCommand value arrives, SelectMany executes it and flattens
				// the result, so claims load on activation and again if the view model or its
				// command is replaced. The subscription ends with the activation.
				d(this.WhenAnyValue(x => x.ViewModel.LoadClaimsCommand).SelectMany(x => x.Execute()).Subscribe());

				d(this.OneWayBind(ViewModel,
												vm => vm.AdminRoleMessage,
												v => v.txtAdminRoleMessage.Text));

				// IsAdminRole is a boolean, and ReactiveUI turns it into Visible or Collapsed for
				// the message.
				d(this.OneWayBind(ViewModel,
												vm => vm.IsAdminRole,
												v => v.txtAdminRoleMessage.Visibility));

				// Confirmation for save
				d(ViewModel.SaveConfirmation.RegisterHandler(async interaction =>
				{
					// The as cast yields null when the main window is not a MetroWindow. The
					// dialog's title and message come from resources in the current translation
					// culture.
					var metroWindow = System.Windows.Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
					var settings = new MahApps.Metro.Controls.Dialogs.MetroDialogSettings
					{
						AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
						ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme
					};
					var r = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(metroWindow,
																																											Sytaro.Core.Properties.Resources.ResourceManager.GetString("RolePriviledgesSaved", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
																																											string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("RolePriviledgesSavedDesc", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture)),
																																											MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative,
																																											settings);
					// The interaction answers true only when the dialog closes with the
					// affirmative result.
					interaction.SetOutput(r == MahApps.Metro.Controls.Dialogs.MessageDialogResult.Affirmative);
				}));
			});
		}
	}

	public class EnumMatchToBooleanConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Compares names as strings, ignoring case. For example, a value whose ToString is Admin
		/// gives true with parameter "admin" and false with "User". A null value or a null
		/// parameter gives false.
		/// </summary>
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null || parameter == null)
				return false;

			var enumMatch = value.ToString();
			var target = parameter.ToString();
			return enumMatch.Equals(target, System.StringComparison.InvariantCultureIgnoreCase);
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null || parameter == null) return null;

			// Throws InvalidCastException if value is not a bool.
			var useValue = (bool)value;
			var targetValue = parameter.ToString();
			if (useValue)
			{
				// Like Convert, this parse ignores case; the parameter must match a
				// member name of targetType or Enum.Parse throws.
				return System.Enum.Parse(targetType, targetValue, true);
			}
			// For false nothing is written back, so only a true value sets the source to the named
			// member.
			return System.Windows.Data.Binding.DoNothing;
		}
	}
}
