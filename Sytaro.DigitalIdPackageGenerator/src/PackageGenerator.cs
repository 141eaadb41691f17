/*
 * Builds a version 1 digital ID package as a zip archive written to a caller-supplied stream,
 * along with helpers that draw simple header and footer images as PNG streams.
 * GeneratePackageAsync_v1 projects the manifest into JSON, writes it as manifest.json, then adds
 * each image source's stream under its file name. Each image helper paints a solid background of
 * the given hex color and returns a new MemoryStream rewound to position 0.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Sytaro.DigitalIdPackageGenerator.Interfaces.V1;
using Sytaro.DigitalIdPackageGenerator.Utils;
using Newtonsoft.Json;

namespace Sytaro.DigitalIdPackageGenerator
{
    public class PackageGenerator
    {
        
        /// <summary>
        /// The JSON records only Type and FileName for each image source. The image bytes go into
        /// the archive as separate entries, in the order the manifest lists them. ImageSources is
        /// enumerated twice, once during serialization and once in the loop. Each SourceStream is
        /// copied from its current position and disposed afterwards.
        /// </summary>
        public static async Task GeneratePackageAsync_v1(IDigitalIdManifestV1 manifest, Stream outputStream) {

            // Select runs lazily, so these projections are evaluated only when SerializeObject
            // walks them. Enum values serialize as numbers under Json.NET's defaults, since no
            // converter is passed here.
            var manifestContent = new
            {
                Version = 1,
                Name = manifest.Name,
                MetaFields = manifest.MetaFields.Select(x => new
                {
                    Key = x.Key,
                    Value = x.Value,
                    Position = x.Position,
                    ValueFormatting = GetFormatting(x.ValueFormatting),
                    KeyFormatting = GetFormatting(x.KeyFormatting),
                }),
                ImageSources = manifest.ImageSources.Select(x => new  { Type = x.Type, FileName = x.FileName }),
            };

            string manifestText = JsonConvert.SerializeObject(manifestContent, Formatting.Indented);
            MemoryStream manifestStream = new MemoryStream(Encoding.UTF8.GetBytes(manifestText));

            // TrackablePositionStream supplies the Position that ZipArchive reads while writing.
            // The archive writes its central directory when this block ends, and the caller's
            // stream stays open afterwards.
            using (var archive = new ZipArchive(new TrackablePositionStream(outputStream), ZipArchiveMode.Create, true))
            {
                // The manifest is always the first entry. ZipArchive in Create mode allows only
                // one entry stream open at a time, so each one is closed before the next entry is
                // created.
                var manifestEntry = archive.CreateEntry("manifest.json");

                using (manifestStream)
                using (var entryStream = manifestEntry.Open())
                {
                    await manifestStream.CopyToAsync(entryStream);
                }

                foreach(var imgSrc in manifest.ImageSources)
                {
                    var archiveEntry = archive.CreateEntry(imgSrc.FileName);

                    using (imgSrc.SourceStream)
                    using (var entryStream = archiveEntry.Open())
                    {
                        await imgSrc.SourceStream.CopyToAsync(entryStream);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the text once at (50, 50) in bold Calibri on a width by height PNG. The string is
        /// not word-wrapped or scaled, so anything past the right or bottom edge is cut off. Both
        /// colors go through ColorTranslator.FromHtml, which accepts forms such as #RRGGBB and
        /// named colors.
        /// </summary>
        public static Stream GetHeaderImageFromTextAndColor(string text, string textColor, string backgroundColorHex, int fontSize = 64, int width = 1200, int height = 360)
        {
            MemoryStream outputStream = new MemoryStream();

            Bitmap containerBitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(containerBitmap))
            {
                g.Clear(ColorTranslator.FromHtml(backgroundColorHex));
                Font font = new Font("Calibri", fontSize, FontStyle.Bold);
                SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml(textColor));

                StringFormat stringFormat = new StringFormat()
                {
                    Alignment = StringAlignment.Near,
                    LineAlignment = StringAlignment.Near
                };

                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.DrawString(text, font, brush, new PointF(50, 50), stringFormat);

            }
            containerBitmap.Save(outputStream, ImageFormat.Png);

            // Reset the position of the output stream
            outputStream.Position = 0;
            return outputStream;
        }

        /// <summary>
        /// Scales the logo to imageHeight while keeping its aspect ratio, centers it vertically and
        /// insets it 50 px from the left. With the defaults, yPos = (360 - 300) / 2 = 30, and a
        /// 400x200 logo has a factor of 2 and is drawn at 600x300. Transparent areas of the logo
        /// show the background color.
        /// </summary>
        public static Stream GetHeaderImageFromLogoAndColor(Stream alphaPng, string backgroundColorHex, int width = 1200, int height = 360, int imageHeight = 300)
        {
            MemoryStream outputStream = new MemoryStream();

            Bitmap containerBitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(containerBitmap))
            {
                g.Clear(ColorTranslator.FromHtml(backgroundColorHex));

                var image = Image.FromStream(alphaPng);
                var factor = (double)image.Width / image.Height;
                var yPos = (height - imageHeight) / 2;

                g.DrawImage(image, new Rectangle(50, yPos, (int)(imageHeight * factor), imageHeight));

            }

            containerBitmap.Save(outputStream, ImageFormat.Png);

            // Reset the position of the output stream
            outputStream.Position = 0;
            return outputStream;
        }

        /// <summary>
        /// Returns a PNG filled entirely with the background color.
        /// </summary>
        public static Stream GetFooterImageFromColor(string backgroundColorHex, int width = 1200, int height = 360)
        {
            MemoryStream outputStream = new MemoryStream();

            Bitmap containerBitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(containerBitmap))
            {
                g.Clear(ColorTranslator.FromHtml(backgroundColorHex));
            }

            containerBitmap.Save(outputStream, ImageFormat.Png);

            // Reset the position of the output stream
            outputStream.Position = 0;
            return outputStream;
        }

        /// <summary>
        /// Copies the four formatting values into an anonymous object for serialization; a null
        /// formatting becomes a JSON null.
        /// </summary>
        private static object GetFormatting(IDigitalIdManifestV1_Formatting formatting)
        {
            if (formatting == null) return null;
            return new
            {
                Show = formatting.Show,
                Bold = formatting.Bold,
                Italic = formatting.Italic,
                Color = formatting.Color
            };
        }
    }
}
