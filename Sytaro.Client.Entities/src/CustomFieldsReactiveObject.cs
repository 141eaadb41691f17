/*
 * Base entity that carries custom-field data as a raw JSON string and as a CustomField collection.
 * CustomFieldsJsonForWcf serializes the collection when read and rebuilds it when written, both
 * through ClientCustomFieldsHelper, so the data contract carries the collection as JSON.
 * ExternalData has no DataMember attribute and is left out of the contract.
 */
using Sytaro.Client.Entities.Util;
using Sytaro.Core.Enums;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Sytaro.Client.Entities
{
    [DataContract]
    public class CustomFieldsReactiveObject : ReactiveEntityBase, ICustomFields
    {
        private string _externalData;
        public string ExternalData 
        {
            get
            {
                return _externalData;
            }

            set 
            {
                this.RaiseAndSetIfChanged(ref _externalData, value);
            }
        }
        private string _customFieldsJson;
        [DataMember]
        public string CustomFieldsJson
        {
            get
            {
                return _customFieldsJson;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _customFieldsJson, value);
            }
        }

        /// <summary>
        /// False both when the collection is null and when it is empty.
        /// </summary>
        public bool HasCustomFields
        {
            get
            {
                return CustomFields != null && CustomFields.Count > 0;
            }
        }

        private ObservableCollection<CustomField> _customFields;
        public ObservableCollection<CustomField> CustomFields
        {
            get
            {
                return this._customFields;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _customFields, value);
                // Raised whenever the collection reference is replaced, because HasCustomFields
                // derives from it.
                this.RaisePropertyChanged(nameof(HasCustomFields));
            }
        }
        [DataMember]
        public string CustomFieldsJsonForWcf
        {
            // Re-serializes the current collection on every read.
            get => ClientCustomFieldsHelper.SafeSerialize(CustomFields);

            // Assigns through the CustomFields setter, so HasCustomFields is notified as well.
            set => CustomFields = ClientCustomFieldsHelper.SafeDeserialize(value);
        }
    }
}
