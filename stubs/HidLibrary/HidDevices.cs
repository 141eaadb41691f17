// Stand-in for HidLibrary's HidDevices (the HidLibrary package is not served): device lookup
// through HidSharp's device list (hidraw on Linux), and the USB card encoder stand-in
// (stubs/UsbEncoder, loaded by name) when SYTARO_USB_ENCODER names the folder of its card.
using System;
using System.Collections.Generic;
using System.Linq;
using HidSharp;

namespace HidLibrary
{
    public static class HidDevices
    {
        /// <summary>
        /// The HID devices attached now with this vendor id and one of the product ids; a new
        /// closed HidDevice for each.
        /// </summary>
        public static IEnumerable<HidDevice> Enumerate(int vendorId, params int[] productIds)
        {
            return DeviceList.Local.GetHidDevices(vendorId).Concat(StandIns())
                .Where(d => d.VendorID == vendorId && productIds.Contains(d.ProductID))
                .Select(d => new HidDevice(d))
                .ToList();
        }

        private static IEnumerable<HidSharp.HidDevice> StandIns()
        {
            var cardFolder = Environment.GetEnvironmentVariable("SYTARO_USB_ENCODER");
            if (string.IsNullOrEmpty(cardFolder))
                return Enumerable.Empty<HidSharp.HidDevice>();
            return new[] { (HidSharp.HidDevice)Activator.CreateInstance(Type.GetType("UsbEncoder.EncoderDevice, UsbEncoder", true), cardFolder) };
        }
    }
}
