using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DynamicData;

namespace Sytaro.LandeLin.Support
{
    /// <summary>
    /// Mirrors the selection of the list control it is attached to (see <see cref="SelectorHelper"/>) into
    /// <see cref="SelectedItems"/>, so a view model can follow a multi-selection.
    /// </summary>
    public class SelectionController<T> : IAttachedSelector
    {
        /// <summary>
        /// The attached Selector, held as object and touched only in the methods that a control calls (see
        /// IAttachedSelector).
        /// </summary>
        private object _selector;

        public ISourceList<T> SelectedItems { get; } = new SourceList<T>();

        public void Receive(DependencyObject control)
        {
            var selector = (Selector)control;
            if (_selector != null)
            {
                ((Selector)_selector).SelectionChanged -= OnSelectionChanged;
            }

            _selector = selector;
            SelectedItems.Clear();
            if (selector is ListBox listBox)
            {
                SelectedItems.AddRange(listBox.SelectedItems.OfType<T>());
            }
            else if (selector is MultiSelector multiSelector)
            {
                SelectedItems.AddRange(multiSelector.SelectedItems.OfType<T>());
            }
            else if (selector.SelectedItem is T item)
            {
                SelectedItems.Add(item);
            }

            selector.SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// Empties the selection, in the list control as well.
        /// </summary>
        public void Clear()
        {
            if (_selector != null)
            {
                ClearControl();
            }

            SelectedItems.Clear();
        }

        private void ClearControl()
        {
            if (_selector is ListBox listBox)
            {
                listBox.UnselectAll();
            }
            else if (_selector is MultiSelector multiSelector)
            {
                multiSelector.UnselectAll();
            }
            else
            {
                ((Selector)_selector).SelectedItem = null;
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedItems.Edit(list =>
            {
                foreach (var removed in e.RemovedItems.OfType<T>())
                {
                    list.Remove(removed);
                }

                list.AddRange(e.AddedItems.OfType<T>());
            });
        }
    }
}
