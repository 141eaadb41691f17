/*
 * An entity whose custom field values are held as a CustomField list and as json strings,
 * including a separate copy for WCF transport. Its methods apply settings, look up a field by
 * definition id and rebuild the json.
 */
using Sytaro.Core.Custom;
using System.Collections.Generic;

namespace Sytaro.Core.Contracts
{
    public interface ICustomFieldsEntity
    {
        string ExternalData { get; set; }
        string CustomFieldsJson { get;set;}

        List<CustomField> CustomFields { get; set; }
        
        //support wcf transport for custom fields
        string CustomFieldsJsonForWcf { get; set; }

        void UpdateCustomFields(ICustomFieldSettings cfss);
        CustomField GetCustomField(string definitionId);
        void UpdateCustomFieldsJsonString();
    }
}
