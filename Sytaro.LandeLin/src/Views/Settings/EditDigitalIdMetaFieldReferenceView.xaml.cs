/*
 * Edits one digital ID meta field reference, which is bound as the control's DataContext. When a
 * new entry is bound, the control resolves its stored FieldDefinitionId against the built-in and
 * custom field lists for its source entity type. It then rebuilds the combo box choices and shows
 * only the panels that match the entry's reference type and field definition type. Combo box
 * selections write back to the entry. Move and remove clicks are not handled here: they are raised
 * as OnMove and OnRemove events, carrying the entry, so the owning list can change its order and
 * hand back new move-button flags.
 */
using Akavache;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;
using Sytaro.Core.DigitalId;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CustomFieldDefinition = Sytaro.Core.Custom.CustomFieldDefinition;

namespace Sytaro.LandeLin.Views.Settings
{
    /// <summary>
    /// Interaction logic for EditDigitalIdMetaFieldReferenceView.xaml
    /// </summary>
    public partial class EditDigitalIdMetaFieldReferenceView : UserControl
    {

       /// <summary>
       /// Holds every value of each enum, read once per control instance, to fill the position,
       /// reference type and bar code choices.
       /// </summary>
       public DigitalIdPosition[] DigitalIdPositions { get; } =       (DigitalIdPosition[])Enum.GetValues(typeof(DigitalIdPosition));
       public DigitalIdMetaFieldReferenceType[] DigitalIdMetaFieldReferenceTypes { get; } = (DigitalIdMetaFieldReferenceType[])Enum.GetValues(typeof(DigitalIdMetaFieldReferenceType));
       public DigitalIdBarCodeType[] BarCodeTypes { get; } = (DigitalIdBarCodeType[])Enum.GetValues(typeof(DigitalIdBarCodeType));
        /// <summary>
        /// Cleared and refilled in place when the entry or its source entity type changes; as
        /// ObservableCollections they raise change notifications for each clear and add.
        /// </summary>
        public ObservableCollection<EntityFieldDefinition> EntityFieldOptions { get; set; } = new ObservableCollection<EntityFieldDefinition>();
        public ObservableCollection<CustomFieldDefinition> CustomFieldOptions { get; set; } = new ObservableCollection<CustomFieldDefinition>();

        public EditDigitalIdMetaFieldReferenceView()
        {
            InitializeComponent();

            DataContextChanged += (s, e) =>
            {
                // The move buttons also follow later changes of the entry's flags, which the list
                // sets again for every row when an entry is added or removed.
                if (e.OldValue is DigitalIdMetaFieldReference oldReference) oldReference.PropertyChanged -= Reference_PropertyChanged;
                if (e.NewValue is DigitalIdMetaFieldReference newReference) newReference.PropertyChanged += Reference_PropertyChanged;
                // Resolves the stored id first, then rebuilds options and visibility for the new
                // entry; this assumes the new DataContext is a DigitalIdMetaFieldReference.
                UpdateEntityFieldDefinition();
                UpdateCustomFieldDefinition();
                UpdateEntityFieldOptions();
                UpdateCustomFieldOptions();
                UpdateIsEntityFieldDefinitionEnabled();
                UpdateIsCustomFieldDeDefinitionEnabled();
                UpdateIsTextEnabled();
                UpdateIsBarCodeEnabled();
                UpdateButtonVisiblity();
            };

        }
        /// <summary>
        /// Looks up FieldDefinitionId in the built-in field list for the entry's source entity type
        /// and stores the match, or null when no definition has that id. An empty id leaves
        /// EntityFieldDefinition as it was, and so does a source type without a case.
        /// </summary>
        public void UpdateEntityFieldDefinition()
        {
            var vm = DataContext as DigitalIdMetaFieldReference;

            if (!string.IsNullOrEmpty(vm.FieldDefinitionId))
            {
                switch (vm.SourceEntityType)
                {
                    
                    case SourceEntityType.System: vm.EntityFieldDefinition = EntityFieldSettings.SystemFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                    case SourceEntityType.Organization: vm.EntityFieldDefinition = EntityFieldSettings.OrganizationFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                    case SourceEntityType.User: vm.EntityFieldDefinition = EntityFieldSettings.UserFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                    case SourceEntityType.Credential: vm.EntityFieldDefinition = EntityFieldSettings.CredentialFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                }
            }
        }

        /// <summary>
        /// Does the same lookup against the custom field lists of CustomFieldSettingsContext, which
        /// the list view fills from the configuration JSON. Both lookups run with the same id
        /// whichever FieldDefinitionType is selected.
        /// </summary>
        public void UpdateCustomFieldDefinition()
        {
            var vm = DataContext as DigitalIdMetaFieldReference;

            if(!string.IsNullOrEmpty(vm.FieldDefinitionId))
            {
                switch(vm.SourceEntityType)
                {
                   
                    case SourceEntityType.System: vm.CustomFieldDefinition = vm.CustomFieldSettingsContext.CustomSystemFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                    case SourceEntityType.Organization: vm.CustomFieldDefinition = vm.CustomFieldSettingsContext.CustomOrganizationFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                    case SourceEntityType.User: vm.CustomFieldDefinition = vm.CustomFieldSettingsContext.CustomUserFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                    case SourceEntityType.Credential: vm.CustomFieldDefinition = vm.CustomFieldSettingsContext.CustomCredentialFieldDefinitions.FirstOrDefault(x => x.Id == vm.FieldDefinitionId); break;

                }
            }
        }

        /// <summary>
        /// Replaces the entity field choices with the list for the current source entity type; a
        /// type without a case leaves the choices empty.
        /// </summary>
        private void UpdateEntityFieldOptions()
        {
            var vm = DataContext as DigitalIdMetaFieldReference;

            EntityFieldOptions.Clear();

            
            switch (vm.SourceEntityType)
            {
                case SourceEntityType.System: EntityFieldOptions.AddRange(EntityFieldSettings.SystemFieldDefinitions.ToList()); break;

                case SourceEntityType.Organization: EntityFieldOptions.AddRange(EntityFieldSettings.OrganizationFieldDefinitions.ToList()); break;

                case SourceEntityType.User: EntityFieldOptions.AddRange(EntityFieldSettings.UserFieldDefinitions.ToList()); break;

                case SourceEntityType.Credential: EntityFieldOptions.AddRange(EntityFieldSettings.CredentialFieldDefinitions.ToList()); break;

            }
        }

        /// <summary>
        /// Does the same for custom fields, reading from the entry's CustomFieldSettingsContext, so
        /// that context must be set before the row is bound.
        /// </summary>
        private void UpdateCustomFieldOptions()
        {
            var vm = DataContext as DigitalIdMetaFieldReference;

            CustomFieldOptions.Clear();


            switch (vm.SourceEntityType)
            {
                case SourceEntityType.System: CustomFieldOptions.AddRange(vm.CustomFieldSettingsContext.CustomSystemFieldDefinitions.ToList()); break;

                case SourceEntityType.Organization: CustomFieldOptions.AddRange(vm.CustomFieldSettingsContext.CustomOrganizationFieldDefinitions.ToList()); break;

                case SourceEntityType.User: CustomFieldOptions.AddRange(vm.CustomFieldSettingsContext.CustomUserFieldDefinitions.ToList()); break;

                case SourceEntityType.Credential: CustomFieldOptions.AddRange(vm.CustomFieldSettingsContext.CustomCredentialFieldDefinitions.ToList()); break;

            }
        }
        /// <summary>
        /// The text selector shows only for Text references, and the bar code selector below only
        /// for Barcode; when Collapsed, neither takes any layout space.
        /// </summary>
        private void UpdateIsTextEnabled()
        {
            var vm = DataContext as DigitalIdMetaFieldReference;

            textSelectorView.Visibility = vm.Type == DigitalIdMetaFieldReferenceType.Text ? Visibility.Visible : Visibility.Collapsed;
        }
        private void UpdateIsBarCodeEnabled()
        {

            var vm = DataContext as DigitalIdMetaFieldReference;

            barCodeSelectorView.Visibility = vm.Type == DigitalIdMetaFieldReferenceType.Barcode ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// Each field panel is visible only for its own FieldDefinitionType; any other value
        /// collapses both panels.
        /// </summary>
        private void UpdateIsEntityFieldDefinitionEnabled()
        {

            var vm = DataContext as DigitalIdMetaFieldReference;

            entityFieldStackPanel.Visibility = vm.FieldDefinitionType == FieldDefinitionType.EntityField ? Visibility.Visible : Visibility.Collapsed;

        }

        private void UpdateIsCustomFieldDeDefinitionEnabled()
        {


            var vm = DataContext as DigitalIdMetaFieldReference;

            customFieldStackPanel.Visibility = vm.FieldDefinitionType == FieldDefinitionType.CustomField ? Visibility.Visible : Visibility.Collapsed;

        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the button's layout space, so a row without a move
        /// button keeps the same layout as one with it.
        /// </summary>
        private void UpdateButtonVisiblity()
        {
            var vm = DataContext as DigitalIdMetaFieldReference;
            moveUpButton.Visibility = vm.ShowMoveUpButton ? Visibility.Visible : Visibility.Hidden;
            moveDownButton.Visibility = vm.ShowMoveDownButton ? Visibility.Visible : Visibility.Hidden;

        }

        /// <summary>
        /// Reacts only to the two move flags that the list view's UpdateRefForPosition sets, and
        /// ignores other property changes.
        /// </summary>
        private void Reference_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DigitalIdMetaFieldReference.ShowMoveUpButton) || e.PropertyName == nameof(DigitalIdMetaFieldReference.ShowMoveDownButton))
                UpdateButtonVisiblity();
        }
        /// <summary>
        /// Refreshes only the option lists; FieldDefinitionId and the resolved definitions are not
        /// looked up again here.
        /// </summary>
        private void SourceEntityTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateCustomFieldOptions();
            UpdateEntityFieldOptions();
        }

        /// <summary>
        /// Switches which field panel is shown and keeps the stored id.
        /// </summary>
        private void FieldDefinitionTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            UpdateIsEntityFieldDefinitionEnabled();
            UpdateIsCustomFieldDeDefinitionEnabled();

        }
        private void EntityFieldDefinitionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with no added item, such as a cleared selection, leaves
            // FieldDefinitionId untouched.
            if (e.AddedItems.Count == 0) return;

            var selected = e.AddedItems[0] as EntityFieldDefinition;

            var vm = DataContext as DigitalIdMetaFieldReference;

            // Entity and custom selections write the same FieldDefinitionId, so the latest pick
            // from either combo box wins.
            vm.FieldDefinitionId = selected.Id;
        }

        private void CustomFieldDefinitionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;

            var selected = e.AddedItems[0] as CustomFieldDefinition;

            var vm = DataContext as DigitalIdMetaFieldReference;

            vm.FieldDefinitionId = selected.Id;
        }

        private void DigitalIdMetaFieldReferenceTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateIsTextEnabled();
            UpdateIsBarCodeEnabled();
        }

       /// <summary>
       /// Raised by the move buttons; a handler such as the list view's
       /// EditDigitalIdMetaFieldReferenceView_OnMove swaps the entry with its neighbour.
       /// </summary>
       public event EventHandler<OnMoveDigitalIdMetaFieldReferenceEventArgs> OnMove;
        private void MoveUp_Click(object sender, RoutedEventArgs e)
        {

            var vm = DataContext as DigitalIdMetaFieldReference;

            // true means up, which the list view turns into a step of -1.
            var args = new OnMoveDigitalIdMetaFieldReferenceEventArgs(true, vm);

            OnMove?.Invoke(this, args);

        }

        private void MoveDown_Click(object sender, RoutedEventArgs e)
        {

            var vm = DataContext as DigitalIdMetaFieldReference;

            var args = new OnMoveDigitalIdMetaFieldReferenceEventArgs(false, vm);

            OnMove?.Invoke(this, args);

        }

        /// <summary>
        /// Raised by the remove button with this row's entry; the row removes nothing itself, and
        /// its subscriber takes the entry out of the list.
        /// </summary>
        public event EventHandler<OnRemoveDigitalIdMetaFieldReferenceEventArgs> OnRemove;
        public void RemoveCustomFieldDefinition_ClickEvent(object sender, RoutedEventArgs e)
        {

            var vm = DataContext as DigitalIdMetaFieldReference;

            var args = new OnRemoveDigitalIdMetaFieldReferenceEventArgs(vm);

            OnRemove?.Invoke(this, args);

        }




        /// <summary>
        /// Builds a new array of all SourceEntityType values on every read.
        /// </summary>
        public SourceEntityType[] SourceEntityTypes
        {
            get
            {
                var values = (SourceEntityType[])Enum.GetValues(typeof(SourceEntityType));
                return values.ToArray();
            }
        }

        /// <summary>
        /// Builds a new array of all FieldDefinitionType values on every read.
        /// </summary>
        public FieldDefinitionType[] FieldDefinitionTypes
        {
            get
            {
                var values = (FieldDefinitionType[])Enum.GetValues(typeof(FieldDefinitionType));
                return values.ToArray();
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local before the null check, so an unsubscribe between the check
        /// and the call cannot leave it null.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

    }

    /// <summary>
    /// Carries the direction and the entry to move; both are set only by the constructor.
    /// </summary>
    public class OnMoveDigitalIdMetaFieldReferenceEventArgs : EventArgs
    {
        public bool DirectionUp { get; private set; }

        public DigitalIdMetaFieldReference DigitalIdMetaFieldReference { get; private set; }

        public OnMoveDigitalIdMetaFieldReferenceEventArgs(bool directionUp, DigitalIdMetaFieldReference dimfr)
        {
            DirectionUp = directionUp;
            DigitalIdMetaFieldReference = dimfr;
        }

    }
    /// <summary>
    /// Carries the entry to remove, which is set only by the constructor.
    /// </summary>
    public class OnRemoveDigitalIdMetaFieldReferenceEventArgs : EventArgs
    {

        public DigitalIdMetaFieldReference DigitalIdMetaFieldReference { get; private set; }

        public OnRemoveDigitalIdMetaFieldReferenceEventArgs(DigitalIdMetaFieldReference dimfr)
        {
            DigitalIdMetaFieldReference = dimfr;
        }

    }
}
