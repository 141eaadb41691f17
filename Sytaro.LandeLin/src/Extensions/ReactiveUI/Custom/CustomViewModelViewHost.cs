using ReactiveUI;
using Splat;
using System;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Extensions.ReactiveUI.Custom
{
    /// <summary>
    /// Shows the view resolved for ViewModel and the current view contract, and resolves again when
    /// either one changes. The contract defaults to the platform orientation and follows window
    /// resizes.
    /// </summary>
    public class CustomViewModelViewHost : ContentControl, IViewFor, IActivatableView, IEnableLogger
    {
        private string _viewContract;

        public CustomViewModelViewHost()
        {
            var platform = Locator.Current.GetService<IPlatformOperations>();
            // Without platform operations the contract stays null, so lookup falls back to views
            // registered without a contract.
            Func<string> platformGetter = () => null;

            if (platform is null)
            {
                this.Log().Error("Couldn't find an IPlatformOperations implementation. Please make sure you have installed the latest version of the ReactiveUI packages for your platform. See https://reactiveui.net/docs/getting-started/installation for guidance.");
            }
            else
            {
                platformGetter = () => platform.GetOrientation();
            }

            // Under a unit test runner, size changes never produce a contract. Otherwise each
            // SizeChanged reads the orientation again, the current one is emitted first, and
            // repeats are dropped, so a resize that keeps the orientation does not trigger a
            // lookup.
            ViewContractObservable = ModeDetector.InUnitTestRunner()
                ? Observable.Empty<string>()
                : Observable.FromEvent<SizeChangedEventHandler, string>(
                        eventHandler => (sender, e) => eventHandler(platformGetter()),
                        x => SizeChanged += x,
                        x => SizeChanged -= x)
                    .StartWith(platformGetter())
                    .DistinctUntilChanged();

            // WhenAnyObservable follows whichever observable ViewContractObservable holds at the
            // moment, so replacing it switches the source. The ViewContract setter also replaces
            // it.
            var contractChanged = this.WhenAnyObservable(x => x.ViewContractObservable)
                .Do(x => _viewContract = x)
                .StartWith(ViewContract);
            var viewModelChanged = this.WhenAnyValue(x => x.ViewModel).StartWith(ViewModel);
            // Both inputs start with a value, so the first lookup runs as soon as the view is
            // activated. The tuple is (vm, contract): Item1 is the view model and Item2 the
            // contract, the reverse of the lambda's parameter order.
            var vmAndContract = contractChanged.CombineLatest(viewModelChanged, (contract, vm) => (vm, contract));

            // Subscriptions live only while the view is activated. DistinctUntilChanged compares
            // the tuple by value, so a lookup runs only when the view model or the contract
            // differs from the previous pair.
            _ = this.WhenActivated(d =>
            {
                //when the view contract changes, update the locally stored view contract.
                d(contractChanged.ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => _viewContract = x ?? string.Empty));
                //whenever the view model or view contract changes, do a lookup to figure out the view for the view contract.
                d(vmAndContract.DistinctUntilChanged().Subscribe(x => ResolveViewForViewModel(x.Item1, x.Item2)));
            });
        }

        public static readonly DependencyProperty DefaultContentProperty =
            DependencyProperty.Register(nameof(DefaultContent), typeof(object), typeof(CustomViewModelViewHost), new PropertyMetadata(null));

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(object), typeof(CustomViewModelViewHost), new PropertyMetadata(null));

        public static readonly DependencyProperty ViewContractObservableProperty =
            DependencyProperty.Register(nameof(ViewContractObservable), typeof(IObservable<string>), typeof(CustomViewModelViewHost), new PropertyMetadata(Observable.Empty<string>()));

        /// <summary>
        /// This observable is a way to poke at the current state and do a
        /// recalculation of view model/view when this observable triggers.
        /// </summary>
        public IObservable<string> ViewContractObservable
        {
            get => (IObservable<string>)GetValue(ViewContractObservableProperty);
            set => SetValue(ViewContractObservableProperty, value);
        }

        /// <summary>
        /// Gets or sets the default content.
        /// </summary>
        /// <value>
        /// The default content.
        /// </value>
        public object DefaultContent
        {
            get => GetValue(DefaultContentProperty);
            set => SetValue(DefaultContentProperty, value);
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public object ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Gets or sets the view contract.
        /// </summary>
        /// <value>
        /// The view contract.
        /// </value>
        public string ViewContract
        {
            get => _viewContract;
            // Setting a contract replaces the size-driven observable with a single value, so later
            // resizes no longer change the contract.
            set => ViewContractObservable = Observable.Return(value);
        }

        /// <summary>
        /// Gets or sets the view locator.
        /// </summary>
        /// <value>
        /// The view locator.
        /// </value>
        public IViewLocator ViewLocator { get; set; }

        private void ResolveViewForViewModel(object viewModel, string contract)
        {
            //handle cases where we don't have a view model. null out the view and return.
            if (viewModel is null)
            {
                Content = DefaultContent;
                return;
            }

            // A ViewLocator set on this host takes precedence over the one registered in Locator.
            var vl = ViewLocator ?? Locator.Current.GetService<IViewLocator>();
            //try locating the view with the requested contract first.
            var viewFound = vl.ResolveView(viewModel, contract) ?? vl.ResolveView(viewModel, null);
            // Both the lookup with the contract and the one without it failed, so DefaultContent
            // is shown.
            if (viewFound is null)
            {
                Content = DefaultContent;
                this.Log().Warn($"The ViewModelViewHost could not find a valid view for the view model of type {viewModel.GetType()} and value {viewModel}.");
            }
            else
            {
                // The resolved view receives the view model before it becomes Content.
                viewFound.ViewModel = viewModel;
                Content = viewFound;
            }
        }
    }
}
