/*
 * Lets an IAttachedSelector receive the Selector it is attached to: assigning one to the Binding
 * attached property fires the change callback, which passes that Selector to Receive.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Sytaro.LandeLin.Support
{
    public static class SelectorHelper
    {
        public static readonly DependencyProperty BindingProperty =
            DependencyProperty.RegisterAttached("Binding", typeof(IAttachedSelector), typeof(SelectorHelper), new PropertyMetadata(null, new PropertyChangedCallback(PropertyChanged)));

        public static void SetBinding(Selector element, IAttachedSelector value)
        {
            element.SetValue(BindingProperty, value);
        }

        public static IAttachedSelector GetBinding(Selector element)
        {
            return (IAttachedSelector)element.GetValue(BindingProperty);
        }

        public static void PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var selector = args.NewValue as IAttachedSelector;

            // Clearing the property or assigning a value that is not an IAttachedSelector leaves
            // null here, so nothing is received and the previous value gets no notice.
            if (selector == null)
                return;

            selector.Receive((Selector)sender);
        }
    }
}
