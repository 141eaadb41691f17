/*
 * Hosts the root filter group of an advanced search and answers the view model's save prompt with
 * a themed input dialog over the main window, returning the entered name to the view model.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Windows;
using Sytaro.Core.Localization;

namespace Sytaro.LandeLin.Views
{
	public partial class DoorAdvancedSearchView
	{
		public DoorAdvancedSearchView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
				d(this.OneWayBind(ViewModel, vm => vm.ParentFilterGroupVM, v => v.parentFilterGroupViewHost.ViewModel));

				//	Handle the save interaction
				d(ViewModel.SavePrompt.RegisterHandler(
					async (IInteractionContext<string, string> interaction) =>
					{
                        var metroWindow = (Application.Current.MainWindow as MetroWindow);
                        
                        var settings = new MetroDialogSettings()
                        {
	                        ColorScheme = MetroDialogColorScheme.Theme
                        };

                        string inputName = interaction.Input;

                        // An empty or null input leaves DefaultText unset, so the name box starts
                        // blank.
                        if (!string.IsNullOrEmpty(inputName))
	                        settings.DefaultText = inputName;

                        // Title and message are looked up in the current culture each time the
                        // prompt opens, so a language change shows on the next save.
                        string result = await DialogManager.ShowInputAsync(metroWindow,
                        Core.Properties.Resources.ResourceManager.GetString("SaveAdvancedSearch", TranslationSource.Instance.CurrentCulture),
                        Core.Properties.Resources.ResourceManager.GetString("SearchName",TranslationSource.Instance.CurrentCulture),settings);

						// The dialog's result, including null on cancel, becomes the interaction's
						// output.
						interaction.SetOutput(result);
					}));
			});
		}
	}
}
