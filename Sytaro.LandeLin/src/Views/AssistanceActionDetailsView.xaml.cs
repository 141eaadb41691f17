/*
 * Keeps a WPF control's named elements in step with an assistance action view model while the
 * control is active. Two flags show or hide the select prompt and loading text. A third
 * subscription fills the details panel whenever Details changes. ReactiveUI sets the ViewModel
 * dependency property through the non-generic IViewFor property.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    public partial class AssistanceActionDetailsView : UserControl, IViewFor<IAssistanceActionDetailsViewModel>
    {
        public AssistanceActionDetailsView()
        {
            InitializeComponent();

            // Each subscription goes to d, so it is disposed on deactivation and rebuilt on the
            // next activation.
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel.ShowSelectPrompt)
                    .Subscribe(visible => textSelectPrompt.Visibility = visible ? Visibility.Visible : Visibility.Collapsed));

                d(this.WhenAnyValue(x => x.ViewModel.ShowLoadingMessage)
                    .Subscribe(visible => textLoading.Visibility = visible ? Visibility.Visible : Visibility.Collapsed));

                d(this.WhenAnyValue(x => x.ViewModel.Details)
                    .Subscribe(details =>
                    {
                        var hasDetails = details != null;
                        panelDetails.Visibility = hasDetails ? Visibility.Visible : Visibility.Collapsed;
                        // With no details only the panel is collapsed, and the text blocks keep
                        // what earlier details wrote.
                        if (!hasDetails) return;

                        textNotificationSent.Text = details.NotificationSent ? "Yes" : "No";
                        textIncomingMessage.Text = details.IncomingMessage ?? "";
                        // A null, empty or whitespace display name falls back to the Bluetooth
                        // address, then to empty text.
                        textNearestDevice.Text = !string.IsNullOrWhiteSpace(details.NearestDeviceDisplay)
                            ? details.NearestDeviceDisplay
                            : (details.NearestDeviceBluetoothAddress ?? "");
                        // The unset value (DateTime default) gives null and so empty text; any
                        // other value is read as UTC whatever its stored Kind.
                        var et = details.ActionDateTime == default
                            ? (System.DateTime?)null
                            : System.DateTime.SpecifyKind(details.ActionDateTime, System.DateTimeKind.Utc);
                        // For example, 12:00 UTC on a machine at UTC+2 shows as 14:00 in the
                        // current UI culture's short date and time pattern.
                        textActionDateTime.Text = et?.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentUICulture) ?? "";
                    }));
            });
        }

        public IAssistanceActionDetailsViewModel ViewModel
        {
            get => (IAssistanceActionDetailsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IAssistanceActionDetailsViewModel), typeof(AssistanceActionDetailsView), new PropertyMetadata(null));

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IAssistanceActionDetailsViewModel)value;
        }
    }
}
