/*
 * Renders barcode images with ZXing into in-memory image streams, optionally resized, inset with
 * padding, or laid onto a white card with the encoded text printed beneath. GetWriter builds a
 * new, preconfigured BarcodeWriter for each BarCodeType. GenerateBarCode adjusts that writer's
 * size options, renders the bitmap and redraws it onto a canvas of the requested size.
 * PlaceBarcodeWithText centers such an image on a larger canvas above a text band, and
 * GeneratePrettyBarCode chains the two, shrinking the barcode height so the text fits. Every
 * returned stream is a new MemoryStream rewound to position 0 and left for the caller to dispose.
 */
using Sytaro.DigitalIdPackageGenerator.Models.Barcode;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace Sytaro.DigitalIdPackageGenerator
{
    public static class BarcodeGenerator
    {
        /// <summary>
        /// Produces a containerWidth by containerHeight image. The barcode is rendered at the full
        /// container width and 120 px less than the container height, then placed at y 50 above a
        /// 50 px text band at the bottom. For a 600x400 container the barcode is 600x280 and spans
        /// y 50 to 330, leaving a 20 px gap above the text band that starts at y 350. A
        /// containerHeight of 120 or less gives a non-positive override, so the writer's default
        /// height is used instead.
        /// </summary>
        public static Stream GeneratePrettyBarCode(BarCodeType barCodeType, string text, ImageFormat format, int containerWidth, int containerHeight)
        {
            //Need to reduce the container height to account for the text
            var barcodeStream = GenerateBarCode(barCodeType, text, format, containerWidth, containerHeight - 120);
            return PlaceBarcodeWithText(barcodeStream, text, containerWidth, containerHeight, format);
        }

        /// <summary>
        /// Renders content with the writer for barCodeType and returns it encoded in format. Width
        /// and height overrides of zero or less keep the writer's defaults. Otherwise the final
        /// image has exactly the override size, because the rendered bitmap is stretched into it.
        /// Padding and margin both inset the drawn barcode from each edge on a white background.
        /// Only padding also shrinks the size ZXing is asked to render; margin is never passed to
        /// ZXing's own Margin option.
        /// </summary>
        public static Stream GenerateBarCode(BarCodeType barCodeType, string content, ImageFormat format, int overrideWidth = 0, int overrideHeight = 0, int overridePadding = 0, int overrideMargin = 0)
        {
            // Create a BarcodeWriter instance and set its options
            var barcodeWriter = GetWriter(barCodeType);

            // GetWriter returns a new writer on each call, so the option changes made below never
            // carry over to later calls.
            if(overrideWidth > 0)
            {
                barcodeWriter.Options.Width = overrideWidth;
            }

            if(overrideHeight > 0)
            {
                barcodeWriter.Options.Height = overrideHeight;
            }

            //So that we get a barcode with no text.
            barcodeWriter.Options.PureBarcode = true;

            //For padded barcodes, we first generate the barcode at unpadded resolution, edit the barcode options to
            //subtract the dimensions of the padding then scale the image back to the unpadded size
            if(overridePadding > 0)
            {
                // Example: a QR writer with its 300x300 default and padding 10 is asked for
                // 280x280; with no size override, the canvas then takes the rendered bitmap's own
                // size.
                barcodeWriter.Options.Height -= overridePadding*2;
                barcodeWriter.Options.Width -= overridePadding*2;
            }
           

            var stream = new System.IO.MemoryStream();

            // Encode the content as a barcode and save it to the stream
            using (var bitmap = barcodeWriter.Write(content))
            {
                float scaleWidthFactor = 1;
                float scaleHeightFactor = 1;

                //Adjustment of units and conversions when the barcode is to be scaled
                if (overrideWidth > 0 && overrideWidth != bitmap.Width)
                {
                    // The factor is the number of rendered pixels per pixel of the requested size.
                    // For example, override width 300 with padding 10 requests 280, and a 280 px
                    // bitmap gives 280 / 300 ≈ 0.933.
                    scaleWidthFactor = (float)bitmap.Width / overrideWidth;
                }
                if (overrideHeight > 0 && overrideHeight != bitmap.Height)
                {
                    scaleHeightFactor = (float)bitmap.Height / overrideHeight;
                }

                // A non-positive override falls back to the rendered bitmap's size, so the canvas
                // then matches the ZXing output dimensions.
                int desiredWidth = overrideWidth > 0 ? overrideWidth : bitmap.Width;
                int desiredHeight = overrideHeight > 0 ? overrideHeight : bitmap.Height;

                Bitmap resizedAndPaddedBitmap = new Bitmap(desiredWidth, desiredHeight);

                using (Graphics graphics = Graphics.FromImage(resizedAndPaddedBitmap))
                {

                    // Optional: Clear the background with white color
                    graphics.Clear(Color.White);

                    // Adjust padding for scaling
                    int adjustedPaddingWidth = (int)Math.Round((overrideMargin + overridePadding) * scaleWidthFactor);
                    // Continuing the example, padding 10 and margin 0 give round(10 × 0.933) = 9
                    // px of inset, so the barcode is drawn into a 282 px wide area starting at x
                    // 9. When the bitmap already matches the override, the factor stays 1 and the
                    // inset equals margin plus padding.
                    int adjustedPaddingHeight = (int)Math.Round((overrideMargin + overridePadding) * scaleHeightFactor);

                    // Define the destination rectangle with adjusted padding
                    Rectangle destRect = new Rectangle(
                        adjustedPaddingWidth,    // X-coordinate with adjusted left padding
                        adjustedPaddingHeight,    // Y-coordinate with adjusted top padding
                        desiredWidth - (adjustedPaddingWidth * 2),  // Width minus adjusted horizontal padding
                        desiredHeight - (adjustedPaddingHeight * 2)  // Height minus adjusted vertical padding
                    );

                    // Define the source rectangle (the entire bitmap)
                    Rectangle srcRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);

                    // Draw the original bitmap onto the desired bitmap with padding
                    graphics.DrawImage(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
                }

                // The canvas is encoded into the stream and then disposed, so the returned stream
                // holds the only copy of the image.
                resizedAndPaddedBitmap.Save(stream, format);
                resizedAndPaddedBitmap.Dispose();
            }
            // Reset the stream position to the beginning
            stream.Position = 0;

            return stream;
        }

        /// <summary>
        /// Draws the barcode image at its own pixel size on a white containerWidth by
        /// containerHeight canvas, centered horizontally with its top at y 50. The text goes in the
        /// bottom 50 px band in 24 pt Calibri Bold, and the barcode is not scaled to fit, so
        /// callers must leave room above that band. Example: a 500 px barcode in a 600 px container
        /// lands at x 50; a barcode wider than the container gets a negative x and both sides are
        /// cut off.
        /// </summary>
        public static Stream PlaceBarcodeWithText(Stream barcodeStream, string text, int containerWidth, int containerHeight, ImageFormat format)
        {
            MemoryStream outputStream = new MemoryStream();

            // Image.FromStream needs its stream to stay open while the image is in use, so
            // barcodeStream must not be disposed before this block ends.
            using (var barcodeImage = Image.FromStream(barcodeStream))
            {
                // Draw the barcode in the center of the container
                Bitmap containerBitmap = new Bitmap(containerWidth, containerHeight);
                using (Graphics g = Graphics.FromImage(containerBitmap))
                {

                    // Optional: Clear the background with white color
                    g.Clear(Color.White);

                    // Calculate the position to draw the barcode in the center
                    int xPos = (containerWidth - barcodeImage.Width) / 2;
                    int yPos = (50);

                    // Draw the barcode image
                    g.DrawImage(barcodeImage, new Rectangle(xPos, yPos, barcodeImage.Width, barcodeImage.Height));

                    // Draw the text below the barcode
                    Font font = new Font("Calibri Bold", 24);
                    Brush brush = Brushes.Black;
                    StringFormat stringFormat = new StringFormat()
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Near
                    };

                    // The layout rectangle spans the full canvas width, so Center alignment
                    // centers the text across the whole container rather than under the barcode's
                    // own bounds.
                    g.DrawString(text, font, brush, new Rectangle(0, containerBitmap.Height - 50, containerBitmap.Width, 50), stringFormat);
                }

                containerBitmap.Save(outputStream, format);
                containerBitmap.Dispose();
            }

            // Reset the position of the output stream
            outputStream.Position = 0;

            return outputStream;
        }

        /// <summary>
        /// Maps each BarCodeType value to its factory. Every declared member has a case, so the
        /// exception is reached only by values cast from integers outside the enum.
        /// </summary>
        private static BarcodeWriter GetWriter(BarCodeType barCodeType)
        {
            switch (barCodeType)
            {
                case BarCodeType.UPC_A: return GetUpcAWriter();
                case BarCodeType.EAN_8: return GetEan8Writer();
                case BarCodeType.EAN_13: return GetEan13Writer();
                case BarCodeType.Code_39: return GetCode39Writer();
                case BarCodeType.Code_128: return GetCode128Writer();
                case BarCodeType.ITF: return GetITFWriter();
                case BarCodeType.Codabar: return GetCodabarWriter();
                case BarCodeType.QR_Code: return GetQRWriter();
                case BarCodeType.PDF_417: return GetPDF417Writer();
                case BarCodeType.Aztec: return GetAztecWriter();
                case BarCodeType.Data_Matrix: return GetDataMatrixWriter();
                default: throw new NotImplementedException();
            }
        }

        //Linear Barcodes

        private static BarcodeWriter GetUpcAWriter()
        {
            // Each linear factory follows this pattern: a fixed default size that GenerateBarCode
            // may override, rendered by BitmapRenderer to a System.Drawing bitmap.
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.UPC_A,
                Options = new EncodingOptions
                {
                    Height = 50, 
                    Width = 300,
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetEan8Writer()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.EAN_8,
                Options = new EncodingOptions
                {
                    Height = 75,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetEan13Writer()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.EAN_13,
                Options = new EncodingOptions
                {
                    Height = 75,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetCode39Writer()
        {
            // Code 39 gets a 900x150 default, wider than the other linear formats. The PureBarcode
            // flag set here is set again by GenerateBarCode for every format.
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_39,
                Options = new EncodingOptions
                {
                    //We want more room
                    Height = 150,
                    Width = 900,
                    PureBarcode = true
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetCode128Writer()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions
                {
                    Height = 50,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetITFWriter()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.ITF,
                Options = new EncodingOptions
                {
                    Height = 75,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetCodabarWriter()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.CODABAR,
                Options = new EncodingOptions
                {
                    Height = 100,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        //Unused, seems to be defunct

        private static BarcodeWriter GetPlesseyWriter()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.PLESSEY,
                Options = new EncodingOptions
                {
                    Height = 100,
                    //Don't set the width, it breaks figuring out what to use
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetMSIWriter()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.MSI,
                Options = new EncodingOptions
                {
                    Height = 75,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        //2D Barcodes

        private static BarcodeWriter GetQRWriter()
        {
            // QR, Aztec and Data Matrix default to square 300x300 output, while PDF417 uses
            // 300x100.
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions
                {
                    Height = 300,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetPDF417Writer()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.PDF_417,
                Options = new EncodingOptions
                {
                    Height = 100,
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetAztecWriter()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.AZTEC,
                Options = new EncodingOptions
                {
                    Height = 300, 
                    Width = 300
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }

        private static BarcodeWriter GetDataMatrixWriter()
        {
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.DATA_MATRIX,
                Options = new EncodingOptions
                {
                    Height = 300,
                    Width = 300,
                },
                Renderer = new BitmapRenderer()
            };
            return barcodeWriter;
        }
    }
}
