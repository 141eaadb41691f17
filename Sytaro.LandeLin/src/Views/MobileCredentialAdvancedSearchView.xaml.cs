/*
 * Shows the advanced search's parent filter group through a view model host. It also answers the
 * view model's save prompt with a MahApps input dialog that asks for a search name. The view model
 * is kept in a dependency property and copied to DataContext on activation. The prompt handler is
 * registered inside the activation scope and disposed on deactivation.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views;

public partial class MobileCredentialAdvancedSearchView : UserControl, IViewFor<ICredentialAdvancedSearchViewModel>
{
    public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
        nameof (ViewModel), typeof (ICredentialAdvancedSearchViewModel), typeof (MobileCredentialAdvancedSearchView),
        new PropertyMetadata(null));

    public ICredentialAdvancedSearchViewModel ViewModel
    {
        get => (ICredentialAdvancedSearchViewModel) GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (ICredentialAdvancedSearchViewModel) value;
    }
    
    public MobileCredentialAdvancedSearchView()
    {
        InitializeComponent();
        this.WhenActivated(d =>
        {
            d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
            // The host control picks and displays the view for whatever group view model is bound
            // here.
            d(this.OneWayBind(ViewModel, vm => vm.ParentFilterGroupVM, v => v.parentFilterGroupViewHost.ViewModel));

            // ViewModel is dereferenced directly at activation, so it must already be set or this
            // throws a NullReferenceException.
            d(ViewModel.SavePrompt.RegisterHandler(async interaction =>
            {
                // The cast gives null if the main window is not a MetroWindow.
                var window = Application.Current.MainWindow as MetroWindow;
                var settings = new MetroDialogSettings {ColorScheme = MetroDialogColorScheme.Theme};
                var inputName = interaction.Input;
                // A non-empty existing name, for example "Daily", is pre-filled for editing. A
                // null or empty input leaves the field blank.
                if (!string.IsNullOrEmpty(inputName)) settings.DefaultText = inputName;
                // The title and message are looked up in the current culture on every prompt, so a
                // language change applies to the next dialog.
                var result = await DialogManager.ShowInputAsync(window, Sytaro.Core.Properties.Resources.ResourceManager.GetString("SaveAdvancedSearch", TranslationSource.Instance.CurrentCulture), Sytaro.Core.Properties.Resources.ResourceManager.GetString("SearchName", TranslationSource.Instance.CurrentCulture), settings);
                // Passes the dialog's result, which is null when the user cancels, back to the
                // code awaiting the interaction.
                interaction.SetOutput(result);
            }));
        });
    }
}
