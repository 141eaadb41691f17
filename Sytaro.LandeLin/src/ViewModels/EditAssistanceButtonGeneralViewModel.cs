/*
 * Backs an editing screen for the general settings of one assistance button configuration. The
 * selected style option is kept in step with the configuration's ButtonStyle in both directions.
 * The screen also exposes the non-deleted organizations and a flag for whether more than one
 * organization exists. The breadcrumb trail is rebuilt whenever the configuration or its label
 * changes. SaveCommand sends the configuration to the button provider, replaces it with the
 * returned saved object and raises SaveConfirmation with a localized message, while failures are
 * logged. Editing and saving both depend on the permission flag passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using ResourcesStringsLocale = Sytaro.Core.Properties.Resources;
using TranslationSourceLocalizator = Sytaro.Core.Localization.TranslationSource;

namespace Sytaro.LandeLin.ViewModels;

public class EditAssistanceButtonGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEditAssistanceButtonGeneralViewModel
{
    /// <summary>
    /// Collects the label-tracking, save-result and error subscriptions so that Dispose can end
    /// them together.
    /// </summary>
    private readonly CompositeDisposable _disposables = new();
    private IAssistanceButtonProvider _buttonProvider;
    private IOrganizationProvider _organizationProvider;
    private IClientStateProvider _clientStateProvider;
    private readonly Interaction<string, bool> _saveConfirmation;
    private Client.Entities.AssistanceButtonConfiguration _buttonConfiguration;
    private bool _hasManagementPermissions = false;
    /// <summary>
    /// Holds one of the ButtonStyleOptions instances, or null when no option matches the
    /// configuration's style.
    /// </summary>
    private ButtonStyleOption _selectedButtonStyle;

    // Collections for dropdown options
    public ObservableCollection<ButtonStyleOption> ButtonStyleOptions { get; } = new ObservableCollection<ButtonStyleOption>
    {
        new ButtonStyleOption { Value = 0, Display = $"Primary (Blue)" },
        new ButtonStyleOption { Value = 1, Display = $"Secondary (Gray)" },
        new ButtonStyleOption { Value = 2, Display = $"Success (Green)" },
        new ButtonStyleOption { Value = 3, Display = $"Danger (Red)" },
        new ButtonStyleOption { Value = 4, Display = $"Warning (Orange)" }
    };

    /// <summary>
    /// Each entry pairs an AssistanceButtonIncomingMessageSupport value with its display text.
    /// </summary>
    public ObservableCollection<IncomingMessageSupportOption> IncomingMessageSupportOptions { get; } = new ObservableCollection<IncomingMessageSupportOption>
    {
        new IncomingMessageSupportOption { Value = Core.Enums.AssistanceButtonIncomingMessageSupport.None, Display = $"None" },
        new IncomingMessageSupportOption { Value = Core.Enums.AssistanceButtonIncomingMessageSupport.Option, Display = $"Optional" },
        new IncomingMessageSupportOption { Value = Core.Enums.AssistanceButtonIncomingMessageSupport.Required, Display = $"Required" }
    };

    /// <summary>
    /// Interaction raised to confirm that the configuration was saved
    /// </summary>
    public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

    /// <summary>
    /// Gets or sets the button configuration.
    /// </summary>
    public Client.Entities.AssistanceButtonConfiguration ButtonConfiguration
    {
        get => _buttonConfiguration;
        set
        {
            // After the new configuration is stored, the matching option is found by casting its
            // ButtonStyle to int. For example, a style whose integer is 3 picks the "Danger (Red)"
            // entry.
            this.RaiseAndSetIfChanged(ref _buttonConfiguration, value);
            if (value != null)
            {
                // Sync our UI model with the loaded configuration
                ButtonStyleOption selectedStyle = ButtonStyleOptions.FirstOrDefault(opt => opt.Value == (int)value.ButtonStyle);
                // The backing field is written directly rather than through the
                // SelectedButtonStyle setter, so loading a configuration does not write its style
                // back into it. The change notification is therefore raised by hand.
                if (_selectedButtonStyle != selectedStyle)
                {
                    _selectedButtonStyle = selectedStyle;
                    this.RaisePropertyChanged(nameof(SelectedButtonStyle));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected button style.
    /// </summary>
    public ButtonStyleOption SelectedButtonStyle
    {
        get => _selectedButtonStyle;
        set
        {
            // Writes the chosen option's integer back into the configuration as an
            // AssistanceButtonStyle, so SaveCommand sends the selected style. With no
            // configuration set, only the selection changes.
            this.RaiseAndSetIfChanged(ref _selectedButtonStyle, value);
            // Also update the ButtonConfiguration
            if (value != null && ButtonConfiguration!=null)
            {
                ButtonConfiguration.ButtonStyle = (Core.Enums.AssistanceButtonStyle)value.Value;
            }
        }
    }

    /// <summary>
    /// Gets the list of available organizations
    /// </summary>
    private readonly ReadOnlyObservableCollection<Client.Entities.Organization> _availableOrganizations;

    /// <summary>
    /// Gets the list of available organizations
    /// </summary>
    public ReadOnlyObservableCollection<Client.Entities.Organization> AvailableOrganizations => _availableOrganizations;

    /// <summary>
    /// Indicates if more than one organization exists
    /// </summary>
    private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;

    /// <summary>
    /// Gets a bool indicating if multiple organizations are enabled
    /// </summary>
    public bool EnableOrganizations => _enableOrganizations.Value;

    /// <summary>
    /// Fed from HasManagementPermissions by the pipeline built in the constructor.
    /// </summary>
    private readonly ObservableAsPropertyHelper<bool> _isEditable;

    /// <summary>
    /// Gets a bool indicating if the fields in this view are editable or not, based on permissions
    /// </summary>
    public bool IsEditable => _isEditable.Value;

    /// <summary>
    /// Gets a bool indicating if the current user can manage this button
    /// </summary>
    public bool HasManagementPermissions 
    { 
        get => _hasManagementPermissions; 
        // The setter is private, so the value is fixed by the constructor argument.
        private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); 
    }

    public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }

    private string _title;

    /// <summary>
    /// Providers not passed in are resolved from Splat's Locator. The client state provider is
    /// always resolved that way.
    /// </summary>
    public EditAssistanceButtonGeneralViewModel(IScreen screen, Client.Entities.AssistanceButtonConfiguration button, bool hasManagementPermissions, 
        IAssistanceButtonProvider buttonProvider = null,
        IOrganizationProvider organizationProvider = null)
    {
        HostScreen = screen;
        HasManagementPermissions = hasManagementPermissions;

        _buttonProvider = buttonProvider ?? Locator.Current.GetService<IAssistanceButtonProvider>();
        _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
        _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

        // Assigning through the property runs its setter, which already selects the matching style
        // option. The assignment below then resolves the same option and writes the same style
        // value back.
        ButtonConfiguration = button;
        
        // Initialize the selected button style
        if (button != null)
        {
            SelectedButtonStyle = ButtonStyleOptions.FirstOrDefault(opt => opt.Value == (int)button.ButtonStyle);
        }
        
        // Set default values if needed
        if (button != null && button.IncomingMessageSupport == Core.Enums.AssistanceButtonIncomingMessageSupport.None)
        {
            button.IncomingMessageSupport = Core.Enums.AssistanceButtonIncomingMessageSupport.None;
        }
        
        // Must be set before UpdateBreadcrumbs runs, because the title is the second breadcrumb
        // entry.
        _title = ResourcesStringsLocale.ResourceManager.GetString("General", TranslationSourceLocalizator.Instance.CurrentCulture);
        UpdateBreadcrumbs();

        // Follows the current configuration's ButtonLabel, starting with its present value. Switch
        // drops the previous configuration's label stream when a new configuration is assigned,
        // for example after a save. A null configuration yields a single null. Each emission
        // rebuilds the breadcrumbs on the main thread.
        this.WhenAnyValue(x => x.ButtonConfiguration)
            .Select(b => b == null ? Observable.Return((string)null) :
                b.WhenAnyValue(btn => btn.ButtonLabel)
                 .StartWith(b.ButtonLabel))
            .Switch()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => UpdateBreadcrumbs())
            .DisposeWith(_disposables);

        // Created here because the SaveCommand subscription below calls Handle on it.
        _saveConfirmation = new Interaction<string, bool>();

        // Binds only organizations without DeleteFlag into AvailableOrganizations, updating on the
        // main thread.
        _organizationProvider.All.Connect()
            .Filter(o => !o.DeleteFlag)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _availableOrganizations)
            .DisposeMany()
            .Subscribe();

        // This count is taken without the DeleteFlag filter, so it becomes true once the provider
        // holds two or more organizations of any kind.
        _enableOrganizations = _organizationProvider.All.Connect().ToCollection()
            .Select(x => x.Count > 1)
            .ObserveOn(RxApp.MainThreadScheduler)
            .ToProperty(this, x => x.EnableOrganizations);

        // The view is considered editable if the user has management permissions
        this.WhenAnyValue(x => x.HasManagementPermissions)
            .Select(p => p)
            .ToProperty(this, x => x.IsEditable, out _isEditable);

        // Saving needs a label that is not null, empty or whitespace, plus management permissions.
        // For example, a label of "  " disables the command.
        var canSave = this.WhenAnyValue(x => x.ButtonConfiguration.ButtonLabel, x => x.HasManagementPermissions, 
            (label, hasPerms) => !string.IsNullOrWhiteSpace(label) && hasPerms);

        SaveCommand = ReactiveCommand.CreateFromTask<GenericSaveEventArgs>(async _ =>
        {
            // The provider's result becomes the command's output, which the subscription below
            // consumes.
            return await _buttonProvider.SaveButtonConfigurationAsync(ButtonConfiguration);
        }, canSave);

        // When the result carries a saved object, it replaces the configuration. This re-runs the
        // setter's style sync and, through the label pipeline, the breadcrumbs. SaveConfirmation
        // is then awaited with the localized "Saved" text.
        SaveCommand.Subscribe(async result =>
        {
            if (result != null && result.SavedObject != null)
            {
                // Update the ButtonConfiguration with the saved object
                ButtonConfiguration = result.SavedObject as Client.Entities.AssistanceButtonConfiguration;
                var savedString = ResourcesStringsLocale.ResourceManager.GetString("Saved", TranslationSourceLocalizator.Instance.CurrentCulture);
                await _saveConfirmation.Handle(savedString);
            }
        }).DisposeWith(_disposables);

        // Exceptions from the save task arrive here instead of being thrown. They are logged, and
        // no confirmation is raised.
        SaveCommand.ThrownExceptions.Subscribe(ex =>
        {
            this.Log().ErrorException("Error saving button configuration", ex);
        }).DisposeWith(_disposables);

        // Exposes SaveCommand as a single header button with a localized "Save" caption.
        HeaderCommands = new List<CommandWrapper>
        {
            new CommandWrapper
            {
                Content = ResourcesStringsLocale.ResourceManager.GetString("Save", TranslationSourceLocalizator.Instance.CurrentCulture),
                Command = SaveCommand
            }
        };
    }

    /// <summary>
    /// Builds a two-entry trail. The first entry is the button label when the configuration id is
    /// non-zero, or the localized new-button text when it is zero or there is no configuration. The
    /// second entry is _title. For example, id 7 with label "Help" gives ["Help", title], and a
    /// null label becomes "".
    /// </summary>
    private void UpdateBreadcrumbs()
    {
        // Determine display label (null-safe)
        string label = "";
        if (ButtonConfiguration != null && ButtonConfiguration.AssistanceButtonConfigurationId != 0)
            label = ButtonConfiguration.ButtonLabel ?? "";
        else
            label = ResourcesStringsLocale.ResourceManager.GetString("AssistanceButtonNewBreadcrumb", TranslationSourceLocalizator.Instance.CurrentCulture);

        Breadcrumbs = new List<string>
        {
            label,
            _title
        };
    }

    /// <summary>
    /// Fixed route segment used by the router for this view.
    /// </summary>
    public string UrlPathSegment => $"editassistancebuttongeneral";

    public IScreen HostScreen { get; protected set; }

    public string Title { get => _title; set => this.RaiseAndSetIfChanged(ref _title, value); }

    /// <summary>
    /// Ends the subscriptions that were added to _disposables.
    /// </summary>
    public void Dispose()
    {
        _disposables?.Dispose();
    }

}

/// <summary>
/// Pairs a style's integer value with its display text. The view model casts the integer to and
/// from AssistanceButtonStyle.
/// </summary>
public class ButtonStyleOption
{
    public int Value { get; set; }
    public string Display { get; set; }
}

/// <summary>
/// Pairs an incoming message support value with its display text for the options list.
/// </summary>
public class IncomingMessageSupportOption
{
    public Core.Enums.AssistanceButtonIncomingMessageSupport Value { get; set; }
    public string Display { get; set; }
}
