// Stand-in for the USB card encoder (the Sytaro enrollment reader that TelnoRo's UsbDevice looks for: vendor 5840,
// product 0x0FF7), as a HidSharp HID device in this process. The HidLibrary stand-in lists it beside HidSharp's own
// devices when the environment variable SYTARO_USB_ENCODER names a folder: that folder is the card lying on the
// encoder (no folder, no card), one file for each of the card's files (user, privileges, audits, crypto id).
using System.IO;
using HidSharp;

namespace UsbEncoder
{
    public class EncoderDevice : HidDevice
    {
        public const int VendorId = 5840;
        public const int ProductId = 0x0FF7;

        /// <summary>
        /// A report: the report id, then 64 bytes.
        /// </summary>
        internal const int ReportLength = 65;

        public EncoderDevice(string cardFolder)
        {
            CardFolder = cardFolder;
        }

        public string CardFolder { get; }

        public override int VendorID => VendorId;

        public override int ProductID => ProductId;

        public override int ReleaseNumberBcd => 0x0100;

        public override string DevicePath => CardFolder;

        public override int GetMaxInputReportLength() => ReportLength;

        public override int GetMaxOutputReportLength() => ReportLength;

        public override int GetMaxFeatureReportLength() => 0;

        public override string GetFileSystemName() => CardFolder;

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            return new EncoderStream(this);
        }

        internal bool CardPresent => Directory.Exists(CardFolder);

        /// <summary>
        /// A card file as the card holds it (empty when it holds none). The files are numbered as TelnoRo's
        /// SytaroFileStream numbers them.
        /// </summary>
        internal byte[] ReadCardFile(byte file)
        {
            var path = CardFilePath(file);
            return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        internal void WriteCardFile(byte file, byte[] data)
        {
            File.WriteAllBytes(CardFilePath(file), data);
        }

        private string CardFilePath(byte file)
        {
            var names = new[] { "user", "privileges", "audits", "cryptoid" };
            return Path.Combine(CardFolder, names[file] + ".bin");
        }
    }
}
