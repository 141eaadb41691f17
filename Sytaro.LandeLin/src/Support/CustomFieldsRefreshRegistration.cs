using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.Support
{
    /// <summary>
    /// Keeps the custom fields of an edited entity in step with the custom field definitions: whenever the
    /// application configuration changes, the entity's fields are rebuilt from the current definitions of its
    /// type, keeping the values of fields whose definition is still there.
    /// </summary>
    public static class CustomFieldsRefreshRegistration
    {
        /// <summary>
        /// Refreshes the entity that <paramref name="getEntity"/> returns for as long as <paramref name="owner"/>
        /// is alive; <paramref name="viewModel"/> names the screen in the log.
        /// </summary>
        public static void Register(ReactiveObject owner, IRoutableViewModel viewModel, ISettingsProvider settingsProvider, Func<ICustomFields> getEntity)
        {
            if (settingsProvider is null)
            {
                return;
            }

            var ownerReference = new WeakReference(owner);
            IDisposable subscription = null;
            subscription = settingsProvider.ApplicationConfigurationChanged
                .SelectMany(_ => settingsProvider.GetApplicationConfigurationAsync())
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(
                    configuration =>
                    {
                        if (!ownerReference.IsAlive)
                        {
                            subscription?.Dispose();
                            return;
                        }

                        var entity = getEntity();
                        if (entity != null && configuration?.CustomFieldSettings != null)
                        {
                            Refresh(entity, configuration.CustomFieldSettings);
                        }
                    },
                    ex => LogHost.Default.Error(ex, $"Custom fields of {viewModel?.UrlPathSegment} could not be refreshed."));
        }

        private static void Refresh(ICustomFields entity, CustomFieldSettings settings)
        {
            var definitions = DefinitionsFor(entity, settings);
            if (definitions is null)
            {
                return;
            }

            var current = (entity.CustomFields ?? new ObservableCollection<CustomField>())
                .Where(f => f.Definition?.PropertyName != null)
                .GroupBy(f => f.Definition.PropertyName)
                .ToDictionary(g => g.Key, g => g.First());
            entity.CustomFields = new ObservableCollection<CustomField>(definitions.Select(definition =>
                current.TryGetValue(definition.PropertyName ?? string.Empty, out var field)
                    ? new CustomField { Definition = definition, IsDefault = field.IsDefault, Value = field.Value }
                    : new CustomField { Definition = definition, IsDefault = true, Value = definition.DefaultValue }));
        }

        private static IEnumerable<CustomFieldDefinition> DefinitionsFor(ICustomFields entity, CustomFieldSettings settings)
        {
            switch (entity)
            {
                case User _:
                    return settings.CustomUserFieldsEnabled ? settings.CustomUserFieldDefinitions : Enumerable.Empty<CustomFieldDefinition>();
                case UserGroup _:
                    return settings.CustomUserGroupFieldsEnabled ? settings.CustomUserGroupFieldDefinitions : Enumerable.Empty<CustomFieldDefinition>();
                case DoorGroup _:
                    return settings.CustomDoorGroupFieldsEnabled ? settings.CustomDoorGroupFieldDefinitions : Enumerable.Empty<CustomFieldDefinition>();
                default:
                    return null;
            }
        }
    }
}
