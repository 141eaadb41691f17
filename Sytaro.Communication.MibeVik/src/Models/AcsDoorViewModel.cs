/*
 * Describes a door with its lock settings and group membership, and builds two pipe-separated
 * strings from its fields so that door states can be hashed or compared.
 */
using Sytaro.Core.Enums;
using System.Linq;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsDoorViewModel
    {
        public int DoorId { get; set; }
        public string Name { get; set; } = "";
        public bool IsOnline { get; set; } = false;
        public string BluetoothAddress { get; set; } = "";
        public int[] DoorGroupIds { get; set; } = new int[] { };
        public bool RequireBiometrics { get; set; } = false;
        public int UnlockTime { get; set; }
        public int UnlockTimeExtended { get; set; }
        public LockType LockType { get; set; }

        /// <summary>
        /// Fields are joined with '|' in a fixed order, so changing the order or adding a field
        /// changes every string this produces.
        /// </summary>
        public string GetConsistentHashableString()
        {
            return $"{DoorId}|{Name}|{IsOnline}|{BluetoothAddress}|{DoorGroupIds}|{RequireBiometrics}";
        }

        public string GetSwitchTechHashableString()
        {
            // Aggregate without a seed throws on an empty sequence, so an empty group list becomes
            // "none". For example, DoorId 7, Name "Front", groups {1,2}, UnlockTime 5,
            // UnlockTimeExtended 10 and no biometrics give "7|Front|1,2|5|10|False".
            var doorGroupIdsStr = DoorGroupIds.Any() ? DoorGroupIds.Select(x => x.ToString()).Aggregate((x, y) => $"{x},{y}") : "none";
            return $"{DoorId}|{Name}|{doorGroupIdsStr}|{UnlockTime}|{UnlockTimeExtended}|{RequireBiometrics}";
        }
    }
}
