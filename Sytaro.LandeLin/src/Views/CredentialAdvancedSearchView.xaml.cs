/*
 * Hosts the advanced credential search and serves the view model's request to name a saved search.
 * The ViewModel lives in a dependency property and is mirrored into DataContext. When the view
 * activates, the parent filter group view model is handed to a host control. A handler is also
 * registered for SavePrompt. That handler shows a MahApps input dialog on the main window and
 * returns the entered text to the view model. All registrations are disposed on deactivation.
 */
#region Using Directives

using MahApps.Metro.Controls.Dialogs;

using ReactiveUI;

using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for CredentialAdvancedSearchView.xaml
    /// </summary>
    public partial class CredentialAdvancedSearchView : UserControl, IViewFor<ViewModels.ICredentialAdvancedSearchViewModel>
    {
        #region Properties

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ViewModels.ICredentialAdvancedSearchViewModel), typeof(CredentialAdvancedSearchView), new PropertyMetadata(null));

        public ViewModels.ICredentialAdvancedSearchViewModel ViewModel
        {
            get => (ViewModels.ICredentialAdvancedSearchViewModel)this.GetValue(ViewModelProperty);
            set => this.SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => this.ViewModel;
            // The cast throws InvalidCastException for an object that is not the search view-model
            // interface.
            set => this.ViewModel = (ViewModels.ICredentialAdvancedSearchViewModel)value;
        }

        #endregion

        #region Constructors

        public CredentialAdvancedSearchView()
        {
            this.InitializeComponent();
            this.WhenActivated(disposable =>
            {
                this.WhenAnyValue(x => x.ViewModel)
                    .BindTo(this, x => x.DataContext)
                    .DisposeWith(disposable);

                // The host control resolves and shows a view for the parent filter group view
                // model.
                this.OneWayBind(ViewModel, vm => vm.ParentFilterGroupVM, v => v.parentFilterGroupViewHost.ViewModel).DisposeWith(disposable);

                // ViewModel is dereferenced directly here, so it must be set before the view
                // activates. The interaction's input is the suggested name, and its output is the
                // user's answer.
                this.ViewModel.SavePrompt.RegisterHandler(async interaction =>
                {
                    MahApps.Metro.Controls.MetroWindow metroWindow = Application.Current.MainWindow as MahApps.Metro.Controls.MetroWindow;
                    MetroDialogSettings settings = new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Theme };
                    string inputName = interaction.Input;
                    // The existing name is pre-filled only when it is non-empty; otherwise the
                    // dialog opens with its default text.
                    if (!string.IsNullOrEmpty(inputName)) settings.DefaultText = inputName;
                    // Title and prompt come from the shared resources in the current translation
                    // culture. The awaited result is the typed text, or null if the dialog is
                    // cancelled.
                    var r = await DialogManager.ShowInputAsync(metroWindow, Sytaro.Core.Properties.Resources.ResourceManager.GetString("SaveAdvancedSearch", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture), Sytaro.Core.Properties.Resources.ResourceManager.GetString("SearchName", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture), settings);
                    // Completes the interaction so the view model's awaiting call receives the
                    // name.
                    interaction.SetOutput(r);
                }).DisposeWith(disposable);

            });
        }

        #endregion   
        
        
    }
}
