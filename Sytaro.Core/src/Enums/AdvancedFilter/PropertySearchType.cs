namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// Contains a list of property types to know how to search them under advanced filtering.
    /// </summary>
    public enum PropertySearchType
    {
        /// <summary>
        /// Indicates the property being searched is a string.
        /// </summary>
        Text,

        /// <summary>
        /// Indicates the property being searched is a bool.
        /// </summary>
        Bool,

        /// <summary>
        /// Indicates the property being searched is a number.
        /// </summary>
        Number,

        /// <summary>
        /// Indicates the property being searched is a Calendar id.
        /// </summary>
        Calendar,

        /// <summary>
        /// Indicates the property being searched is a TimeSchedule id.
        /// </summary>
        TimeSchedule,

        /// <summary>
        /// Indicates the property being searched is a datetime.
        /// </summary>
        DateTime,

        /// <summary>
        /// Indicates the property being searched is an enumeration.
        /// </summary>
        Enum,

        /// <summary>
        /// Indicates the property being searched is a user.
        /// </summary>
        User,

        /// <summary>
        /// Indicates the property being searched is a notification trigger.
        /// </summary>
        NotificationTrigger
    }
}
