/*
 * Code-behind for the advanced search view. It shows the root filter group through a view host
 * bound to ParentFilterGroupVM. It also answers the view model's SavePrompt interaction with a
 * MahApps input dialog asking for a search name, then returns the typed text to the view model.
 * The handler dereferences ViewModel directly when the view is activated, so a view model must
 * already be set by then. The handler is disposed on deactivation along with the binding.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    public partial class NotificationEventAdvancedSearchView : IViewFor<INotificationEventAdvancedSearchViewModel>
    {
        /// <summary>
        /// Dependency property backing ViewModel, so a view host or XAML binding can assign it; the
        /// default is null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
           DependencyProperty.Register("ViewModel", typeof(INotificationEventAdvancedSearchViewModel), typeof(NotificationEventAdvancedSearchView), new PropertyMetadata(null));

        public INotificationEventAdvancedSearchViewModel ViewModel
        {
            get { return (INotificationEventAdvancedSearchViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// The hard cast throws for an object of the wrong type; null is accepted.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (INotificationEventAdvancedSearchViewModel)value; }

        public NotificationEventAdvancedSearchView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Mirrors ViewModel into DataContext so XAML bindings resolve against the same
                // object.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                #region Bind Filter Group View Model
                //
                // Bind: Filter Group View <= Parent Filter Group
                // 
                d(this.OneWayBind(ViewModel, vm => vm.ParentFilterGroupVM, v => v.parentFilterGroupViewHost.ViewModel));
                #endregion

                //
                // MetroDialog for name input
                // 
                d(ViewModel.SavePrompt.RegisterHandler(async interaction =>
                {
                    // 'as' yields null when the application's main window is not a MetroWindow.
                    MetroWindow parentWindow = Application.Current.MainWindow as MetroWindow;
                    // The Theme color scheme makes the dialog follow the application's current
                    // theme instead of a fixed accent.
                    MetroDialogSettings dialogSettings = new MetroDialogSettings()
                    {
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    //  Default TextBox Text
                    string inputName = interaction.Input;
                    // The box is prefilled only with a non-empty name; for example, input "Daily"
                    // opens the dialog with "Daily" already typed, while null or "" leaves it
                    // blank.
                    if (!string.IsNullOrEmpty(inputName))
                        dialogSettings.DefaultText = inputName;

                    // Title and message are read from resources in the current translation culture
                    // when the dialog opens, so a language switch applies to the next prompt;
                    // MahApps returns null when the dialog is cancelled.
                    string result = await DialogManager.ShowInputAsync(parentWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("SaveAdvancedSearch", TranslationSource.Instance.CurrentCulture), Sytaro.Core.Properties.Resources.ResourceManager.GetString("SearchName", TranslationSource.Instance.CurrentCulture), dialogSettings);

                    // Completing the interaction hands the name, or null, back to the view model
                    // code awaiting SavePrompt.
                    interaction.SetOutput(result);
                }));
            });
        }        
    }  
}
