using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// An assistance button users can press in the mobile credential app, and what it asks of
    /// them. User groups are given buttons through UserGroupAssistanceButton.
    /// </summary>
    [DataContract]
    public class AssistanceButtonConfiguration : EntityBase, IIdentifiableEntity, IObjectWithState, IRemovableEntity
    {
        [DataMember]
        [Key]
        public int AssistanceButtonConfigurationId { get; set; }

        [NotMapped]
        public int EntityId
        {
            get { return AssistanceButtonConfigurationId; }
            set { AssistanceButtonConfigurationId = value; }
        }

        [NotMapped]
        public string EntityName
        {
            get { return ButtonLabel; }
        }

        [DataMember]
        [MaxLength(255)]
        public string ButtonLabel { get; set; }

        [DataMember]
        public AssistanceButtonStyle ButtonStyle { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public bool RequiresConfirmation { get; set; }

        [DataMember]
        public string ConfirmationMessage { get; set; }

        [DataMember]
        public string SuccessMessage { get; set; }

        [DataMember]
        public bool RequiresNearestDeviceAddress { get; set; }

        [DataMember]
        public bool RequiresBiometrics { get; set; }

        [DataMember]
        public AssistanceButtonIncomingMessageSupport IncomingMessageSupport { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public bool DeleteFlag { get; set; }
    }
}
