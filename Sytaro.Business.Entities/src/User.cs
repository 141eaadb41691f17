/*
 * Holds a person's identity, contact details, access flags, portrait, organization and assigned
 * credentials, plus custom fields from its base class. The validation period is stored in a
 * nullable column through ValidationPeriodLocal. It is exposed as ValidationPeriod, which pairs
 * that value with the application-wide default. EntityName builds a display label from UserName,
 * LastName and FirstName.
 */
using System;
using System.Collections.Generic;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(IntegerWithDefault))]
    public class User : CustomFieldsEntityBase, ICustomFieldsEntity, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        public User()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        [DataMember]
        public int UserId { get; set; }

        [DataMember]
        [MaxLength(255)]
        [Index("IX_Users_ExternalId")]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        [MaxLength(255)]
        [Index("IX_Users_Email")]
        public string Email { get; set; }

        [DataMember]
        public string MobilePhone { get; set; }

        [DataMember]
        public string KeyPadCode { get; set; }

        [DataMember]
        public bool Blocked { get; set; }

        [DataMember]
        public bool Blacklist { get; set; }

        [DataMember]
        public bool ExtendedOpening { get; set; }

        [DataMember]
        public bool ControlledAP { get; set; }

        /// <summary>
        /// user notes about this user
        /// </summary>
        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public int? PortraitId { get; set; }

        [ForeignKey("PortraitId")]
        public virtual Media Portrait { get; set; }

        [Obsolete]
        public string PortraitPath { get; set; }

        /// <summary>
        /// Maps to the database column named ValidationPeriod and holds the per-user value; the
        /// wrapper property below is NotMapped.
        /// </summary>
        [DataMember]
        [Column("ValidationPeriod")]
        public int? ValidationPeriodLocal { get; set; }

        [NotMapped]
        [DataMember]
        public PropertyWithDefault<int?, int> ValidationPeriod
        {
            get

            {
                // Built on first read and then cached. Later changes to ValidationPeriodLocal or
                // to the configured default are not reflected until the setter replaces the cached
                // wrapper.
                if (_validationPeriod == null)
                    _validationPeriod = new PropertyWithDefault<int?, int>(ValidationPeriodLocal, App.Configuration.ValidationPeriod);
                return _validationPeriod;
            }
            set
            {
                // When the incoming wrapper is marked IsDefault, its LocalValue is reset to its
                // default. This also changes the caller's object, and the user then stores no
                // value of their own.
                if (value.IsDefault)
                    value.LocalValue = default;
                // Rebuilds the cached wrapper from the local value and the current configured
                // default, then copies the local value into the mapped column property so the two
                // agree.
                _validationPeriod = new PropertyWithDefault<int?, int>(value.LocalValue, App.Configuration.ValidationPeriod);
                ValidationPeriodLocal = value.LocalValue;
            }
        }

        // Private, internal members
        private PropertyWithDefault<int?, int> _validationPeriod;

        [Index("IX_Users_DeleteFlag")]
        [Index("IX_Users_OrganizationGuid_DeleteFlag", 2)]
        public bool DeleteFlag { get; set; }

        private ICollection<Credential> _assignedCredentials;
        [DataMember]
        public virtual ICollection<Credential> AssignedCredentials { get => _assignedCredentials; set => _assignedCredentials = value; }
        public Organization Organization { get; set; }
        [DataMember]
        public int? OrganizationId { get; set; }
        /// <summary>
        /// OrganizationGuid is column 1 of the composite organization indexes, and DeleteFlag and
        /// ShareWithChildrenOrgs are each column 2.
        /// </summary>
        [Index("IX_Users_OrganizationGuid")]
        [Index("IX_Users_OrganizationGuid_DeleteFlag", 1)]
        [Index("IX_Users_OrganizationGuid_ShareWithChildrenOrgs", 1)]
        [DataMember]
        public Guid OrganizationGuid { get; set; }
        [DataMember]
        [NotMapped]
        public string OrganizationName { get; set; }
        [Index("IX_Users_OrganizationGuid_ShareWithChildrenOrgs", 2)]
        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }
        [Index("IX_Users_CreatedDateTime")]
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [Index("IX_Users_ModifiedDateTime")]
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        public int EntityId { get => UserId; set => UserId = value; }

        public string EntityName
        {
            get
            {
                // Names are compared against "" rather than null, so only empty strings count as
                // missing. UserName "jdoe", LastName "Smith" and FirstName null give "jdoe (Smith,
                // )".
                if (!string.IsNullOrWhiteSpace(UserName))
                {
                    // With a UserName, any non-empty names follow it in parentheses: "jdoe (Smith,
                    // Ann)", "jdoe (Smith)" or "jdoe (Ann)". Both empty gives just "jdoe".
                    if (LastName != "" && FirstName != "")
                        return string.Format("{0} ({1}, {2})", new object[] { UserName, LastName, FirstName });
                    else if (LastName == "" && FirstName == "")
                        return string.Format("{0}", new object[] { UserName });
                    else if (LastName != "" && FirstName == "")
                        return string.Format("{0} ({1})", new object[] { UserName, LastName });
                    else
                        return string.Format("{0} ({1})", new object[] { UserName, FirstName });
                }
                else
                {
                    // Without a UserName the label is "Last, First", or whichever name is not
                    // empty. LastName "Smith" and FirstName "Ann" give "Smith, Ann", and both
                    // empty give an empty string.
                    if (LastName != "" && FirstName != "")
                        return string.Format("{0}, {1}", new object[] { LastName, FirstName });
                    else if (LastName != "" && FirstName == "")
                        return string.Format("{0}", new object[] { LastName });
                    else
                        return string.Format("{0}", new object[] { FirstName });
                }
            }
        }
    }
}
