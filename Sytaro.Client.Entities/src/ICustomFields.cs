using System.Collections.ObjectModel;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A client entity that carries custom field values, as JSON and as the list the editors bind.
    /// </summary>
    public interface ICustomFields
    {
        string ExternalData { get; set; }

        string CustomFieldsJson { get; set; }

        ObservableCollection<CustomField> CustomFields { get; set; }

        string CustomFieldsJsonForWcf { get; set; }
    }
}
