using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Sytaro.Business.Entities
{
    [Serializable]
    [DataContract]
    public class DoorExtendedProperties : EntityBase, IObjectWithState, IIdentifiableEntity
    {
        /// <summary>
        /// Door Id unique identifier and Primarykey
        /// </summary>
        [DataMember]
        public int DoorId { get; set; }

        /// <summary>
        /// Ardaptor to the Door Entity.
        /// </summary>
        public virtual Door Door { get; set; }
        
        /// <summary>
        /// Field to hold bluetooth addresses of the door comm module
        /// </summary>
        [Obsolete("This property saves the bluetooth address as a comma delimited list, please use the BluetoothAddresses property.")]
        [DataMember]
        public string BluetoothAddress { get; set; }

        /// <summary>
        /// Field to hold bluetooth addresses of the door comm module
        /// </summary>
        [IgnoreDataMember]
        public IList<string> BluetoothAddresses
        {
            // Splits the stored comma list, removes NUL characters, trims and upper-cases each
            // entry, and drops blanks. For example "aa11,, bb22\0" becomes [AA11, BB22]. A null
            // field gives an empty list. The getter does not check MAC format.
            get
            {
                return BluetoothAddress == null ? 
                    new List<string>() : 
                    BluetoothAddress.Replace("\0","")
                        .Split(',')
                        .Select(x => x.Trim().ToUpper())
                        .Where(x => !String.IsNullOrWhiteSpace(x))
                        .ToList();
            }
            // Only entries that pass the MAC check are kept. A null or empty input, or one where
            // every entry is rejected, stores an empty string rather than null.
            set
            {
                if (value != null && value.Count > 0)
                {
                    // A null entry becomes an empty string here and is then rejected by the MAC
                    // check.
                    var list = value.Select(x => x?.Replace("\0", "").Trim().ToUpper() ?? "")
                        .Where(x => IsValidMacAddress(x))
                        .ToList();
                    if (list.Count > 0)
                    {
                        BluetoothAddress = string.Join(",", list);
                        return;
                    }
                }

                BluetoothAddress = "";
            }
        }

        /// <summary>
        /// Accepts 12 hex digits after spaces and colons are removed, so both "AA:BB:CC:DD:EE:FF"
        /// and "AABBCCDDEEFF" pass. Hyphen-separated forms fail.
        /// </summary>
        private bool IsValidMacAddress(string address)
        {
            if (address == null) return false; // A null address is invalid 

            address = address.Replace(" ", "").Replace(":", "");
            Regex r = new Regex(@"^[a-fA-F0-9]{12}$");
            return r.IsMatch(address);
        }

        /// <summary>
        /// Gets or sets the the version of the lock bundle downloaded from the server.
        /// </summary>
        [DataMember]
        public int LockBundleVersion { get; set; }

        /// <summary>
        /// Gets or sets a datetime stamp of the last lock bundle the server sent to the device. 
        /// </summary>
        [DataMember]
        public DateTime? LastLockBundleDateTime { get; set; }

        /// <summary>
        /// Gets or sets a status flag representing the batter status of the door's 
        /// power source.
        /// </summary>
        [DataMember]
        public Byte BatteryPowerRemaining { get; set; }

        /// <summary>
        /// Gets or sets a datetime stamp for the last time the door was checked 
        /// for a low battery condition.
        /// </summary>
        [DataMember]
        public DateTime? BatteryStatusLastUpdated { get; set; }
        
        /// <summary>
        /// Gets or sets a flag which indicates whether the system believes the 
        /// lock needs a detection function security information update.
        /// </summary>
        [DataMember]
        public bool HasUpdates { get; set; }
        
        /// <summary>
        /// Gets or sets the firmware version last read from the door module. 
        /// </summary>
        [DataMember]
        public string LockFirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware version last read from the exterior 
        /// radio/bluetooth module.
        /// </summary>
        [DataMember]
        public string ExteriorFirmwareVersion { get; set; }
        
        /// <inheritdoc/>
        public int EntityId
        {
            // The key is the DoorId, so there is one extended-properties row for each door.
            get { return DoorId; }
            set { DoorId = value; }
        }

        /// <inheritdoc/>
        public string EntityName
        {
            get
            {
                return "";
            }
        }
    }

    /// <summary>
    /// Class to transfer door bundle info we access rapidly changing door properties in house
    /// We don't want to pass these properties to the client with every sync operation.
    /// </summary>
    public class DoorBundleVersionInfo
    {
        /// <summary>
        /// The door this info belongs to
        /// </summary>
        public int DoorId { get; set; }

        /// <summary>
        ///  The version of the currently active bundle on the device.
        /// </summary>
        public int ActiveLockBundleVersion { get; set; }

        /// <summary>
        /// The version of the most recent bundle the server has for the device.
        /// </summary>
        public int LatestLockUpdateInfoVersion { get; set; }

        /// <summary>
        /// Indicates if the bundle needs to be updated
        /// </summary>
        public bool HasUpdates { get; set; }

        /// <summary>
        /// The most recent bundle the server has for the device.
        /// </summary>
        public DateTime? CacheCachedDateTime { get; set; }

        /// <summary>
        /// The datetime which the device last read the most recent bundle info.
        /// </summary>
        public DateTime? LastLockBundleDateTime { get; set; }
    }
}
