using System.Collections.Generic;
using System.Linq;
using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a text setting chosen from a list: the selected entry's Key is the local value.
    /// </summary>
    public class StringComboWithDefaultViewModel : ReactiveObject
    {
        private SimpleStringKeyValuePair _selectedKeyValueItem;

        public StringComboWithDefaultViewModel(StringWithDefault item, IEnumerable<SimpleStringKeyValuePair> itemList)
        {
            Item = item;
            ItemList = itemList.ToList();
            _selectedKeyValueItem = ItemList.FirstOrDefault(x => x.Key == item.LocalValue);
        }

        public StringWithDefault Item { get; }

        public List<SimpleStringKeyValuePair> ItemList { get; }

        public SimpleStringKeyValuePair SelectedKeyValueItem
        {
            get => _selectedKeyValueItem;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedKeyValueItem, value);
                Item.LocalValue = value?.Key;
            }
        }
    }
}
