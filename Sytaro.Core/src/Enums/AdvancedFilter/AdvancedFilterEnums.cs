/*
 * Defines two filter enums for searching users. UserSearchableProperties lists the user fields
 * that can be filtered on, and tags each field with one PropertySearchType. UsingRule lists the
 * comparison rules, and tags each rule with every PropertySearchType it lists. Both enums give
 * each member a resource key for LocalizedDescription and a fixed English Description.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// EnumDescriptionTypeConverter is set as the converter for the enum as a whole, so every
    /// member below carries both description attributes.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum UserSearchableProperties
    {
        /// <summary>
        /// Member values are implicit and count from 0 in declaration order, so FirstName is 0 and
        /// ValidationPeriod is 7. Inserting or reordering members changes those integers.
        /// </summary>
        [LocalizedDescription("UserSearchablePropertiesFirstName", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("First Name")]
        FirstName,
        [LocalizedDescription("UserSearchablePropertiesLastName", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("Last Name")]
        LastName,
        [LocalizedDescription("UserSearchablePropertiesMiddleName", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("Middle Name")]
        MiddleName,
        [LocalizedDescription("UserSearchablePropertiesUserName", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("User Name")]
        UserName,
        [LocalizedDescription("UserSearchablePropertiesEmail", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("Email")]
        Email,
        /// <summary>
        /// ExtendedOpening is the only Bool field here, and IsTrue and IsFalse are the only rules
        /// tagged Bool.
        /// </summary>
        [LocalizedDescription("UserSearchablePropertiesExtendedOpening", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Bool)]
        [Description("Extended Opening")]
        ExtendedOpening,
        [LocalizedDescription("UserSearchablePropertiesNotes", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("Notes")]
        Notes,
        /// <summary>
        /// ValidationPeriod is the only Number field; Equal, GreaterThan and LessThan are the rules
        /// that list Number.
        /// </summary>
        [LocalizedDescription("UserSearchablePropertiesValidationPeriod", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Number)]
        [Description("Validation Period")]
        ValidationPeriod,
    }

    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum UsingRule
    {
        /// <summary>
        /// Contains, Equal, StartsWith and EndsWith are the rules that list Text, the type of six
        /// fields above.
        /// </summary>
        [LocalizedDescription("UsingRuleContains", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("Contains")]
        Contains,

        /// <summary>
        /// Equal lists eight search types, more than any other rule here.
        /// </summary>
        [LocalizedDescription("UsingRuleEqual", typeof(Resources))]
        [PropertySearchType(
            PropertySearchType.Text,
            PropertySearchType.Number,
            PropertySearchType.Calendar,
            PropertySearchType.TimeSchedule,
            PropertySearchType.DateTime,
            PropertySearchType.Enum,
            PropertySearchType.User,
            PropertySearchType.NotificationTrigger
        )]
        [Description("Is equal to")]
        Equal,

        /// <summary>
        /// NotEqual lists only Enum, so it covers far fewer types than Equal.
        /// </summary>
        [LocalizedDescription("UsingRuleNotEqual", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Enum)]
        [Description("Is not equal to")]
        NotEqual,
        
        [LocalizedDescription("UsingRuleStartsWith", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("Starts with")]
        StartsWith,

        [LocalizedDescription("UsingRuleEndsWith", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Text)]
        [Description("Ends with")]
        EndsWith,

        /// <summary>
        /// GreaterThan and LessThan both list Number and DateTime and no other type.
        /// </summary>
        [LocalizedDescription("UsingRuleGreaterThan", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Number, PropertySearchType.DateTime)]
        [Description("Is greater than")]
        GreaterThan,

        [LocalizedDescription("UsingRuleLessThan", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Number, PropertySearchType.DateTime)]
        [Description("Is less than")]
        LessThan,

        [LocalizedDescription("UsingRuleIsTrue", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Bool)]
        [Description("Is true")]
        IsTrue,

        [LocalizedDescription("UsingRuleIsFalse", typeof(Resources))]
        [PropertySearchType(PropertySearchType.Bool)]
        [Description("Is false")]
        IsFalse,
    }
}
