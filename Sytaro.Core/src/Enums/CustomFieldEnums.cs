using System;

namespace Sytaro.Core.Enums
{
    /// <summary>Which entity's custom_settings JSON holds dynamic key/value pairs.</summary>
    public enum CustomFieldJsonEntityScope
    {
        /// <summary>
        /// Values start at 1, so an unset Scope carries 0, which names no entity.
        /// </summary>
        Organization = 1,
        User = 2,
        Credential = 3,
        Door = 4,
        DoorGroup = 5,
        System = 6
    }

    /// <summary>Whether a CustomFieldDefinition row is backed by generic DB columns or by the JSON key list.</summary>
    public enum CustomFieldDefinitionSource
    {
        /// <summary>Value lives in JSON; definition row includes the JSON key (PropertyName).</summary>
        CustomFieldsJson = 0,

        /// <summary>
        /// There are six slots per kind, numbered in sequence: value = 6 × kind index + slot. For
        /// example, Varchar255_3 = 6 + 3 = 9 and Text_2 = 12 + 2 = 14.
        /// </summary>
        Varchar30_1 = 1,
        Varchar30_2 = 2,
        Varchar30_3 = 3,
        Varchar30_4 = 4,
        Varchar30_5 = 5,
        Varchar30_6 = 6,

        Varchar255_1 = 7,
        Varchar255_2 = 8,
        Varchar255_3 = 9,
        Varchar255_4 = 10,
        Varchar255_5 = 11,
        Varchar255_6 = 12,

        Text_1 = 13,
        Text_2 = 14,
        Text_3 = 15,
        Text_4 = 16,
        Text_5 = 17,
        Text_6 = 18,
    }

    public enum CustomFieldDefinitionType
    {
        /// <summary>
        /// String is 0, so it is both the enum default and the CustomFieldDefinition initializer.
        /// </summary>
        String,
        Integer,
        Number
    }
}
