using Sytaro.LandeLin.ViewModels;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for StringComboWithDefaultView.xaml
    /// </summary>
    public partial class StringComboWithDefaultView : ReactiveUserControl<StringComboWithDefaultViewModel>
    {
        public StringComboWithDefaultView()
        {
            InitializeComponent();

            this.WhenActivated(disposables =>
              {
                  // DataContext follows ViewModel, so XAML bindings resolve against the current
                  // view model even after it is replaced.
                  disposables(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                  disposables(this.OneWayBind(ViewModel, vm => vm.ItemList, v => v.comboLocal.ItemsSource));
                  disposables(this.OneWayBind(ViewModel, vm => vm.ItemList, v => v.comboDefault.ItemsSource));
                  // Local selection goes through SelectedKeyValueItem, an entry of ItemList,
                  // rather than Item.LocalValue directly.
                  disposables(this.Bind(ViewModel, vm => vm.SelectedKeyValueItem, v => v.comboLocal.SelectedItem));
                  disposables(this.Bind(ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                  // WhenAnyValue emits the current IsDefault on activation, so the subscription
                  // below selects at once if already default. If no Key equals DefaultValue,
                  // comboDefault is left unselected.
                  disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, BooleanToVisibilityHint.Inverse));
                  disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));


                  // comboDefault has no binding for its selection;
                  // select the item matching the default value whenever IsDefault becomes true.
                  disposables(this.WhenAnyValue(x => x.ViewModel.Item.IsDefault)
                  .Where(isDefault => isDefault) // Filter only when IsDefault is true
                  .Subscribe(_ => {
                      // This will only execute when IsDefault is true
                      comboDefault.SelectedItem = ViewModel.ItemList.FirstOrDefault(i => i.Key == ViewModel.Item.DefaultValue);
                  }));
                  
              });
        }
    }
}
