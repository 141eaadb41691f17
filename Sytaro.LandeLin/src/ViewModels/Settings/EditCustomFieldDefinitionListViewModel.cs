/*
 * Mirrors a settings collection of custom field definitions as row view models and keeps the rows
 * in step through the collection's CollectionChanged event. SetDefinitions attaches the
 * collection, and nothing works until it is called: it detaches any earlier collection, rebuilds
 * the rows and subscribes. After each change every definition gets the whole list as its
 * validation siblings, plus the scope and the permission flag, and the first definition refreshes
 * the group validation display. Unlocked or nameless definitions are removed at once; locked,
 * named ones need confirmation and, in JSON-backed scopes, a successful provider call first. Each
 * completed removal then calls the owner's save callback.
 */
using System;
using System.Collections.ObjectModel;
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

/// <summary>
/// Per-type custom field definitions; one instance per scope in Settings.
/// </summary>
public class EditCustomFieldDefinitionListViewModel : ReactiveObject
{
    /// <summary>
    /// Owner-supplied save callback, run after each completed removal and handed to every row so a
    /// successful rename can persist too.
    /// </summary>
    private readonly Func<Task<GenericSaveEventArgs>> _saveChangesAsync;
    private readonly ISettingsProvider _settingsProvider;
    /// <summary>
    /// Stays null until SetDefinitions receives a collection; while it is null, AddDefinition and
    /// RemoveDefinitionAsync do nothing.
    /// </summary>
    private ObservableCollection<CustomFieldDefinition>? _definitions;
    private bool _hasManagementPermissions;

    public EditCustomFieldDefinitionListViewModel(
        CustomFieldJsonEntityScope entityJsonScope,
        Func<Task<GenericSaveEventArgs>> saveChangesAsync,
        ISettingsProvider? settingsProvider = null)
    {
        EntityJsonScope = entityJsonScope;
        _saveChangesAsync = saveChangesAsync;
        // An injected provider takes precedence; otherwise the Splat locator supplies one.
        _settingsProvider = settingsProvider ?? Locator.Current.GetService<ISettingsProvider>();

        RowViewModels = new ObservableCollection<EditCustomFieldDefinitionRowViewModel>();
        // No canExecute is given, so adding is enabled whatever HasManagementPermissions says.
        AddCommand = ReactiveCommand.Create(AddDefinition);
    }

    public ObservableCollection<EditCustomFieldDefinitionRowViewModel> RowViewModels { get; }

    public ReactiveCommand<Unit, Unit> AddCommand { get; }

    /// <summary>Which persisted entity type owns these definitions (drives JSON rename/remove of stored values).</summary>
    public CustomFieldJsonEntityScope EntityJsonScope { get; }

    public bool HasManagementPermissions
    {
        get => _hasManagementPermissions;
        // Also copied onto each definition as CanMutateCustomFieldData by
        // AssignSiblingsAndRefresh.
        private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
    }

    /// <summary>Connects this list to a scoped definitions collection on the settings view model.</summary>
    public void SetDefinitions(ObservableCollection<CustomFieldDefinition>? definitions, bool hasManagementPermissions)
    {
        // Detaching before re-subscribing means a repeated call with the same collection still
        // leaves just one handler attached.
        if (_definitions != null)
        {
            _definitions.CollectionChanged -= OnDefinitionsCollectionChanged;
        }

        _definitions = definitions;
        HasManagementPermissions = hasManagementPermissions;
        RowViewModels.Clear();

        if (_definitions != null)
        {
            foreach (var d in _definitions)
            {
                // Null entries get no row, so row positions can lag behind collection positions;
                // the Add branch of OnDefinitionsCollectionChanged corrects for this.
                if (d == null)
                {
                    continue;
                }

                RowViewModels.Add(CreateRowViewModel(d));
            }

            _definitions.CollectionChanged += OnDefinitionsCollectionChanged;
        }

        // Re-assign sibling lists and refresh validation when the underlying settings collection instance was replaced.
        AssignSiblingsAndRefresh();
    }

    private EditCustomFieldDefinitionRowViewModel CreateRowViewModel(CustomFieldDefinition definition)
    {
        // Rows call back into this list, so removal and saving always go through the list's logic
        // and collection.
        return new EditCustomFieldDefinitionRowViewModel(
            definition,
            d => RemoveDefinitionAsync(d),
            () => SaveChangesAsync());
    }

    private void AddDefinition()
    {
        // Only the collection changes here; the row is created by OnDefinitionsCollectionChanged
        // reacting to the Add.
        _definitions?.Add(new CustomFieldDefinition());
    }

    private void OnDefinitionsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                if (e.NewItems != null)
                {
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        if (e.NewItems[i] is not CustomFieldDefinition added)
                        {
                            continue;
                        }

                        // Maps a collection index to a row index by counting non-null items before
                        // it. Example: collection [A, null, B] with C added at index 3 gives
                        // Take(3) with two non-null items, so C's row goes in at position 2, after
                        // A and B. A start index of -1 takes nothing and inserts at 0.
                        var rowIndex = _definitions?.Take(e.NewStartingIndex + i).Count(d => d != null) ?? 0;
                        RowViewModels.Insert(rowIndex, CreateRowViewModel(added));
                    }
                }

                break;
            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        if (item is not CustomFieldDefinition definition)
                        {
                            continue;
                        }

                        // Matches by reference, so two distinct definitions with equal values each
                        // keep their own row.
                        var row = RowViewModels.FirstOrDefault(r => ReferenceEquals(r.Model, definition));
                        if (row != null)
                        {
                            RowViewModels.Remove(row);
                        }
                    }
                }

                break;
            // Replace, Move and Reset rebuild every row from the collection, as SetDefinitions
            // does.
            default:
                RowViewModels.Clear();
                if (_definitions != null)
                {
                    foreach (var d in _definitions)
                    {
                        if (d == null)
                        {
                            continue;
                        }

                        RowViewModels.Add(CreateRowViewModel(d));
                    }
                }

                break;
        }

        // Runs after every change so that newly added definitions also receive the siblings, scope
        // and permission flag.
        AssignSiblingsAndRefresh();
    }

    /// <summary>
    /// Keeps child models on the same sibling collection as the full definitions list for Id/name
    /// uniqueness (and top-row error display). Uses the collection resolved in
    /// SetDefinitions, not a constructor reference, so new sibling VMs still validate
    /// against all rows.
    /// </summary>
    private void AssignSiblingsAndRefresh()
    {
        // Without an attached collection there is nothing to update.
        if (_definitions == null)
        {
            return;
        }

        foreach (var d in _definitions)
        {
            if (d != null)
            {
                // Every definition shares this one collection instance, so uniqueness checks see
                // the current rows, including ones added later.
                d.PropertyNameValidationSiblings = _definitions;
                d.EntityJsonScope = EntityJsonScope;
                d.CanMutateCustomFieldData = HasManagementPermissions;
            }
        }

        // Re-evaluate group validation summary when the full list changes (e.g. new empty row).
        _definitions.FirstOrDefault()?.RefreshPropertyNameValidationDisplay();
    }

    /// <summary>
    /// Called from a row's RemoveCommand with that row's model.
    /// </summary>
    private async Task RemoveDefinitionAsync(CustomFieldDefinition definition)
    {
        if (definition == null || _definitions == null)
        {
            return;
        }

        // An unlocked definition, or one with a blank name, is removed and saved with no
        // confirmation and no provider call.
        if (!definition.IsPropertyNameLocked || string.IsNullOrWhiteSpace(definition.PropertyName?.Trim()))
        {
            _definitions.Remove(definition);
            await SaveChangesAsync();
            return;
        }

        var culture = TranslationSource.Instance.CurrentCulture;
        var dialogSettings = new MetroDialogSettings
        {
            AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", culture),
            NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", culture),
            ColorScheme = MetroDialogColorScheme.Theme
        };

        // Without a MetroWindow as main window no dialog can be shown, so a locked definition is
        // left in place.
        if (Application.Current.MainWindow is not MetroWindow metroWindow)
        {
            return;
        }

        var confirm = await DialogManager.ShowMessageAsync(
            metroWindow,
            Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_Remove_Confirm_Title", culture),
            string.Format(
                Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_Remove_Confirm_Message", culture),
                definition.PropertyName?.Trim() ?? ""),
            MessageDialogStyle.AffirmativeAndNegative,
            dialogSettings);

        // Any answer other than Yes, including closing the dialog, keeps the definition.
        if (confirm != MessageDialogResult.Affirmative)
        {
            return;
        }

        // None and CustomSystemFields skip the provider call; for these only the definition is
        // removed.
        if (EntityJsonScope != CustomFieldJsonEntityScope.None &&
            EntityJsonScope != CustomFieldJsonEntityScope.CustomSystemFields)
        {
            var request = new CustomFieldJsonRemovePropertyRequest
            {
                Scope = EntityJsonScope,
                PropertyName = definition.PropertyName.Trim()
            };

            // Stored values are removed before the definition. If that fails, an error is shown
            // and the definition stays in the list.
            var result = await _settingsProvider.RemoveCustomFieldJsonPropertyAsync(request);
            if (result == null || !result.Success)
            {
                // A null result, or one with no message, falls back to the localized generic error
                // text.
                var errorMessage = result?.ErrorMessage
                    ?? Sytaro.Core.Properties.Resources.ResourceManager.GetString("EditCustomField_JsonMutation_Error", culture);
                await DialogManager.ShowMessageAsync(
                    metroWindow,
                    Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_CustomField", culture),
                    errorMessage,
                    MessageDialogStyle.Affirmative,
                    dialogSettings);
                return;
            }
        }

        // Removing fires CollectionChanged, which drops the matching row before the save runs.
        _definitions.Remove(definition);
        await SaveChangesAsync();
    }

    private async Task SaveChangesAsync()
    {
        // The constructor does not check the callback for null, so that check is made here.
        if (_saveChangesAsync == null)
        {
            return;
        }

        await _saveChangesAsync();
    }
}
