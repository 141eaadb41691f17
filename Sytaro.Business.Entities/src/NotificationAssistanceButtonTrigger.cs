using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Makes a notification (trigger source ASSISTANCE_BUTTON) fire when the given assistance
    /// button is pressed. ButtonLabel is the button's label when the trigger is read.
    /// </summary>
    [DataContract]
    public class NotificationAssistanceButtonTrigger : EntityBase, IIdentifiableEntity, IObjectWithState
    {
        [DataMember]
        [Key]
        public int NotificationAssistanceButtonTriggerId { get; set; }

        [NotMapped]
        public int EntityId
        {
            get { return NotificationAssistanceButtonTriggerId; }
            set { NotificationAssistanceButtonTriggerId = value; }
        }

        [NotMapped]
        public string EntityName
        {
            get { return $"{NotificationAssistanceButtonTriggerId}|{NotificationId}|{AssistanceButtonConfigurationId}"; }
        }

        [DataMember]
        public int NotificationId { get; set; }

        [ForeignKey("NotificationId")]
        public NotificationTrigger Notification { get; set; }

        [DataMember]
        public int AssistanceButtonConfigurationId { get; set; }

        [ForeignKey("AssistanceButtonConfigurationId")]
        public AssistanceButtonConfiguration AssistanceButtonConfiguration { get; set; }

        [DataMember]
        [NotMapped]
        public string ButtonLabel { get; set; }
    }
}
