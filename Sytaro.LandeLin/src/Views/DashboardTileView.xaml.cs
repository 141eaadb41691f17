/*
 * Renders one dashboard tile and converts icon names between strings and icon kinds. On activation
 * the view binds the tile's title, background, navigation command, add/remove menu items and three
 * icon variants to the view model. It also answers the view model's license-confirmation
 * interaction with a dialog that asks for a license file. StringToIconTypeConverter turns the view
 * model's IconName into the Kind of each icon control.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.IconPacks;
using Sytaro.Core.Properties;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.Views
{
	public partial class DashboardTileView : ReactiveUserControl<ViewModels.DashboardTileViewModel>
	{
		public DashboardTileView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				// All bindings are made only if a view model exists at activation. Handing each
				// one to d releases it when the view deactivates.
				if (ViewModel != null)
				{
					d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
					d(this.BindCommand(ViewModel, vm => vm.Navigate, v => v.tile));

					d(this.OneWayBind(ViewModel, vm => vm.TileTitle, v => v.tile.Title));

					// The same IconName feeds all three icon controls; the IsModernIcon,
					// IsMaterialIcon and IsFontAwesomeIcon flags set which one is visible.
					d(this.OneWayBind(ViewModel, vm => vm.IconName, v => v.iconModern.Kind,
						null, new StringToIconTypeConverter()));

					d(this.OneWayBind(ViewModel,
						vm => vm.IsModernIcon, v => v.iconModern.Visibility));

					d(this.OneWayBind(ViewModel, vm => vm.IconName, v => v.iconMaterial.Kind,
						null, new StringToIconTypeConverter()));

					d(this.OneWayBind(ViewModel,
						vm => vm.IsMaterialIcon, v => v.iconMaterial.Visibility));

					d(this.OneWayBind(ViewModel, vm => vm.IconName, v => v.iconFontAwesome.Kind,
						null, new StringToIconTypeConverter()));

					d(this.OneWayBind(ViewModel,
						vm => vm.IsFontAwesomeIcon, v => v.iconFontAwesome.Visibility));

					d(this.OneWayBind(ViewModel, vm => vm.TileBackgroundColor, v => v.tile.Background));

					d(this.OneWayBind(ViewModel,
						vm => vm.ExistsOnDashboard, v => v.menuRemoveFromDashboard.Visibility));

					d(this.BindCommand(ViewModel, vm => vm.RemoveFromDashboard, v => v.menuRemoveFromDashboard));

					d(this.BindCommand(ViewModel, vm => vm.AddToDashboard, v => v.menuAddToDashboard));

					// Inverse hint: the add item is visible when the tile is not on the dashboard,
					// the opposite of the remove item above.
					d(this.OneWayBind(ViewModel,
						vm => vm.ExistsOnDashboard, v => v.menuAddToDashboard.Visibility, BooleanToVisibilityHint.Inverse));
				}

				// The handler is registered only when the view model exposes a LicenseConfirmation
				// interaction.
				if (ViewModel != null && ViewModel.LicenseConfirmation != null)
				{
					d(ViewModel.LicenseConfirmation
						.RegisterHandler(async interaction =>
						{
							var metroWindow = Application.Current.MainWindow as MetroWindow;

							MetroDialogSettings settings = new()
							{
								AffirmativeButtonText = Core.Properties.Resources.ResourceManager.GetString("ShellLoadLicense", Core.Localization.TranslationSource.Instance.CurrentCulture),
								NegativeButtonText = Core.Properties.Resources.ResourceManager.GetString("Close", Core.Localization.TranslationSource.Instance.CurrentCulture),
								ColorScheme = MetroDialogColorScheme.Theme
							};

							// Each validation message is added on its own line. With no messages,
							// the dialog body is empty.
							string? dialogMessage = string.Empty;

							if (ViewModel.ValidationMessages != null)
								foreach (var message in ViewModel.ValidationMessages)
									dialogMessage += message + "\n";

							bool? valid = false;

							// Repeats the dialog until the affirmative path yields a non-blank
							// license path.
							while (!valid == true)
							{
								MessageDialogResult? r = await DialogManager.ShowMessageAsync(metroWindow!, Core.Properties.Resources.ResourceManager.GetString("ShellFailedLicense", Core.Localization.TranslationSource.Instance.CurrentCulture),
									string.Format(dialogMessage), MessageDialogStyle.AffirmativeAndNegative, settings);

								// The negative button shuts the application down.
								if (r == MessageDialogResult.Negative)
									Application.Current.Shutdown();

								if (r == MessageDialogResult.Affirmative)
								{
									// A null or whitespace path leaves valid false, so the dialog
									// is shown again.
									ViewModel.LicenseFilePath = await ViewModel.LoadLicenseFileAsync();

									if (ViewModel.LicenseFilePath == null || String.IsNullOrWhiteSpace(ViewModel.LicenseFilePath))
									{
										valid = false;
									}
									else
									{
										valid = true;
									}

									// The interaction's output is set only after a usable license
									// path was loaded, and it is then always true.
									if (valid == true)
										interaction.SetOutput(r == MessageDialogResult.Affirmative);
								}
							}
						})
						!);
				}
			});
		}
	}

	/// <summary>
	/// Lets ReactiveUI bindings convert between strings and the Modern, Material and FontAwesome
	/// icon kind enums.
	/// </summary>
	public class StringToIconTypeConverter : IBindingTypeConverter, IEnableLogger
	{
		/// <summary>
		/// ReactiveUI picks the converter with the highest affinity. 10 claims string-to-kind and
		/// kind-to-string pairs, and 0 declines all others.
		/// </summary>
		public int GetAffinityForObjects(Type fromType, Type toType)
		{
			if (fromType == typeof(string) && (toType == typeof(PackIconModernKind) || toType == typeof(PackIconMaterialKind) || toType == typeof(PackIconFontAwesomeKind)))
				return 10;
			else if ((fromType == typeof(PackIconModernKind) || fromType == typeof(PackIconMaterialKind) || fromType == typeof(PackIconFontAwesomeKind)) && toType == typeof(string))
				return 10;
			else
				return 0;
		}

		public bool TryConvert(object? from, Type toType, object? conversionHint, out object? result)
		{
			// Starting result, taken from the hint when it is a PackIconModernKind. Any of the
			// branches below that matches overwrites it.
			var kind = conversionHint is PackIconModernKind packIconModernKind ? (int)packIconModernKind : 6;
			result = (PackIconModernKind)kind;

			// Here we are converting a string to a PackIconModernKind
			if (toType == typeof(PackIconModernKind) && from is string fromString)
			{
				PackIconModernKind parsedKind = PackIconModernKind.Add;
				Enum.TryParse(fromString, out parsedKind);
				result = parsedKind;
			}

			if (toType == typeof(PackIconMaterialKind) && from is string fromStringMaterial)
			{
				PackIconMaterialKind parsedKind = PackIconMaterialKind.Abacus;
				Enum.TryParse(fromStringMaterial, out parsedKind);
				result = parsedKind;
			}

			if (toType == typeof(PackIconFontAwesomeKind) && from is string fromStringFontAwesome)
			{
				PackIconFontAwesomeKind parsedKind = PackIconFontAwesomeKind.QuestionSolid;
				Enum.TryParse(fromStringFontAwesome, out parsedKind);
				result = parsedKind;
			}


			// Here we are converting the icon kind into a string for the binding.
			else if (toType == typeof(string) && (from is PackIconModernKind || from is PackIconMaterialKind || from is PackIconFontAwesomeKind))
			{
				result = from.ToString();
			}

			// Success means the result has the requested type. A string parsed into
			// PackIconMaterialKind returns true, while a target type that no branch handles fails
			// because result is still a PackIconModernKind.
			return toType.IsInstanceOfType(result);
		}
	}
}
