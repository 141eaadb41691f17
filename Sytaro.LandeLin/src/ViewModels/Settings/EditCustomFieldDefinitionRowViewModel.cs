/*
 * Wraps one CustomFieldDefinition as a row with remove and rename commands. Remove is handed to a
 * callback supplied by the list view model. Rename is enabled only for a locked definition in a
 * scope other than None or CustomSystemFields that has a non-blank name. It shows a text input
 * dialog that forbids the sibling names, checks the format and case-insensitive uniqueness, and
 * asks the settings provider to rename the stored JSON property. Only after that succeeds does it
 * update the model's name, refresh validation and run the save callback.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.Custom;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using Application = System.Windows.Application;
using CustomFieldDefinition = Sytaro.Client.Entities.CustomFieldDefinition;

namespace Sytaro.LandeLin.ViewModels.Settings;

/// <summary>One row of custom field definitions (Id + property name).</summary>
public class EditCustomFieldDefinitionRowViewModel : ReactiveObject
{
    /// <summary>
    /// Either callback may be null: Remove then does nothing, and a rename is not followed by a
    /// save.
    /// </summary>
    private readonly Func<CustomFieldDefinition, Task>? _removeDefinitionAsync;
    private readonly Func<Task>? _saveChangesAsync;

    public CustomFieldDefinition Model { get; }

    /// <summary>Opens the standard text input dialog; only available when this row is locked (DB may already reference the name).</summary>
    public ReactiveCommand<Unit, Unit> RenamePropertyNameCommand { get; }

    /// <summary>Removes the row; persists via the list VM when the definition belongs to a settings list.</summary>
    public ReactiveCommand<Unit, Unit> RemoveCommand { get; }

    public EditCustomFieldDefinitionRowViewModel(
        CustomFieldDefinition model,
        Func<CustomFieldDefinition, Task>? removeDefinitionAsync,
        Func<Task>? saveChangesAsync)
    {
        Model = model ?? throw new ArgumentNullException(nameof(model));
        _removeDefinitionAsync = removeDefinitionAsync;
        _saveChangesAsync = saveChangesAsync;

        // Re-evaluated whenever the lock, the scope or the name changes on the model, so the
        // button follows edits and scope assignment by the list.
        var canRename = Model.WhenAnyValue(
            m => m.IsPropertyNameLocked,
            m => m.EntityJsonScope,
            m => m.PropertyName,
            (locked, scope, pn) =>
                locked
                && scope != CustomFieldJsonEntityScope.None
                && scope != CustomFieldJsonEntityScope.CustomSystemFields
                && !string.IsNullOrWhiteSpace((pn ?? "").Trim()));
        RenamePropertyNameCommand = ReactiveCommand.CreateFromTask(RenamePropertyNameAsync, canRename);
        RemoveCommand = ReactiveCommand.CreateFromTask(RemoveAsync);
    }

    private Task RemoveAsync()
    {
        // Returns a completed task when no callback is set, so the command finishes at once.
        return _removeDefinitionAsync == null ? Task.CompletedTask : _removeDefinitionAsync(Model);
    }

    private async Task RenamePropertyNameAsync()
    {
        var vm = Model;
        // Repeats the canRename conditions so that a direct call still exits without side effects.
        if (vm == null || !vm.IsPropertyNameLocked)
        {
            return;
        }

        if (vm.EntityJsonScope == CustomFieldJsonEntityScope.None ||
            vm.EntityJsonScope == CustomFieldJsonEntityScope.CustomSystemFields)
        {
            return;
        }

        // The trimmed name is used both as the dialog's initial text and as the old name sent to
        // the provider.
        var oldName = vm.PropertyName?.Trim() ?? "";
        if (string.IsNullOrEmpty(oldName))
        {
            return;
        }

        var screen = Locator.Current.GetService<IScreen>();
        // Names already taken by other rows, with this row excluded by Id. This is null when no
        // siblings were assigned, and the dialog then gets no forbidden list.
        var forbidden = vm.PropertyNameValidationSiblings?
            .Where(s => s != null && s.Id != vm.Id && !string.IsNullOrWhiteSpace(s.PropertyName))
            .Select(s => s.PropertyName.Trim()!)
            .ToList();

        var culture = TranslationSource.Instance.CurrentCulture;
        var title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_RenamePropertyName_Title", culture);
        var description = Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_RenamePropertyName_Description", culture);

        var dialogVm = new TextInputDialogViewModel(
            screen,
            title,
            description,
            oldName,
            forbiddenStrings: forbidden);

        var dialogManager = Locator.Current.GetService<ICustomDialogManager>();
        var newName = await dialogManager.ShowDialogAsync(dialogVm);
        // A cancelled dialog or a blank entry ends the rename with nothing changed.
        if (string.IsNullOrWhiteSpace(newName))
        {
            return;
        }

        newName = newName.Trim();
        // The comparison is ordinal, so a change of case only, such as "Color" to "color", counts
        // as a rename and goes ahead.
        if (string.Equals(newName, oldName, StringComparison.Ordinal))
        {
            return;
        }

        if (!CustomFieldPropertyNameValidator.IsValidFormat(newName))
        {
            await ShowMessageAsync(
                Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_CustomField", culture),
                Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_PropertyName_Validation_InvalidFormat", culture));
            return;
        }

        // Checked again against the current siblings, ignoring case. Example: a sibling named
        // "Size" blocks "size", while this row's own name is excluded by Id.
        if (vm.PropertyNameValidationSiblings is { } settingsSnapshot
            && settingsSnapshot.Any(s => s != null && s.Id != vm.Id && !string.IsNullOrWhiteSpace(s.PropertyName)
                && string.Equals(s.PropertyName.Trim(), newName, StringComparison.OrdinalIgnoreCase)))
        {
            await ShowMessageAsync(
                Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_CustomField", culture),
                Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_PropertyName_Validation_Duplicate", culture));
            return;
        }

        var settingsProvider = Locator.Current.GetService<ISettingsProvider>();
        var request = new CustomFieldJsonRenameRequest
        {
            Scope = vm.EntityJsonScope,
            OldPropertyName = oldName,
            NewPropertyName = newName
        };

        // The stored JSON property is renamed first; the model keeps its old name if this fails.
        var result = await settingsProvider.RenameCustomFieldJsonPropertyAsync(request);
        if (result == null || !result.Success)
        {
            // A null result, or one with no message, falls back to the localized generic error
            // text.
            var err = result?.ErrorMessage
                ?? Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_JsonMutation_Error", culture);
            await ShowMessageAsync(
                Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_CustomField", culture),
                err);
            return;
        }

        // Set only after the provider succeeds, so the model and the stored data keep the same
        // name.
        vm.PropertyName = newName;
        vm.RefreshPropertyNameValidationDisplay();

        if (_saveChangesAsync != null)
        {
            await _saveChangesAsync();
        }
    }

    private static async Task ShowMessageAsync(string title, string message)
    {
        // Shows nothing when the main window is not a MetroWindow, so validation and provider
        // errors then go unreported.
        if (Application.Current.MainWindow is not MetroWindow metroWindow)
        {
            return;
        }

        var settings = new MetroDialogSettings
        {
            AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString(
                "Ok",
                TranslationSource.Instance.CurrentCulture),
            ColorScheme = MetroDialogColorScheme.Theme
        };

        await DialogManager.ShowMessageAsync(
            metroWindow,
            title,
            message,
            MessageDialogStyle.Affirmative,
            settings);
    }
}
