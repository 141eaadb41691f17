using System;
using Newtonsoft.Json;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;
using Sytaro.Core.Enums;

namespace Sytaro.Core.DigitalId
{
    /// <summary>
    /// One field shown on a digital ID: which entity field or custom field it reads, whether it is
    /// printed as text or as a barcode, and where. The view-only members are not serialized.
    /// </summary>
    public class DigitalIdMetaFieldReference : NotificationObject, IDigitalIdMetaFieldReference
    {
        private string _id = Guid.NewGuid().ToString();
        private SourceEntityType _sourceEntityType;
        private FieldDefinitionType _fieldDefinitionType;
        private string _fieldDefinitionId;
        private DigitalIdMetaFieldReferenceType _type;
        private DigitalIdBarCodeType _barCodeType;
        private DigitalIdPosition _position;
        private EntityFieldDefinition _entityFieldDefinition;
        private CustomFieldDefinition _customFieldDefinition;
        private bool _showMoveUpButton;
        private bool _showMoveDownButton;

        public string Id { get => _id; set => Set(ref _id, value, nameof(Id)); }

        public SourceEntityType SourceEntityType { get => _sourceEntityType; set => Set(ref _sourceEntityType, value, nameof(SourceEntityType)); }

        public FieldDefinitionType FieldDefinitionType { get => _fieldDefinitionType; set => Set(ref _fieldDefinitionType, value, nameof(FieldDefinitionType)); }

        public string FieldDefinitionId { get => _fieldDefinitionId; set => Set(ref _fieldDefinitionId, value, nameof(FieldDefinitionId)); }

        public DigitalIdMetaFieldReferenceType Type { get => _type; set => Set(ref _type, value, nameof(Type)); }

        public DigitalIdBarCodeType BarCodeType { get => _barCodeType; set => Set(ref _barCodeType, value, nameof(BarCodeType)); }

        public DigitalIdPosition Position { get => _position; set => Set(ref _position, value, nameof(Position)); }

        /// <summary>
        /// The picked entity field; picking one stores its id in FieldDefinitionId.
        /// </summary>
        [JsonIgnore]
        public EntityFieldDefinition EntityFieldDefinition
        {
            get => _entityFieldDefinition;
            set
            {
                Set(ref _entityFieldDefinition, value, nameof(EntityFieldDefinition));
                if (value != null) FieldDefinitionId = value.Id;
            }
        }

        /// <summary>
        /// The picked custom field; picking one stores its id in FieldDefinitionId.
        /// </summary>
        [JsonIgnore]
        public CustomFieldDefinition CustomFieldDefinition
        {
            get => _customFieldDefinition;
            set
            {
                Set(ref _customFieldDefinition, value, nameof(CustomFieldDefinition));
                if (value != null) FieldDefinitionId = value.Id;
            }
        }

        /// <summary>
        /// The custom field settings the custom field options come from.
        /// </summary>
        [JsonIgnore]
        public ICustomFieldSettings CustomFieldSettingsContext { get; set; }

        [JsonIgnore]
        public bool ShowMoveUpButton { get => _showMoveUpButton; set => Set(ref _showMoveUpButton, value, nameof(ShowMoveUpButton)); }

        [JsonIgnore]
        public bool ShowMoveDownButton { get => _showMoveDownButton; set => Set(ref _showMoveDownButton, value, nameof(ShowMoveDownButton)); }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
