// Stand-in for HidLibrary's HidDevices (the HidLibrary package is not served): device lookup
// through HidSharp's device list (hidraw on Linux).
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
            return DeviceList.Local.GetHidDevices(vendorId)
                .Where(d => productIds.Contains(d.ProductID))
                .Select(d => new HidDevice(d))
                .ToList();
        }
    }
}
