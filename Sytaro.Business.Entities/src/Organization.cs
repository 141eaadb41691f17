/*
 * Models an organization as a node in a parent/child hierarchy that owns doors, users, door
 * groups, access profiles, schedules, calendars, locations, controllers, operator MPDs, audit logs
 * and notification triggers. Scalar fields travel in the data contract. The collections and the
 * Parent and Children links lack DataMember, so a serialized organization carries its ParentId but
 * none of its related records. The virtual collections let EF substitute lazily loading proxies.
 * With no constructor, the collections start null and the two dates start at DateTime.MinValue.
 */
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class Organization : CustomFieldsEntityBase, ICustomFieldsEntity, IIdentifiableEntity, IObjectWithState, IRemovableEntity, IDateTrackable, IOrganization
    {
        #region members

        /// <summary>
        /// Backing fields for the virtual collection properties below; each stays null until EF or
        /// a caller assigns a collection.
        /// </summary>
        [IgnoreDataMember]
        private ICollection<Door> _doors;
        [IgnoreDataMember]
        private ICollection<User> _users;
        [IgnoreDataMember]
        private ICollection<DoorGroup> _doorGroups;
        [IgnoreDataMember]
        private ICollection<AccessProfile> _accessProfiles;
        [IgnoreDataMember]
        private ICollection<TimeSchedule> _timeSchedules;
        [IgnoreDataMember]
        private ICollection<Calendar> _calendars;
        [IgnoreDataMember]
        private ICollection<Location> _locations;
        [IgnoreDataMember]
        private ICollection<Controller> _controllers;
        [IgnoreDataMember]
        private ICollection<OperatorMPD> _operatorMPDs;
        [IgnoreDataMember]
        private ICollection<AuditLog> _auditLogs;
        [IgnoreDataMember]
        private ICollection<NotificationTrigger> _notificationTriggers;

        #endregion

        #region Properties
        [DataMember, Key]
        public int OrganizationId { get; set; }
        [DataMember]
        public Guid OrganizationGuid { get; set; }
        /// <summary>
        /// Second name for OrganizationGuid. Both are DataMembers, so the same GUID appears twice
        /// in a message, and whichever is read last on deserialization wins.
        /// </summary>
        [DataMember]
        public Guid ItemGuid
        {
            get { return OrganizationGuid; }
            set { OrganizationGuid = value; }
        }
        /// <summary>
        /// Aliases OrganizationId and is serialized as well, so the key also appears twice.
        /// </summary>
        [DataMember]
        public int EntityId
        {
            get
            {
                return OrganizationId;
            }
            set
            {
                this.OrganizationId = value;
            }
        }
        /// <summary>
        /// Read-only alias of Name, and unlike the other aliases it is left out of the contract.
        /// </summary>
        [IgnoreDataMember]
        public string EntityName
        {
            get { return Name; }
        }
        [DataMember]
        [MaxLength(255)]
        public string Name { get; set; }
        [DataMember]
        public bool IsMaster { get; set; }
        [DataMember]
        public int Level { get; set; }
        [DataMember]
        public string Notes { get; set; }
        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }
        [DataMember]
        public string ExternalData { get; set; }
        /// <summary>
        /// Nullable, so an organization need not have a parent. It is the only hierarchy link that
        /// is serialized, since Parent and Children are ignored.
        /// </summary>
        [DataMember]
        public int? ParentId { get; set; }
        /// <summary>
        /// Parent and each entry in Children point back at each other, so leaving both out of the
        /// contract keeps a serializer from following the cycle.
        /// </summary>
        [IgnoreDataMember]
        public Organization Parent { get; set; }
        [IgnoreDataMember]
        public List<Organization> Children { get; set; }

        /// <summary>
        /// No collection property has a DataMember, so related records are read through EF, not
        /// from a serialized copy.
        /// </summary>
        public virtual ICollection<Door> Doors
        {
            get { return _doors; }
            set
            {
                _doors = value;
            }
        }

        public virtual ICollection<User> Users
        {
            get { return _users; }
            set
            {
                _users = value;
            }
        }

        public virtual ICollection<DoorGroup> DoorGroups
        {
            get { return _doorGroups; }
            set
            {
                _doorGroups = value;
            }
        }

        public virtual ICollection<AccessProfile> AccessProfiles
        {
            get { return _accessProfiles; }
            set
            {
                _accessProfiles = value;
            }
        }

        public virtual ICollection<TimeSchedule> TimeSchedules
        {
            get { return _timeSchedules; }
            set
            {
                _timeSchedules = value;
            }
        }

        public virtual ICollection<Calendar> Calendars
        {
            get { return _calendars; }
            set
            {
                _calendars = value;
            }
        }

        public virtual ICollection<Location> Locations
        {
            get { return _locations; }
            set
            {
                _locations = value;
            }
        }

        public virtual ICollection<Controller> Controllers
        {
            get { return _controllers; }
            set
            {
                _controllers = value;
            }
        }

        public virtual ICollection<OperatorMPD> OperatorMPDs
        {
            get { return _operatorMPDs; }
            set
            {
                _operatorMPDs = value;
            }
        }

        public virtual ICollection<AuditLog> AuditLogs
        {
            get { return _auditLogs; }
            set
            {
                _auditLogs = value;
            }
        }

        public virtual ICollection<NotificationTrigger> NotificationTriggers
        {
            get { return _notificationTriggers; }
            set
            {
                _notificationTriggers = value;
            }
        }

        /// <summary>
        /// DeleteFlag and both dates are contract members, so a serialized copy keeps removal and
        /// change state even without the related collections.
        /// </summary>
        [DataMember]
        public bool DeleteFlag { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        #endregion
    }
}
