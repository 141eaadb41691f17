using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for GenericSaveView.xaml
    /// </summary>
    public partial class GenericSaveView : UserControl, IViewFor<GenericSaveViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(GenericSaveViewModel), typeof(GenericSaveView), new PropertyMetadata(null));

        public GenericSaveView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                d(this.OneWayBind(ViewModel, vm => vm.Items, v => v.listItems.ItemsSource));
                // The picked items follow the list's selection.
                d(Observable.FromEventPattern<SelectionChangedEventHandler, SelectionChangedEventArgs>(h => listItems.SelectionChanged += h, h => listItems.SelectionChanged -= h)
                    .Subscribe(e =>
                    {
                        foreach (var item in e.EventArgs.RemovedItems.OfType<SimpleKeyValuePair>())
                            ViewModel.SelectedItems.Remove(item);
                        foreach (var item in e.EventArgs.AddedItems.OfType<SimpleKeyValuePair>())
                            ViewModel.SelectedItems.Add(item);
                    }));
            });
        }

        public GenericSaveViewModel ViewModel
        {
            get => (GenericSaveViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (GenericSaveViewModel)value;
        }
    }
}
