/*
 * Describes one operator MPD record that is persisted by EF and exchanged as a data contract, with
 * com code, enabled state, sync time, owning operator and organization. The key code is split
 * between the wire and the database. KeyCode is NotMapped, so it never reaches a column, while
 * KeyCodeEnc is mapped but has no DataMember, so it never goes out in a message. Nothing here
 * converts one into the other.
 */
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class OperatorMPD : EntityBase, IIdentifiableEntity, IComCodeItem, IDateTrackable
    {
        #region constructor

        public OperatorMPD()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        #endregion

        #region Properties

        [DataMember]
        [Key]
        public int OperatorMPDId { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        /// <summary>
        /// IsRequired = false lets a message omit this member, which leaves the Guid null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid? MPDId { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string Name { get; set; }

        [DataMember]
        public string ComCode { get; set; }

        public byte[] KeyCodeEnc { get; set; }

        [DataMember]
        [NotMapped]
        public string KeyCode { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public DateTime? LastSyncedDateTime { get; set; }

        [DataMember]
        public Guid OperatorUserGuid { get; set; }

        [DataMember]
        public int? OrganizationId { get; set; }

        [DataMember]
        public Guid OrganizationGuid { get; set; }        

        #endregion

        #region Helpers

        /// <summary>
        /// Marked DataMember, so the id goes out twice, here and as OperatorMPDId, and both write
        /// the same field.
        /// </summary>
        [DataMember]
        public int EntityId
        {
            get { return OperatorMPDId; }
            set { OperatorMPDId = value; }
        }

        public string EntityName
        {
            get { return Name; }
        }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        #endregion
    }
}
