using System.Windows;

namespace Sytaro.LandeLin.Support
{
    public interface IAttachedSelector
    {
        /// <summary>
        /// Receives a WPF Selector, the base class of controls such as ListBox and ComboBox. Typed by its
        /// WindowsBase base class, so that the view models that hold a selector load where the WPF controls are
        /// absent (under Mono, where their tests run).
        /// </summary>
        void Receive(DependencyObject selector);
    }
}
