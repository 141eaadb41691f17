// Stand-in for ReactiveUI.WPF's ViewModelViewHost: shows the view that the view locator finds for ViewModel.
using System.Windows;
using System.Windows.Controls;
using Splat;

namespace ReactiveUI
{
    /// <summary>
    /// Hosts the view registered for the current view model; shows DefaultContent when there is no view model
    /// or no view for it.
    /// </summary>
    public class ViewModelViewHost : ContentControl, IViewFor, IEnableLogger
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(object), typeof(ViewModelViewHost), new PropertyMetadata(null, OnHostPropertyChanged));

        public static readonly DependencyProperty DefaultContentProperty =
            DependencyProperty.Register(nameof(DefaultContent), typeof(object), typeof(ViewModelViewHost), new PropertyMetadata(null, OnHostPropertyChanged));

        public static readonly DependencyProperty ViewContractProperty =
            DependencyProperty.Register(nameof(ViewContract), typeof(string), typeof(ViewModelViewHost), new PropertyMetadata(null, OnHostPropertyChanged));

        public object ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public object DefaultContent
        {
            get => GetValue(DefaultContentProperty);
            set => SetValue(DefaultContentProperty, value);
        }

        public string ViewContract
        {
            get => (string)GetValue(ViewContractProperty);
            set => SetValue(ViewContractProperty, value);
        }

        /// <summary>
        /// The locator to use; when null, the one registered with Splat (or ReactiveUI's default) is used.
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        private static void OnHostPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((ViewModelViewHost)d).ShowView();

        private void ShowView()
        {
            var viewModel = ViewModel;
            if (viewModel is null)
            {
                Content = DefaultContent;
                return;
            }

            if (Content is IViewFor current && ReferenceEquals(current.ViewModel, viewModel))
            {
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
