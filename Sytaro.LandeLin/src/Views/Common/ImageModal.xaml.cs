/*
 * Shows an image in a user control. The write-only ImageSource property places a bitmap in the
 * image element, and the button click raises CloseEvent so the hosting code can dismiss the modal.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Sytaro.LandeLin.Views.Common
{
    /// <summary>
    /// Interaction logic for ImageModal.xaml
    /// </summary>
    public partial class ImageModal : UserControl
    {
        public delegate void CloseEventHandler();

        public ImageModal()
        {
            InitializeComponent();
        }

        public BitmapSource ImageSource
        {
            set => image.Source = value;
        }

        public event CloseEventHandler CloseEvent;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CloseEvent?.Invoke();
        }
    }
}
