/*
 * Wraps one HID handle to whichever of two supported enrollment reader models is plugged in, found
 * by vendor and product ID. Connect opens the handle and Disconnect closes it. Read and Write move
 * single 65-byte reports, adding a leading zero byte on send and stripping the first byte on
 * receive. _deviceSync guards the handle and the connected flag, while _activeIoCount lets
 * Disconnect wait for in-flight reads and writes before closing. Most failures come back as false
 * or an empty buffer instead of an exception.
 */
using System;
using System.Text;
using System.Linq;
using System.Threading;
using HidLibrary;

namespace TelnoRo
{
    public class UsbDevice : ENRDevices
    {
        private readonly object _deviceSync = new object();
        /// <summary>
        /// Counts reads and writes in progress, which Disconnect polls before closing the handle.
        /// </summary>
        private int _activeIoCount = 0;

        //Wavelynx enrollment reader
        private const short WAVELYNX_VID = 11040;
        private const short WAVELYNX_PID = 0x0001;

        //Sytaro ENR
        private const short SYTARO_ENR_VID = 5840;
        private const short SYTARO_ENR_PID = 0x0FF7;

        /// <summary>
        /// A leading zero byte plus 64 bytes, so Write sends at most 64 caller bytes per report.
        /// </summary>
        protected const int USB_BUF_SIZE = 65;

        /// <summary>
        /// Bounded HID read. Some reader firmwares stop answering HID input reports;
        /// an indefinite read.  Timeout bounds how long
        /// <see cref="Read"/> can block so the handler can keep the link healthy and
        /// surface the stall.
        /// </summary>
        private const int DefaultReadTimeoutMs = 500;
        private HidDevice _device;
        /// <summary>
        /// Counts consecutive reports whose first two bytes are zero. Any other successful report
        /// or a successful Connect resets it.
        /// </summary>
        private int _emptyResponseTracker = 0;
        private bool _isDeviceConnected = false;

        public UsbDevice()
        {
        }

        public bool IsDeviceConnected
        {
            get { return _isDeviceConnected; }
            set { _isDeviceConnected = value; }
        }

        /// <summary>Which HID product we connected to.</summary>
        public USBDeviceType DeviceType { get; set; }

        /// <summary>
        /// True while a handle object is held, which can differ from IsDeviceConnected. For
        /// example, during Disconnect's wait the flag is already false while the handle is still
        /// held.
        /// </summary>
        public bool HasOpenHandle
        {
            get
            {
                lock (_deviceSync)
                    return _device != null;
            }
        }

        /// <summary>
        /// Only enumerates the two ID pairs and opens nothing, so the encoder's timer can call it
        /// on every tick.
        /// </summary>
        public bool DeviceIsConnectable()
        {
            var waveLynxDevices = HidDevices.Enumerate(WAVELYNX_VID, new int[] {WAVELYNX_PID});
            var sytaroEnrDevices = HidDevices.Enumerate(SYTARO_ENR_VID, new int[] {SYTARO_ENR_PID});
            return (waveLynxDevices != null && waveLynxDevices.Any()) || (sytaroEnrDevices != null && sytaroEnrDevices.Any());
        }

        /// <summary>
        /// Returns byte 2 of the reply when it is an RSP_MESSAGE longer than two bytes, and
        /// VAL_FAILED otherwise.
        /// </summary>
        public byte ConfirmRsp()
        {
            var rxBuf = new byte[USB_BUF_SIZE];
            Read(out rxBuf);
            if (rxBuf.Length > 2 && rxBuf[0] == Constants.RSP_MESSAGE)
            {
                return rxBuf[2];
            }
            else
            {
                return Constants.VAL_FAILED;
            }
        }

        /// <summary>
        /// The Sytaro model is preferred when both models are present. A device reported as
        /// already open is refused, on the assumption that another process holds it.
        /// </summary>
        public bool Connect()
        {
            lock (_deviceSync)
            {
                // The flag is cleared at the start, so it stays false on every failing path,
                // including the already-open refusal.
                IsDeviceConnected = false;
                var waveLynxDevices = HidDevices.Enumerate(WAVELYNX_VID, new int[] {WAVELYNX_PID});
                var sytaroEnrDevices = HidDevices.Enumerate(SYTARO_ENR_VID, new int[] {SYTARO_ENR_PID});

                // If several devices of the same model are present, the first one enumerated is
                // used.
                if (sytaroEnrDevices.Count() > 0)
                {
                    _device = sytaroEnrDevices.First();
                    DeviceType = USBDeviceType.SytaroENR;

                    if (!_device.IsOpen)
                    {
                        try
                        {
                            _device.OpenDevice();
                        }
                        catch (Exception e)
                        {
                            UsbApiLog.Error("Error opening SytaroENR: " + e.Message, e);
                            _device = null;
                            IsDeviceConnected = false;
                            return false;
                        }
                    }
                    else
                    {
                        UsbApiLog.Warn("SytaroENR HID device reports already open (may be in use by another process)");
                        _device = null;
                        return false;
                    }

                    IsDeviceConnected = true;
                    UsbApiLog.Info("Connected to SytaroENR");
                    _emptyResponseTracker = 0;
                    return true;
                }
                else if (waveLynxDevices.Count() > 0)
                {
                    _device = waveLynxDevices.First();
                    DeviceType = USBDeviceType.WaveLynxENR;

                    if (!_device.IsOpen)
                    {
                        try
                        {
                            _device.OpenDevice();
                        }
                        catch (Exception e)
                        {
                            UsbApiLog.Error("Error opening WaveLynxENR: " + e.Message, e);
                            _device = null;
                            IsDeviceConnected = false;
                            return false;
                        }
                    }
                    else
                    {
                        UsbApiLog.Warn("WaveLynxENR HID device reports already open (may be in use by another process)");
                        _device = null;
                        return false;
                    }

                    IsDeviceConnected = true;
                    UsbApiLog.Info("Connected to WaveLynxENR");
                    _emptyResponseTracker = 0;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Clears the flag first so new reads and writes return early, then waits up to 2000 ms in
        /// 25 ms steps for in-flight I/O before closing. The handle is dropped and the flag cleared
        /// even if CloseDevice throws.
        /// </summary>
        public void Disconnect()
        {
            lock (_deviceSync)
            {
                IsDeviceConnected = false;
            }

            var waited = 0;
            // CompareExchange with equal values acts as an atomic read of the counter.
            while (Interlocked.CompareExchange(ref _activeIoCount, 0, 0) > 0 && waited < 2000)
            {
                Thread.Sleep(25);
                waited += 25;
            }

            lock (_deviceSync)
            {
                try
                {
                    if (_device != null)
                        _device.CloseDevice();
                }
                catch (Exception e)
                {
                    UsbApiLog.Error("Error while trying to disconnect USB enrollment reader", e);
                }
                finally
                {
                    _device = null;
                    IsDeviceConnected = false;
                }
            }
        }

        /// <summary>
        /// Returns the number of bytes placed in buffer, with the report's first byte removed. Each
        /// failure path returns 0 with an empty array, except exceptions other than
        /// NullReferenceException, which are logged and rethrown. The counter is raised before the
        /// handle check, so Disconnect also waits for reads that are still taking their handle.
        /// </summary>
        public int Read(out byte[] buffer)
        {
            var rxBuf = new byte[USB_BUF_SIZE];
            Interlocked.Increment(ref _activeIoCount);
            try
            {
                HidDevice device;
                lock (_deviceSync)
                {
                    // Copies the handle under the lock and reads outside it, so a blocking read
                    // does not hold _deviceSync against Connect or Disconnect.
                    device = _device;
                    if (device == null || !IsDeviceConnected)
                    {
                        buffer = new byte[0];
                        return 0;
                    }
                }

                var report = device.Read(DefaultReadTimeoutMs);
                if (report == null || report.Data == null)
                {
                    // Defensive: a null report/data (e.g. device went away mid-read)
                    // would otherwise NRE and trigger a handler-thread reconnect loop.
                    buffer = new byte[0];
                    return 0;
                }

                if (report.Status == HidDeviceData.ReadStatus.WaitTimedOut)
                {
                    // No response within the bounded window. The reader may be stalled or busy.
                    UsbApiLog.WarnThrottled("usb-read-timeout",
                        "USB read timed out waiting for reader response (" + DefaultReadTimeoutMs + "ms)");
                    buffer = new byte[0];
                    return 0;
                }

                if (report.Status == HidDeviceData.ReadStatus.NotConnected)
                {
                    UsbApiLog.WarnThrottled("usb-read-notconnected", "USB read status: NotConnected");
                    buffer = new byte[0];
                    return 0;
                }

                if (report.Status == HidDeviceData.ReadStatus.Success)
                {
                    rxBuf = report.Data;

                    // After more than 10 empty reports in a row, the handle is closed and
                    // reopened, but only if it is still the one this read used and still
                    // connected. The counter is not reset there, so each further empty report
                    // reopens again until a non-empty one arrives.
                    if (report.Data.Length > 1 && report.Data[0] == 0x00 && report.Data[1] == 0x00)
                    {
                        _emptyResponseTracker++;

                        if (_emptyResponseTracker > 10)
                        {
                            UsbApiLog.Warn("Too many empty USB responses; restarting HID connection");
                            lock (_deviceSync)
                            {
                                if (_device == device && IsDeviceConnected)
                                {
                                    _device.CloseDevice();
                                    _device.OpenDevice();
                                }
                            }
                        }
                    }
                    else
                    {
                        _emptyResponseTracker = 0;
                    }
                }
                else
                {
                    UsbApiLog.WarnThrottled("usb-read-status-" + report.Status,
                        "USB read status: " + report.Status);
                    buffer = new byte[0];
                    return 0;
                }
            }
            catch (Exception e)
            {
                UsbApiLog.Error("Error while trying to read from USB enrollment reader", e);
                if (!(e is NullReferenceException))
                    throw;

                buffer = new byte[0];
                return 0;
            }
            finally
            {
                Interlocked.Decrement(ref _activeIoCount);
            }

            // Drops the report's first byte. For a 65-byte report the caller gets 64 bytes, with
            // the reply type at index 0.
            buffer = new byte[rxBuf.Length - 1];
            Array.ConstrainedCopy(rxBuf, 1, buffer, 0, buffer.Length);

            return buffer.Length;
        }

        /// <summary>
        /// Copies up to 64 bytes after a zero first byte into a 65-byte report, so longer buffers
        /// are cut and shorter ones are padded with zeros. Returns false when not connected or on a
        /// NullReferenceException; other exceptions are logged and rethrown.
        /// </summary>
        public bool Write(byte[] buffer)
        {
            HidDevice device;
            lock (_deviceSync)
            {
                device = _device;
                if (device == null || !IsDeviceConnected)
                    return false;
            }

            Interlocked.Increment(ref _activeIoCount);
            var success = true;
            try
            {
                var txBuf = new byte[USB_BUF_SIZE];
                var length = (buffer.Length > 64) ? 64 : buffer.Length;
                txBuf[0x00] = 0x00;
                Array.ConstrainedCopy(buffer, 0, txBuf, 1, length);

                try
                {
                    device.Write(txBuf);
                }
                catch (Exception e)
                {
                    UsbApiLog.Error("Error while trying to write to USB enrollment reader", e);
                    if (!(e is NullReferenceException))
                        throw;

                    success = false;
                }
            }
            finally
            {
                Interlocked.Decrement(ref _activeIoCount);
            }

            return success;
        }

        //For debug puropses only
        public static String ByteArrayToHexString(byte[] ba)
        {
            // Null gives an empty string. Otherwise each byte becomes two lowercase hex digits,
            // with no separators.
            if (ba == null)
                return "";

            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }
    }
}
