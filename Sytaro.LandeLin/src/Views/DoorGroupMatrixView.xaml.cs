/*
 * Hosts the door group matrix screen as a WPF user control that ReactiveUI can pair with its view
 * model. The view model is kept in a dependency property; on activation it becomes the DataContext
 * so XAML bindings follow it, and its Header is pushed into the embedded header control.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for DoorGroupMatrixView.xaml
    /// </summary>
    public partial class DoorGroupMatrixView : UserControl, IViewFor<DoorGroupMatrixViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(DoorGroupMatrixViewModel), typeof(DoorGroupMatrixView), new PropertyMetadata(null));

        public DoorGroupMatrixViewModel ViewModel
        {
            get { return (DoorGroupMatrixViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Non-generic IViewFor access used by ReactiveUI; null passes through, while any object
        /// that is not a DoorGroupMatrixViewModel throws an InvalidCastException.
        /// </summary>
        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (DoorGroupMatrixViewModel?)value;
        }

        public DoorGroupMatrixView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                var window = Application.Current.MainWindow as MetroWindow;
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
            });
        }
    }
}
