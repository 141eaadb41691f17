/*
 * One lock data record whose type arrives as a string and is parsed into LockDataTypeEnum on
 * demand.
 */
using System;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsLockDataViewModel
    {
        public string Id { get; set; }
        public string BluetoothAddress { get; set; }
        public string AcsId { get; set; }
        public int DoorId { get; set; }
        public string LockDataType { get; set; }
        public LockDataTypeEnum GetLockDataType()
        {
            // Starts at UNKNOWN so a null or empty type string never reaches the parser.
            var ldt = LockDataTypeEnum.UNKNOWN;
            // A failed case-sensitive parse sets ldt to zero, which is UNKNOWN; "AUDIT" yields
            // AUDIT.
            if (!string.IsNullOrEmpty(LockDataType)) Enum.TryParse(LockDataType, out ldt);
            return ldt;
        }
        public byte[] Data { get; set; }
        public DateTimeOffset CreatedPMCADateTime { get; set; }
        /// <summary>
        /// Passing true makes any use of this property a compile error.
        /// </summary>
        [Obsolete("Backend should update their schema", true)]
        public DateTimeOffset CreatedPMCSDateTime { get; set; }
    }
}
