/*
 * Holds custom field settings for seven entity kinds: system, organization, user, user group,
 * credential, door and door group. Each kind has a boolean flag and a collection of
 * CustomFieldDefinition items. Every property writes through ReactiveUI's RaiseAndSetIfChanged, so
 * bound views are told of changes only when a stored value actually changes. The DataContract and
 * DataMember attributes mark all fourteen properties for data contract serialization.
 */
using ReactiveUI;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// This is the <see cref="CustomFieldSettings"/> class that holds custom field
    /// definitions for each entity type.
    /// </summary>
    [DataContract]
    public class CustomFieldSettings : ReactiveObject
    {
        /// <summary>
        /// Starts false, so a new instance reports this kind as off until something sets it.
        /// </summary>
        bool _customSystemFieldsEnabled = false;
        /// <summary>
        /// The custom fields exist property.
        /// </summary>
        [DataMember]
        public bool CustomSystemFieldsEnabled
        {
            get { return _customSystemFieldsEnabled; }
            // RaiseAndSetIfChanged compares the old and new values, and stores the value and
            // raises change notification only when they differ; setting false over false raises
            // nothing, while false to true notifies under this property's name.
            set { this.RaiseAndSetIfChanged(ref _customSystemFieldsEnabled, value); }
        }

        /// <summary>
        /// Starts as an empty collection, so a freshly constructed instance never returns null
        /// here; DataContractSerializer does not run field initializers, so after deserialization
        /// this is null if the member is absent from the input.
        /// </summary>
        ObservableCollection<CustomFieldDefinition> _customSystemFieldDefinitions = new ObservableCollection<CustomFieldDefinition>();
        /// <summary>
        /// The custom field definitions property.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldDefinition> CustomSystemFieldDefinitions
        {
            get { return _customSystemFieldDefinitions; }
            // For a collection, "changed" means a different instance, so assigning the same
            // collection raises nothing. Adding or removing items in place raises the collection's
            // own CollectionChanged instead of this property's change event.
            set { this.RaiseAndSetIfChanged(ref _customSystemFieldDefinitions, value); }
        }

        /// <summary>
        /// Organization flag, defaulting to false and notifying the same way as the system flag.
        /// </summary>
        bool _customOrganizationFieldsEnabled = false;
        /// <summary>
        /// The custom fields exist property.
        /// </summary>
        [DataMember]
        public bool CustomOrganizationFieldsEnabled
        {
            get { return _customOrganizationFieldsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _customOrganizationFieldsEnabled, value); }
        }

        /// <summary>
        /// Empty on construction; replacing it notifies, while editing its items only raises
        /// CollectionChanged on the collection itself.
        /// </summary>
        ObservableCollection<CustomFieldDefinition> _customOrganizationFieldDefinitions = new ObservableCollection<CustomFieldDefinition>();
        /// <summary>
        /// The custom field definitions property.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldDefinition> CustomOrganizationFieldDefinitions
        {
            get { return _customOrganizationFieldDefinitions; }
            set { this.RaiseAndSetIfChanged(ref _customOrganizationFieldDefinitions, value); }
        }

        /// <summary>
        /// User flag, following the same default and notification rule as the flags above.
        /// </summary>
        bool _customUserFieldsEnabled = false;
        /// <summary>
        /// The custom fields exist property.
        /// </summary>
        [DataMember]
        public bool CustomUserFieldsEnabled
        {
            get { return _customUserFieldsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _customUserFieldsEnabled, value); }
        }
        
        /// <summary>
        /// The user definitions start empty and are kept apart from the user group definitions
        /// below.
        /// </summary>
        ObservableCollection<CustomFieldDefinition> _customUserFieldDefinitions = new ObservableCollection<CustomFieldDefinition>();
        /// <summary>
        /// The custom field definitions property.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldDefinition> CustomUserFieldDefinitions
        {
            get { return _customUserFieldDefinitions; }
            set { this.RaiseAndSetIfChanged(ref _customUserFieldDefinitions, value); }
        }

        /// <summary>
        /// User group flag, false by default.
        /// </summary>
        bool _customUserGroupFieldsEnabled = false;
        /// <summary>
        /// The custom fields exist property.
        /// </summary>
        [DataMember]
        public bool CustomUserGroupFieldsEnabled
        {
            get { return _customUserGroupFieldsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _customUserGroupFieldsEnabled, value); }
        }
        
        /// <summary>
        /// User group definitions start empty; a new instance assigned here replaces the whole list
        /// and raises one change notification.
        /// </summary>
        ObservableCollection<CustomFieldDefinition> _customUserGroupFieldDefinitions = new ObservableCollection<CustomFieldDefinition>();
        /// <summary>
        /// The custom field definitions property.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldDefinition> CustomUserGroupFieldDefinitions
        {
            get { return _customUserGroupFieldDefinitions; }
            set { this.RaiseAndSetIfChanged(ref _customUserGroupFieldDefinitions, value); }
        }


        /// <summary>
        /// Credential flag, false by default and set through the same change check.
        /// </summary>
        bool _customCredentialFieldsEnabled = false;
        /// <summary>
        /// The custom fields exist property.
        /// </summary>
        [DataMember]
        public bool CustomCredentialFieldsEnabled
        {
            get { return _customCredentialFieldsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _customCredentialFieldsEnabled, value); }
        }
        
        /// <summary>
        /// Credential definitions start empty and are serialized as their own member.
        /// </summary>
        ObservableCollection<CustomFieldDefinition> _customCredentialFieldDefinitions = new ObservableCollection<CustomFieldDefinition>();
        /// <summary>
        /// The custom field definitions property.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldDefinition> CustomCredentialFieldDefinitions
        {
            get { return _customCredentialFieldDefinitions; }
            set { this.RaiseAndSetIfChanged(ref _customCredentialFieldDefinitions, value); }
        }


        /// <summary>
        /// Door flag, false by default.
        /// </summary>
        bool _customDoorFieldsEnabled = false;
        /// <summary>
        /// The custom fields exist property.
        /// </summary>
        [DataMember]
        public bool CustomDoorFieldsEnabled
        {
            get { return _customDoorFieldsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _customDoorFieldsEnabled, value); }
        }
        
        /// <summary>
        /// Door definitions start empty and are kept separate from the door group list that
        /// follows.
        /// </summary>
        ObservableCollection<CustomFieldDefinition> _customDoorFieldDefinitions = new ObservableCollection<CustomFieldDefinition>();
        /// <summary>
        /// The custom field definitions property.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldDefinition> CustomDoorFieldDefinitions
        {
            get { return _customDoorFieldDefinitions; }
            set { this.RaiseAndSetIfChanged(ref _customDoorFieldDefinitions, value); }
        }


        /// <summary>
        /// Door group flag, the last of the seven flags, false by default.
        /// </summary>
        bool _customDoorGroupFieldsEnabled = false;
        /// <summary>
        /// The custom fields exist property.
        /// </summary>
        [DataMember]
        public bool CustomDoorGroupFieldsEnabled
        {
            get { return _customDoorGroupFieldsEnabled; }
            set { this.RaiseAndSetIfChanged(ref _customDoorGroupFieldsEnabled, value); }
        }
        
        /// <summary>
        /// Door group definitions start empty like the other six collections.
        /// </summary>
        ObservableCollection<CustomFieldDefinition> _customDoorGroupFieldDefinitions = new ObservableCollection<CustomFieldDefinition>();
        /// <summary>
        /// The custom field definitions property.
        /// </summary>
        [DataMember]
        public ObservableCollection<CustomFieldDefinition> CustomDoorGroupFieldDefinitions
        {
            get { return _customDoorGroupFieldDefinitions; }
            // The setter accepts null as it stands, so code reading any definitions property
            // should not assume a non-null collection once a caller or deserializer has replaced
            // it.
            set { this.RaiseAndSetIfChanged(ref _customDoorGroupFieldDefinitions, value); }
        }


    }
}
