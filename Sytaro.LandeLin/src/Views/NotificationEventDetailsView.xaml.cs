/*
 * Shows the details of a selected notification event and, for events raised by the assistance
 * button, the matching assistance action. While the control is active, flags from the view model
 * show or hide the select prompt and loading text. One subscription fills the main event panel
 * from SelectedEvent. A second subscription listens to SelectedEvent and Details together and
 * fills the assistance panel only when both fit. The two panels are filled separately, so the
 * assistance panel can appear or change after the event panel, once Details arrives.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    public partial class NotificationEventDetailsView : UserControl, IViewFor<INotificationEventDetailsViewModel>
    {
        public NotificationEventDetailsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                var vm = ViewModel;
                // If no view model is set at activation, no subscriptions are made until the next
                // activation.
                if (vm == null) return;
                d(this.WhenAnyValue(x => x.ViewModel.ShowSelectPrompt)
                    .Subscribe(visible => txtSelectPrompt.Visibility = visible ? Visibility.Visible : Visibility.Collapsed));

                d(this.WhenAnyValue(x => x.ViewModel.SelectedEvent)
                    .Subscribe(evt =>
                    {
                        var hasEvent = evt != null;
                        panelEventDetails.Visibility = hasEvent ? Visibility.Visible : Visibility.Collapsed;

                        // With no event the panel is collapsed and its text blocks keep the last
                        // event's values.
                        if (!hasEvent) return;
                        txtNotificationName.Text = evt.NotificationName ?? "";
                        txtMessage.Text = evt.NotificationMessage ?? "";
                        // Send state and trigger source are shown through ToString, with no
                        // mapping to friendlier text.
                        txtSendState.Text = evt.SendState.ToString();
                        // The unset time (DateTime default) gives empty text; any other value is
                        // read as UTC and shown in local time with the current UI culture's short
                        // pattern.
                        var et = evt.GenerationDateTime == default 
                            ? (System.DateTime?)null 
                            : System.DateTime.SpecifyKind(evt.GenerationDateTime, System.DateTimeKind.Utc);
                        txtGeneratedOn.Text = et?.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentUICulture) ?? "";
                        txtTriggerSource.Text = evt.TriggerSource.ToString();
                        txtRecipients.Text = evt.RecipientsString ?? "";
                    }));
                d(this.WhenAnyValue(x => x.ViewModel.ShowLoadingMessage)
                    .Subscribe(visible => txtLoading.Visibility = visible ? Visibility.Visible : Visibility.Collapsed));

                // Combining both properties reruns the check when either changes, for example when
                // Details loads after the event is picked.
                d(this.WhenAnyValue(x => x.ViewModel.SelectedEvent, x => x.ViewModel.Details)
                    .Subscribe(_ =>
                    {
                        var panelVm = ViewModel;
                        if (panelVm == null) return;
                        var evt = panelVm.SelectedEvent;
                        // All three conditions are needed: a selected event, a trigger source of
                        // ASSISTANCE_BUTTON and loaded Details; otherwise the panel is collapsed.
                        var showAssistance = evt != null
                                             && evt.TriggerSource == Sytaro.Core.Enums.TriggerSource.ASSISTANCE_BUTTON
                                             && panelVm.Details != null;
                        panelAssistanceDetails.Visibility = showAssistance ? Visibility.Visible : Visibility.Collapsed;

                        if (!showAssistance) return;
                        var details = panelVm.Details;
                        // Null, empty or whitespace name parts are dropped before joining, so no
                        // stray spaces appear.
                        var sentByParts = new[] { details.UserFirstName, details.UserLastName }.Where(s => !string.IsNullOrWhiteSpace(s));
                        // For example, first name "A", blank last name and email "e" give "A (e)";
                        // with no name parts the email alone is shown, or empty text.
                        txtSentBy.Text = !sentByParts.Any()
                            ? (details.UserEmail ?? "")
                            : string.Join(" ", sentByParts) + (string.IsNullOrWhiteSpace(details.UserEmail) ? "" : " (" + details.UserEmail + ")");
                        txtIncomingMessage.Text = details.IncomingMessage ?? "";
                        // The display name wins; if it is blank the Bluetooth address is used,
                        // then empty text.
                        txtNearestDevice.Text = !string.IsNullOrWhiteSpace(details.NearestDeviceDisplay)
                            ? details.NearestDeviceDisplay
                            : (details.NearestDeviceBluetoothAddress ?? "");
                        var et = details.ActionDateTime == default
                            ? (System.DateTime?)null
                            : System.DateTime.SpecifyKind(details.ActionDateTime, System.DateTimeKind.Utc);
                        // The action time follows the same rule as the generation time: the unset
                        // value shows as empty, and any other value is treated as UTC.
                        txtActionDateTime.Text = et?.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentUICulture) ?? "";
                    }));
            });
        }

        public INotificationEventDetailsViewModel ViewModel
        {
            get => (INotificationEventDetailsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(INotificationEventDetailsViewModel), typeof(NotificationEventDetailsView), new PropertyMetadata(null));

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Any object that is not an INotificationEventDetailsViewModel throws
            // InvalidCastException here.
            set => ViewModel = (INotificationEventDetailsViewModel)value;
        }
    }
}
