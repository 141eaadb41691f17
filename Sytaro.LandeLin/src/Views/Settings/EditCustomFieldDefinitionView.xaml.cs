/*
 * Edits one custom field definition: its display name, default value, property name and source.
 * The view model is never set directly here but is taken from the DataContext, and every control
 * is bound to that row's Model. A locked property name makes its text box disabled and read-only.
 * A validation message appears as the tooltip, and a validation error switches the box to a red,
 * thicker outline. A rename button is shown only for a locked name whose JSON entity scope is
 * neither None nor CustomSystemFields.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.ViewModels.Settings;
using ReactiveUI;

namespace Sytaro.LandeLin.Views.Settings
{
    /// <summary>
    /// Interaction logic for EditCustomFieldDefinitionView.xaml
    /// </summary>
    public partial class EditCustomFieldDefinitionView : UserControl, IViewFor<EditCustomFieldDefinitionRowViewModel>
    {
        private static readonly Brush PropertyNameValidationErrorBrush = Brushes.Red;
        /// <summary>
        /// Holds all values of the enum, ordered by underlying value, and fills the source combo
        /// box.
        /// </summary>
        public CustomFieldDefinitionSource[] CustomFieldDefinitionSources { get; } = (CustomFieldDefinitionSource[])Enum.GetValues(typeof(CustomFieldDefinitionSource));
        
        public EditCustomFieldDefinitionView()
        {
            InitializeComponent();
            // Set once before activation because the list does not depend on the view model.
            sourceComboBox.ItemsSource = CustomFieldDefinitionSources;
            this.WhenActivated(d =>
            {
                // A DataContext that is not an EditCustomFieldDefinitionRowViewModel sets
                // ViewModel to null, which clears the bindings and collapses the rename button.
                d(this.WhenAnyValue(x => x.DataContext).Select(dc => dc as EditCustomFieldDefinitionRowViewModel).BindTo(this, x => x.ViewModel));
                d(this.Bind(ViewModel, vm => vm.Model.DisplayName, v => v.displayNameTextBox.Text));
                d(this.Bind(ViewModel, vm => vm.Model.DefaultValue, v => v.defaultValueTextBox.Text));
                d(this.Bind(ViewModel, vm => vm.Model.PropertyName, v => v.propertyNameTextBox.Text));
                d(this.OneWayBind(ViewModel, vm => vm.Model.IsPropertyNameLocked, v => v.propertyNameTextBox.IsEnabled, locked => !locked));
                d(this.OneWayBind(ViewModel, vm => vm.Model.IsPropertyNameLocked, v => v.propertyNameTextBox.IsReadOnly));
                d(this.OneWayBind(ViewModel, vm => vm.Model.PropertyNameValidationMessage, v => v.propertyNameTextBox.ToolTip));
                d(this.BindCommand(ViewModel, vm => vm.RenamePropertyNameCommand, v => v.renamePropertyNameButton));
                // Runs only when ViewModel itself is replaced and reads the lock flag and scope as
                // they are at that moment. Later changes on the same model do not recompute
                // visibility.
                d(this.WhenAnyValue(x => x.ViewModel)
                    .Select(vm => {
                        if (vm?.Model == null)
                            return Visibility.Collapsed;
                        var model = vm.Model;
                        return (model.IsPropertyNameLocked && model.EntityJsonScope != CustomFieldJsonEntityScope.None && model.EntityJsonScope != CustomFieldJsonEntityScope.CustomSystemFields)
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                    }).BindTo(this, x => x.renamePropertyNameButton.Visibility));
                
                // With no error, the brush, border and thickness are copied from
                // displayNameTextBox, so the property name box goes back to looking like its
                // neighbour.
                d(this.OneWayBind(ViewModel, vm => vm.Model.HasPropertyNameValidationError, v => v.propertyNameTextBox.Foreground,
                    hasError => hasError
                        ? PropertyNameValidationErrorBrush
                        : displayNameTextBox.Foreground));
                d(this.OneWayBind(ViewModel, vm => vm.Model.HasPropertyNameValidationError, v => v.propertyNameTextBox.BorderBrush,
                    hasError => hasError
                        ? PropertyNameValidationErrorBrush
                        : displayNameTextBox.BorderBrush));
                // Example: with an error, the border becomes 2 on every side. Without one, it
                // takes the display name box's thickness.
                d(this.OneWayBind(ViewModel, vm => vm.Model.HasPropertyNameValidationError, v => v.propertyNameTextBox.BorderThickness,
                    hasError => hasError
                        ? new Thickness(2)
                        : displayNameTextBox.BorderThickness));
                // Two-way: the selected enum value is written to Model.Source, and a Source set in
                // code selects the matching entry.
                d(this.Bind(ViewModel, vm => vm.Model.Source, v => v.sourceComboBox.SelectedItem));
            });
        }

        #region ViewModel dp
        public EditCustomFieldDefinitionRowViewModel ViewModel
        {
            get { return (EditCustomFieldDefinitionRowViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(EditCustomFieldDefinitionRowViewModel), typeof(EditCustomFieldDefinitionView), new PropertyMetadata(null));
        #endregion

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (EditCustomFieldDefinitionRowViewModel)value; }
    }
}
