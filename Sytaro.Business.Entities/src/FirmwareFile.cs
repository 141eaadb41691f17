/*
 * A firmware file record with its version parts, the hardware versions it supports, a validation
 * hash and an optional link to stored media. The compatibility list is stored as one comma-joined
 * string and exposed as a sequence through an unstored property.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class FirmwareFile: EntityBase, IIdentifiableEntity
    {
        [DataMember]
        public int ControllerFirmwareId { get; set; }
        [DataMember]
        public int VersionMajor { get; set; }
        [DataMember]
        public int VersionMinor { get; set; }
        [DataMember]
        public int VersionBuild { get; set; }
        [DataMember]
        public string RawVersion { get; set; }

        [DataMember]
        public string HardwareCompatibilityVersions { get; set; }

        /// <summary>
        /// Neither stored nor serialized; only HardwareCompatibilityVersions persists.
        /// </summary>
        [IgnoreDataMember]
        [NotMapped]
        public IEnumerable<string> HardwareCompatibilityVersionsList
        {
            // Splits on commas. For example, "2.0,2.1" gives "2.0" and "2.1", and an empty string
            // gives one empty entry. A null string throws NullReferenceException.
            get { return HardwareCompatibilityVersions.Split(','); }
            // Joins the values with commas. A value that itself contains a comma splits into extra
            // entries when it is read back.
            set { HardwareCompatibilityVersions = string.Join(",", value); }
        }

        [DataMember]
        public string ValidationHash { get; set; }
        [DataMember]
        public int? MediaId { get; set; }
        /// <summary>
        /// Ties the Media navigation to MediaId. A null MediaId means no media is linked.
        /// </summary>
        [ForeignKey("MediaId")]
        public virtual Media Media { get; set; }
        /// <summary>
        /// Aliases ControllerFirmwareId.
        /// </summary>
        public int EntityId {
            get
            {
                return ControllerFirmwareId;
            }
            set
            {
                ControllerFirmwareId = value;
            }
        }
        [DataMember]
        public FirmwareType FirmwareType { get; set; }
        /// <summary>
        /// Built from the three version numbers. For example, 2, 1 and 7 give "Firmware:2.1.7".
        /// RawVersion is not used.
        /// </summary>
        public string EntityName => $"Firmware:{VersionMajor}.{VersionMinor}.{VersionBuild}";
    }
}
