/*
 * Connects a notifications view model to this WPF control through ReactiveUI while the control is
 * active: the header, two command buttons and the notifications grid are bound, and DataContext
 * follows ViewModel. Each non-null view model assigned runs its RefreshCommand. Remove
 * confirmations come back from the view model as an interaction, which this control answers with a
 * localized MahApps yes/no dialog. Every binding and the interaction handler are passed to the
 * activation disposer, so they are released when the control deactivates.
 */
namespace Sytaro.LandeLin.Views
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Core.Localization;
    using Core.Properties;
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using Sytaro.LandeLin.ViewModels;
    using ReactiveUI;

    ///<summary>
    /// ManageNotificationsDynamicView.xaml
    ///</summary>
    public partial class ManageNotificationsDynamicView : UserControl, IViewFor<IManageNotificationsDynamicViewModel>
    {

        /// <summary>
        /// View model dependency registration
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IManageNotificationsDynamicViewModel), typeof(ManageNotificationsDynamicView), new PropertyMetadata(default(PropertyChangedCallback)));
        /// <summary>
        /// ManageNotificationsDynamicView Constructor
        /// </summary>
        public ManageNotificationsDynamicView()
        {
            // InitializeComponent must run first so that the named controls used by the bindings
            // below exist.
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // Keeps DataContext equal to ViewModel, so plain XAML bindings resolve against the
                // same object as the ReactiveUI bindings.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(this.ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.BindCommand(this.ViewModel, vm => vm.NewNotificationCommand, v => v.btnNewNotification));
                d(this.BindCommand(this.ViewModel, vm => vm.ViewAllNotificationEventsCommand, v => v.btnViewAllNotificationEvents));
                d(this.OneWayBind(this.ViewModel, vm => vm.Notifications, v => v.gridNotifications.ItemsSource));
                // WhenAnyValue emits the current value on subscription and again on every change,
                // so a refresh runs on activation and on each later non-null view model.
                d(this.WhenAnyValue(x => x.ViewModel).Where(x => x != null).Select(_ => Unit.Default).InvokeCommand(this, x => x.ViewModel.RefreshCommand));
                this.Focus();
                // Relies on ViewModel being set at activation. The handler is scoped to this
                // activation through the disposer.
                d(ViewModel!.ConfirmRemove.RegisterHandler(async interaction =>
                {

                    // The dialog is shown over the application's main window.
                    MetroWindow window = (Application.Current.MainWindow as MetroWindow);
                    MetroDialogSettings? settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = global::Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = global::Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    MessageDialogResult r = await DialogManager.ShowMessageAsync(window, global::Sytaro.Core.Properties.Resources.ResourceManager.GetString("NotificationDeleteConfirm", TranslationSource.Instance.CurrentCulture), global::Sytaro.Core.Properties.Resources.ResourceManager.GetString("NotificationDeleteConfirmDesc", TranslationSource.Instance.CurrentCulture), MessageDialogStyle.AffirmativeAndNegative, settings);
                    // Only Affirmative counts as confirmation. Any other dialog result yields
                    // false.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        /// <summary>
        /// View model
        /// </summary>
        public IManageNotificationsDynamicViewModel ViewModel
        {
            get => (IManageNotificationsDynamicViewModel)this.GetValue(ViewModelProperty);
            set => this.SetValue(ViewModelProperty, value);
        }
        /// <summary>
        /// This is the untyped entry point used by ReactiveUI. A value that is not an
        /// IManageNotificationsDynamicViewModel throws InvalidCastException here.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (IManageNotificationsDynamicViewModel)value!; }
    }
}
