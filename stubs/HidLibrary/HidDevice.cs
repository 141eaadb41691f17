// Stand-in for HidLibrary's HidDevice (the HidLibrary package is not served): one HID device,
// opened, read and written through a HidSharp stream.
using System;
using System.IO;

namespace HidLibrary
{
    public class HidDevice
    {
        private readonly HidSharp.HidDevice _device;
        private HidSharp.HidStream _stream;

        internal HidDevice(HidSharp.HidDevice device)
        {
            _device = device;
        }

        public bool IsOpen
        {
            get { return _stream != null; }
        }

        /// <summary>
        /// Throws when the device cannot be opened (gone, or no access to its hidraw node).
        /// </summary>
        public void OpenDevice()
        {
            if (_stream == null)
            {
                _stream = _device.Open();
            }
        }

        public void CloseDevice()
        {
            if (_stream != null)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        /// <summary>
        /// Reads one input report, waiting at most timeout milliseconds.
        /// </summary>
        public HidDeviceData Read(int timeout)
        {
            var stream = _stream;
            if (stream == null)
            {
                return new HidDeviceData(HidDeviceData.ReadStatus.NotConnected);
            }

            try
            {
                stream.ReadTimeout = timeout;
                return new HidDeviceData(stream.Read(), HidDeviceData.ReadStatus.Success);
            }
            catch (TimeoutException)
            {
                return new HidDeviceData(HidDeviceData.ReadStatus.WaitTimedOut);
            }
            catch (IOException)
            {
                return new HidDeviceData(HidDeviceData.ReadStatus.ReadError);
            }
            catch (ObjectDisposedException)
            {
                return new HidDeviceData(HidDeviceData.ReadStatus.NotConnected);
            }
        }

        /// <summary>
        /// Writes one output report, report id first, sized to the device's output report length.
        /// </summary>
        public bool Write(byte[] data)
        {
            var stream = _stream;
            if (stream == null)
            {
                return false;
            }

            var length = _device.GetMaxOutputReportLength();
            var report = new byte[length > 0 ? length : data.Length];
            Array.Copy(data, report, Math.Min(data.Length, report.Length));
            try
            {
                stream.Write(report);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }
    }
}
