// Stand-in for ReactiveUI.WPF's RoutedViewHost: shows the view for the current view model of a RoutingState.
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Splat;

namespace ReactiveUI
{
    /// <summary>
    /// Follows Router.CurrentViewModel and shows the view that the view locator finds for it.
    /// </summary>
    public class RoutedViewHost : ContentControl, IEnableLogger
    {
        public static readonly DependencyProperty RouterProperty =
            DependencyProperty.Register(nameof(Router), typeof(RoutingState), typeof(RoutedViewHost), new PropertyMetadata(null, OnRouterChanged));

        public static readonly DependencyProperty DefaultContentProperty =
            DependencyProperty.Register(nameof(DefaultContent), typeof(object), typeof(RoutedViewHost), new PropertyMetadata(null));

        private readonly SerialDisposable _routerSubscription = new SerialDisposable();

        public RoutingState Router
        {
            get => (RoutingState)GetValue(RouterProperty);
            set => SetValue(RouterProperty, value);
        }

        public object DefaultContent
        {
            get => GetValue(DefaultContentProperty);
            set => SetValue(DefaultContentProperty, value);
        }

        public string ViewContract { get; set; }

        public IViewLocator ViewLocator { get; set; }

        private static void OnRouterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = (RoutedViewHost)d;
            var router = e.NewValue as RoutingState;
            host._routerSubscription.Disposable = router is null
                ? Disposable.Empty
                : router.CurrentViewModel.Subscribe(host.ShowView);
            if (router is null)
            {
                host.Content = host.DefaultContent;
            }
        }

        private void ShowView(IRoutableViewModel viewModel)
        {
            if (viewModel is null)
            {
                Content = DefaultContent;
                return;
            }

            var locator = ViewLocator ?? Locator.Current.GetService<IViewLocator>() ?? global::ReactiveUI.ViewLocator.Current;
            var view = locator.ResolveView(viewModel, ViewContract) ?? locator.ResolveView(viewModel);
            if (view is null)
            {
                this.Log().Warn($"No view found for the view model {viewModel.GetType().FullName}.");
                Content = DefaultContent;
                return;
            }

            view.ViewModel = viewModel;
            Content = view;
        }
    }
}
