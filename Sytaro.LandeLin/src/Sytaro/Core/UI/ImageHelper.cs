using System;
using System.IO;
using System.Windows.Media.Imaging;
using Sytaro.Client.Entities;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// Turns stored media into images for the views.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Decodes the image in <paramref name="media"/>; when there is none, or it is not an image, loads the
        /// file at <paramref name="fallbackPath"/> (relative to the program's folder). Null when neither gives an
        /// image.
        /// </summary>
        public static BitmapSource LoadImage(Media media, string fallbackPath)
        {
            if (media?.Content != null && media.Content.Length > 0)
            {
                try
                {
                    return Decode(new MemoryStream(media.Content));
                }
                catch (NotSupportedException)
                {
                    // Not an image: fall back.
                }
            }

            if (string.IsNullOrEmpty(fallbackPath))
            {
                return null;
            }

            var relative = fallbackPath.TrimStart('\\', '/').Replace('\\', Path.DirectorySeparatorChar);
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
            return File.Exists(path) ? Decode(File.OpenRead(path)) : null;
        }

        private static BitmapSource Decode(Stream stream)
        {
            using (stream)
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
