// Stand-in for ReactiveUI.WPF's view activation: a FrameworkElement counts as activated while it is loaded
// and hit-test visible, so the views' WhenActivated blocks run.
using System;
using System.Reactive.Linq;
using System.Windows;

namespace ReactiveUI
{
    /// <summary>
    /// Tells ReactiveUI when a WPF view is activated (Loaded) and deactivated (Unloaded).
    /// </summary>
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            if (view is not FrameworkElement element)
            {
                return Observable.Empty<bool>();
            }

            return Observable.Defer(() =>
            {
                var loaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                        h => element.Loaded += h,
                        h => element.Loaded -= h)
                    .Select(_ => true);
                var unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                        h => element.Unloaded += h,
                        h => element.Unloaded -= h)
                    .Select(_ => false);
                var hitTestVisible = Observable.FromEventPattern<DependencyPropertyChangedEventHandler, DependencyPropertyChangedEventArgs>(
                        h => element.IsHitTestVisibleChanged += h,
                        h => element.IsHitTestVisibleChanged -= h)
                    .Select(e => (bool)e.EventArgs.NewValue)
                    .StartWith(element.IsHitTestVisible);

                return loaded.Merge(unloaded)
                    .StartWith(element.IsLoaded)
                    .CombineLatest(hitTestVisible, (isLoaded, isVisible) => isLoaded && isVisible)
                    .DistinctUntilChanged();
            });
        }
    }
}
