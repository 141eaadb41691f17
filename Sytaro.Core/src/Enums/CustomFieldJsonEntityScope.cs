/*
 * Entity scope for custom field json as a data contract. Each member is marked EnumMember, so it
 * serializes by name. None is 0.
 */
using System.Runtime.Serialization;

namespace Sytaro.Core.Enums
{
    [DataContract]
    public enum CustomFieldJsonEntityScope
    {
        [EnumMember]
        None,
        [EnumMember]
        Organization,
        [EnumMember]
        User,
        [EnumMember]
        Credential,
        [EnumMember]
        Door,
        [EnumMember]
        DoorGroup,
        [EnumMember]
        UserGroup,
        [EnumMember]
        CustomSystemFields
    }
}
