using System.Windows.Controls;

namespace Sytaro.LandeLin.Views.Common
{
    /// <summary>
    /// Interaction logic for CustomFieldsView.xaml
    /// </summary>
    public partial class CustomFieldsView : UserControl
    {
        /// <summary>
        /// Holds no logic of its own; its content comes from the XAML.
        /// </summary>
        public CustomFieldsView()
        {
            InitializeComponent();
        }
    }
}
