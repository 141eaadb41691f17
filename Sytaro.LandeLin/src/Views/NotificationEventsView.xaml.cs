/*
 * Code-behind for the notification events list, which binds the view model's NotificationEvents to
 * a grid. Whenever the DataContext is an IManageNotificationEventsViewModel, grid selection
 * changes become a stream. The stream takes the selected NotificationEvent, drops null items and
 * events without assistance action details, and runs LoadAssistanceActionDetailsCommand for the
 * rest. A failed load is caught and replaced with a null result, so later selections still trigger
 * loads.
 */
using DynamicData;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    public partial class NotificationEventsView : IViewFor<INotificationEventsViewModel>
    {
        /// <summary>
        /// Dependency property backing ViewModel, so a view host or XAML binding can assign it.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
           DependencyProperty.Register("ViewModel", typeof(INotificationEventsViewModel), typeof(NotificationEventsView), new PropertyMetadata(null));

        public INotificationEventsViewModel ViewModel
        {
            get { return (INotificationEventsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// The hard cast throws for an object of the wrong type; null is accepted.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (INotificationEventsViewModel)value; }

        public NotificationEventsView()
        {
            InitializeComponent();

            // The selection handler is attached with an add/remove pair through FromEventPattern,
            // so disposing the subscription on deactivation also unhooks it from the grid's
            // SelectionChanged event.
            this.WhenActivated(d =>
            {
                // DataContext is set here and also drives the selection pipeline, which reacts
                // only when the context implements IManageNotificationEventsViewModel.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                //
                // Bind: Grid <= NotificationEvents
                // 
                d(this.OneWayBind(ViewModel, vm => vm.NotificationEvents, v => v.gridEvents.ItemsSource));

                //
                // Handles SelectionChanged intended for loading Assistance Action Details.
                //
                d(this.WhenAnyValue(x => x.DataContext)
                        .OfType<IManageNotificationEventsViewModel>()
                        .SelectMany(vm => Observable
                                                .FromEventPattern<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                                                new Action<SelectionChangedEventHandler>(h => gridEvents.SelectionChanged += h),
                                                new Action<SelectionChangedEventHandler>(h => gridEvents.SelectionChanged -= h))
                                                .Select(_ => gridEvents.SelectedItem as NotificationEvent)
                                                .Where(ne => ne != null && ne.HasAssistanceActionDetails)
                                                .SelectMany(ne => vm.LoadAssistanceActionDetailsCommand.Execute(ne).Catch(Observable.Return<AssistanceActionNotification>(null)))
                                    ).Subscribe());
            });

            // Focus is requested once at construction, after the activation logic has been
            // registered.
            this.Focus();
        }
    }
}
