/*
 * Shows one custom field as an editor row: a label taken from the field definition's display name,
 * a checkbox bound to IsDefault, and two text boxes. IsDefault decides which box is visible, so
 * only one shows at a time.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    public partial class CustomFieldEditorView : ReactiveUserControl<CustomField>
    {
        public CustomFieldEditorView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Appends a colon to the label, so a display name of Width shows as "Width:".
                d(this.OneWayBind(
                    ViewModel,
                    v => v.Definition.DisplayName,
                    v => v.displayNameTextBlock.Text,
                    x => x + ":"));

                d(this.Bind(
                    ViewModel,
                    vm => vm.IsDefault,
                    v => v.cbIsDefault.IsChecked));

                d(this.Bind(
                    ViewModel,
                    vm => vm.Value,
                    v => v.txtLocal.Text));



                // With IsDefault true, the editable Value box is hidden and the default-value box
                // below is shown. Clearing the checkbox reverses this.
                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.IsDefault,
                    v => v.txtLocal.Visibility,
                    BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.IsDefault,
                    v => v.txtDefault.Visibility));


                d(this.OneWayBind(
                    ViewModel,
                    vm => vm.Definition.DefaultValue,
                    v => v.txtDefault.Text));
            });
        }
    }
}
