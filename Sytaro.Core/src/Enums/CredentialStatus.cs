/*
 * Status of a credential, implicitly numbered 0 to 5 with Other at 0. An unset status therefore
 * reads as Other, not Active. Members carry localized resource keys only, with no English
 * Description.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;


namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum CredentialStatus
    {
        [LocalizedDescription("CredentialStatusOther", typeof(Resources))]
        Other,
        [LocalizedDescription("CredentialStatusActive", typeof(Resources))]
        Active,
        [LocalizedDescription("CredentialStatusReturned", typeof(Resources))]
        Returned,
        [LocalizedDescription("CredentialStatusDamaged", typeof(Resources))]
        Damaged,
        [LocalizedDescription("CredentialStatusLost", typeof(Resources))]
        Lost,
        [LocalizedDescription("CredentialStatusDeactivated", typeof(Resources))]
        Deactivated
    }
}
