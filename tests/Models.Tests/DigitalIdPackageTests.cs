using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Sytaro.DigitalIdPackageGenerator;
using Sytaro.DigitalIdPackageGenerator.Interfaces.V1;
using Sytaro.DigitalIdPackageGenerator.Models.Barcode;
using Sytaro.DigitalIdPackageGenerator.Models.V1;
using Xunit;
using ZXing;

namespace Models.Tests
{
    public class DigitalIdPackageTests
    {
        [Fact]
        public async Task Package_HoldsManifestAndImages()
        {
            var manifest = new DigitalIdManifestV1
            {
                Name = "Staff",
                MetaFields = new List<IDigitalIdManifestV1_MetaField>
                {
                    new DigitalIdManifestV1_MetaField { Key = "Name", Value = "Ada", Position = DigitalIdManifestV1_Position.LEFT }
                },
                ImageSources = new List<IDigitalIdManifestV1_ImageSource>
                {
                    new DigitalIdManifestV1_ImageSource
                    {
                        Type = DigitalIdManifestV1_ImageSourceType.HEADER, FileName = "header.png",
                        SourceStream = PackageGenerator.GetHeaderImageFromTextAndColor("Staff", "#FFFFFF", "#1A2B3C")
                    },
                    new DigitalIdManifestV1_ImageSource
                    {
                        Type = DigitalIdManifestV1_ImageSourceType.FOOTER, FileName = "footer.png",
                        SourceStream = PackageGenerator.GetFooterImageFromColor("#1A2B3C")
                    }
                }
            };
            var output = new MemoryStream();

            await PackageGenerator.GeneratePackageAsync_v1(manifest, output);

            output.Position = 0;
            using (var zip = new ZipArchive(output, ZipArchiveMode.Read))
            {
                Assert.Equal(new[] { "manifest.json", "header.png", "footer.png" }, zip.Entries.Select(e => e.FullName));
                var json = JObject.Parse(new StreamReader(zip.GetEntry("manifest.json").Open()).ReadToEnd());
                Assert.Equal(1, (int)json["Version"]);
                Assert.Equal("Ada", (string)json["MetaFields"][0]["Value"]);
                Assert.Equal("footer.png", (string)json["ImageSources"][1]["FileName"]);
                using (var header = new Bitmap(zip.GetEntry("header.png").Open()))
                {
                    Assert.Equal(new Size(1200, 360), header.Size);
                    Assert.Equal(ColorTranslator.FromHtml("#1A2B3C").ToArgb(), header.GetPixel(5, 5).ToArgb());
                }
            }
        }

        [Fact]
        public void QrBarcode_DecodesToItsContent()
        {
            var stream = BarcodeGenerator.GeneratePrettyBarCode(BarCodeType.QR_Code, "CRED-30000", ImageFormat.Png, 300, 420);

            using (var image = new Bitmap(stream))
            {
                Assert.Equal(new Size(300, 420), image.Size);
                var result = new BarcodeReader().Decode(image);
                Assert.NotNull(result);
                Assert.Equal("CRED-30000", result.Text);
            }
        }
    }
}
