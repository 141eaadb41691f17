using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Sytaro.Communication.Common.Helpers
{
    /// <summary>
    /// Network checks for the controller communication, written for Linux: the MAC address of a
    /// device comes from the kernel's ARP table (/proc/net/arp).
    /// </summary>
    public static class NetworkHelper
    {
        private const string ARP_TABLE = "/proc/net/arp";

        /// <summary>
        /// True when a network interface other than loopback is up.
        /// </summary>
        public static bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Pings the device so that its address gets resolved, then reads its MAC address from the
        /// ARP table, e.g. "02-FC-00-00-00-05". Where ICMP is not allowed a UDP datagram to the
        /// discard port makes the kernel resolve the address instead. A device with no ARP entry
        /// within a second (not on the local link, or not answering) throws, as does a loopback
        /// address.
        /// </summary>
        public static string PingDeviceForMacAddressString(string ipAddress)
        {
            if (IPAddress.TryParse(ipAddress, out var address) && IPAddress.IsLoopback(address))
                throw new InvalidOperationException("A loopback address has no MAC address.");
            try
            {
                using (var ping = new Ping())
                {
                    ping.Send(ipAddress, 1000);
                }
            }
            catch (Exception)
            {
                using (var udp = new UdpClient())
                {
                    udp.Send(new byte[1], 1, ipAddress, 9);
                }
            }

            for (int tries = 0; tries < 10; tries++)
            {
                var mac = ReadArpTable(ipAddress);
                if (mac != null)
                    return mac;
                Thread.Sleep(100);
            }
            throw new InvalidOperationException("No MAC address is known for " + ipAddress);
        }

        /// <summary>
        /// Lines of the table read "IP address, HW type, Flags, HW address, Mask, Device"; flag 0x2
        /// marks a resolved entry.
        /// </summary>
        private static string ReadArpTable(string ipAddress)
        {
            if (!File.Exists(ARP_TABLE))
                return null;
            foreach (var line in File.ReadAllLines(ARP_TABLE, Encoding.ASCII).Skip(1))
            {
                var fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length >= 4 && fields[0] == ipAddress && (Convert.ToInt32(fields[2], 16) & 0x2) != 0)
                    return fields[3].Replace(':', '-').ToUpperInvariant();
            }
            return null;
        }
    }
}
