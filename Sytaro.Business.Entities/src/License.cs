/*
 * Holds a stored license file as raw bytes, together with its license type and component type.
 * Only LicenseId, the timestamps and ExternalId are data members, so DataContract serialization
 * leaves out the file bytes and both types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    [DataContract]
    [Serializable]
    public class License : EntityBase, IIdentifiableEntity, IDateTrackable
    {
        [DataMember]
        [Key]
        public int LicenseId { get; set; }

        /// <summary>
        /// Raw license content; nothing here parses or checks it.
        /// </summary>
        public byte[] LicenseFile { get; set; }

        public LicenseType LicenseType { get; set; }

        public LicensedComponentType LicensedComponentType { get; set; }

        public int EntityId { get { return LicenseId; } set { LicenseId = value; } }

        public string EntityName { get { return string.Format("License"); } }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }
    }
}
