using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin
{
    /// <summary>
    /// Interaction logic for LayoutSample.xaml
    /// </summary>
    public partial class LayoutSample : Page
    {
        public LayoutSample()
        {
            // This loads the XAML and assigns the named elements, such as NAV_BackButton. Those
            // fields stay null until this call has run.
            InitializeComponent();
        }
    }
}
