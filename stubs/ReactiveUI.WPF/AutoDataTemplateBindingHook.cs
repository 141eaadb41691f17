// Stand-in for ReactiveUI.WPF's default item template: an ItemsControl whose ItemsSource is bound from a view
// model and has no template gets one that hosts the view of each item.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ReactiveUI
{
    /// <summary>
    /// Gives ItemsControls bound through OneWayBind a ViewModelViewHost item template; an item with no view
    /// shows itself.
    /// </summary>
    public class AutoDataTemplateBindingHook : IPropertyBindingHook
    {
        private static readonly Lazy<DataTemplate> DefaultItemTemplate = new Lazy<DataTemplate>(() =>
        {
            var host = new FrameworkElementFactory(typeof(ViewModelViewHost));
            host.SetBinding(ViewModelViewHost.ViewModelProperty, new Binding());
            host.SetBinding(ViewModelViewHost.DefaultContentProperty, new Binding());
            host.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);
            return new DataTemplate { VisualTree = host };
        });

        public bool ExecuteHook(object source, object target, Func<IObservedChange<object, object>[]> getCurrentViewModelProperties, Func<IObservedChange<object, object>[]> getCurrentViewProperties, BindingDirection direction)
        {
            var viewProperties = getCurrentViewProperties();
            var last = viewProperties.LastOrDefault();
            if (last?.Sender is not ItemsControl itemsControl)
            {
                return true;
            }

            if (last.GetPropertyName() != nameof(ItemsControl.ItemsSource)
                || !string.IsNullOrEmpty(itemsControl.DisplayMemberPath)
                || itemsControl.ItemTemplate != null
                || itemsControl.ItemTemplateSelector != null)
            {
                return true;
            }

            itemsControl.ItemTemplate = DefaultItemTemplate.Value;
            return true;
        }
    }
}
