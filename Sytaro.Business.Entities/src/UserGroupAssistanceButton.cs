using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Gives a user group an assistance button, enabled or not, with its order (Priority) among
    /// the group's buttons.
    /// </summary>
    [DataContract]
    public class UserGroupAssistanceButton : EntityBase, IIdentifiableEntity, IObjectWithState, IRemovableEntity
    {
        [DataMember]
        [Key]
        public int UserGroupAssistanceButtonId { get; set; }

        [NotMapped]
        public int EntityId
        {
            get { return UserGroupAssistanceButtonId; }
            set { UserGroupAssistanceButtonId = value; }
        }

        [NotMapped]
        public string EntityName
        {
            get { return $"UserGroupId {UserGroupId}, AssistanceButtonConfigurationId {AssistanceButtonConfigurationId}"; }
        }

        [DataMember]
        public int UserGroupId { get; set; }

        [ForeignKey("UserGroupId")]
        public UserGroup UserGroup { get; set; }

        [DataMember]
        public int AssistanceButtonConfigurationId { get; set; }

        [ForeignKey("AssistanceButtonConfigurationId")]
        public AssistanceButtonConfiguration AssistanceButtonConfiguration { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public bool DeleteFlag { get; set; }
    }
}
