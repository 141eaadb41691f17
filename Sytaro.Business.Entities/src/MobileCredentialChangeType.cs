namespace Sytaro.Business.Entities
{
    /// <summary>
    /// An effective mobile credential change type
    /// </summary>
    public enum MobileCredentialChangeType
    {
        /// <summary>
        /// Values are implicitly numbered from zero in declaration order, so inserting or
        /// reordering members changes any stored or transmitted numbers.
        /// </summary>
        DOORS_UPDATED,
        USER_UPDATED,
        USER_REMOVED,
        USER_REMOVE_ALL,
        PMCS_DISABLED
    }
}
