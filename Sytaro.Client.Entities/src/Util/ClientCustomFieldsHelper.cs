using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Sytaro.Client.Entities.Util
{
    /// <summary>
    /// Turns an entity's custom field list into the JSON text that crosses WCF and back, the way
    /// SytaroConfiguration does for its settings lists.
    /// </summary>
    public static class ClientCustomFieldsHelper
    {
        /// <summary>
        /// A null list is written as an empty JSON array.
        /// </summary>
        public static string SafeSerialize(ObservableCollection<CustomField> customFields)
        {
            return JsonConvert.SerializeObject(customFields ?? new ObservableCollection<CustomField>());
        }

        /// <summary>
        /// Empty or malformed JSON gives an empty list.
        /// </summary>
        public static ObservableCollection<CustomField> SafeDeserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) return new ObservableCollection<CustomField>();
            try
            {
                return JsonConvert.DeserializeObject<ObservableCollection<CustomField>>(json) ?? new ObservableCollection<CustomField>();
            }
            catch (JsonException)
            {
                return new ObservableCollection<CustomField>();
            }
        }
    }
}
