/*
 * WPF user control at the root of the audit-log advanced search. It hosts the top filter group's
 * view model and answers the view model's save prompt. The answer comes from a MahApps input
 * dialog on the main window, whose title and label are localized and whose text is prefilled with
 * the name the view model passes in. The text the user enters is sent back to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

#pragma warning disable 169

namespace Sytaro.LandeLin.Views
{
    public partial class AuditLogAdvancedSearchView : UserControl, IViewFor<IAuditLogAdvancedSearchViewModel>
    {
        public AuditLogAdvancedSearchView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.ParentFilterGroupVM, v => v.parentFilterGroupViewHost.ViewModel));
                // ViewModel is dereferenced here at activation, so it must be set before the
                // control activates; the handler is removed on deactivation.
                d(ViewModel.SavePrompt.RegisterHandler(async interaction =>
                {
                    // The dialog needs the application's main window to be a MetroWindow.
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Theme };
                    var inputName = interaction.Input;
                    // A null or empty input leaves the dialog's text box blank; otherwise the
                    // given name is prefilled.
                    if (!string.IsNullOrEmpty(inputName))
                        settings.DefaultText = inputName;
                    // Strings are looked up by key in TranslationSource's current culture, so the
                    // dialog follows the language chosen at run time.
                    var result = await metroWindow.ShowInputAsync(Sytaro.Core.Properties.Resources.ResourceManager.GetString("SaveAdvancedSearch", TranslationSource.Instance.CurrentCulture),
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("SearchName", TranslationSource.Instance.CurrentCulture), settings);
                    // Whatever the dialog returns, including the result of a cancel, is handed
                    // back to the view model unchanged.
                    interaction.SetOutput(result);
                }));
            });
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), 
            typeof(IAuditLogAdvancedSearchViewModel), 
            typeof(AuditLogAdvancedSearchView), 
            new PropertyMetadata(null));

        public IAuditLogAdvancedSearchViewModel ViewModel
        {
            get => (IAuditLogAdvancedSearchViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IAuditLogAdvancedSearchViewModel)value;
        }
    }
}
#pragma warning restore 169
