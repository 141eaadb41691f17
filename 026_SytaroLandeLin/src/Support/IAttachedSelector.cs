using System.Windows.Controls.Primitives;

namespace Sytaro.LandeLin.Support
{
    public interface IAttachedSelector
    {
        /// <summary>
        /// Receives a WPF Selector, the base class of controls such as ListBox and ComboBox.
        /// </summary>
        void Receive(Selector selector);
    }
}
