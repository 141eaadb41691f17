/*
 * Holds one filter row attached to a system schedule. It names a selected item by id and display
 * name, gives its AuditPullItemType, and uses seven booleans to choose which audit categories to
 * check. It carries DataContract and Serializable for transport. The SystemSchedule navigation is
 * marked IgnoreDataMember, so serializing a filter does not also serialize its parent schedule.
 */
namespace Sytaro.Business.Entities
{
    using System;
    using Sytaro.Core;
    using Sytaro.Core.Enums;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using Newtonsoft.Json.Linq;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Common;

    [Serializable]
    [DataContract]
    public class AuditPullScheduleFilter : EntityBase, IIdentifiableEntity
    {
        [Key]
        [DataMember]
        public int AuditPullScheduleFilterId { get; set; }

        [DataMember]
        public int SystemScheduleId { get; set; }
        [ForeignKey("SystemScheduleId")]
        [IgnoreDataMember]
        public virtual SystemSchedule SystemSchedule { get; set; }

        [DataMember]
        public int SelectedItemId { get; set; }

        [DataMember]
        public string SelectedItemName { get; set; }

        [DataMember]
        public AuditPullItemType AuditPullItemType { get; set; }

        /// <summary>
        /// Nothing here relates CheckAnyAudit to the six specific flags; all seven are stored
        /// independently.
        /// </summary>
        [DataMember]
        public bool CheckAnyAudit { get; set; }

        [DataMember]
        public bool CheckAccessDeniedAudit { get; set; }

        [DataMember]
        public bool CheckKeyOverrideAudit { get; set; }

        [DataMember]
        public bool CheckLockdownAudit { get; set; }

        [DataMember]
        public bool CheckBlocklistedAudit { get; set; }

        [DataMember]
        public bool CheckDoorAlertAudit { get; set; }

        [DataMember]
        public bool CheckSystemEventAudit { get; set; }

        public string EntityName
        {
            get
            {
                // Built from two fields. For example, SystemScheduleId 7 and SelectedItemName
                // "Lobby" give "SystemScheduleId:7|SelectedItemName:Lobby". A null name leaves the
                // text after the second colon empty.
                return string.Format("SystemScheduleId:{0}|SelectedItemName:{1}", SystemScheduleId, SelectedItemName);
            }
        }

        [DataMember]
        public int EntityId
        {
            get { return AuditPullScheduleFilterId; }
            set { AuditPullScheduleFilterId = value; }
        }
    }
}
