/*
 * Sets the window title from the "ClientWindowTitle" resource in the current translation culture,
 * then loads the layout defined in XAML.
 */
using Sytaro.Core.Localization;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ChromelessWindow.xaml
    /// </summary>
    public partial class ChromelessWindow : Window
    {
        public ChromelessWindow()
        {
            Title = Core.Properties.Resources.ResourceManager.GetString("ClientWindowTitle", TranslationSource.Instance.CurrentCulture);
            InitializeComponent();
        }
    }
}
