/*
 * Wraps calls to the application configuration service so the client can read and save the Sytaro
 * configuration, read the system id, manage the digital ID logo and rename or remove custom field
 * JSON properties. Each synchronous method asks the service factory for a new client, runs one
 * call inside the base class's WithClient, and copies the answer out through a captured local.
 * Every Async variant just runs its synchronous twin on a thread-pool thread. Successful saves and
 * custom field changes push a signal on ApplicationConfigurationChanged so other parts of the
 * client can reload the configuration.
 */
namespace Sytaro.LandeLin.Providers
{
    using Sytaro.Client.Contracts;
    using Sytaro.Client.Entities;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.UI;

    using Splat;

    using System;
    using System.Reactive;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;

    /// <summary>
    /// Class is responsible for WCF services related to the operation of Sytaro
    /// </summary>
    public class SettingsProvider : BaseProvider, ISettingsProvider
    {
        private readonly IServiceFactory _serviceFactory;
        /// <summary>
        /// Carries no data; subscribers only learn that the configuration changed and must fetch it
        /// again themselves.
        /// </summary>
        private readonly Subject<Unit> _applicationConfigurationChanged = new Subject<Unit>();

        public IObservable<Unit> ApplicationConfigurationChanged => _applicationConfigurationChanged;

        public SettingsProvider(IServiceFactory serviceFactory = null)
            : base()
        {
            // A caller-supplied factory takes precedence; otherwise it is resolved from the Splat
            // service locator at construction time.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        private void NotifyApplicationConfigurationChanged()
        {
            // OnNext runs subscribers synchronously on the current thread, which for SaveAsync is
            // the thread-pool thread, before the save result is returned.
            _applicationConfigurationChanged.OnNext(Unit.Default);
        }

        public SytaroConfiguration GetApplicationConfiguration()
        {
            // Stays null if the callback never assigns it, so callers must handle a null
            // configuration.
            SytaroConfiguration configuration = null;

            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                configuration = client.GetApplicationConfiguration();
            });

            return configuration;
        }

        public Task<SytaroConfiguration> GetApplicationConfigurationAsync()
        {
            return Task.Run(() =>
            {
                return GetApplicationConfiguration();
            });
        }

        public Task<GenericSaveEventArgs> SaveAsync(SytaroConfiguration configuration)
        {
            return Task.Run(() =>
            {
                GenericSaveEventArgs eventArgs = null;

                WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
                {
                    // A null result is treated as a failed save: no event args are built and no
                    // change is announced.
                    var result = client.SaveConfiguration(configuration);
                    if (result != null)
                    {
                        eventArgs = new GenericSaveEventArgs(result, false);
                        NotifyApplicationConfigurationChanged();
                    }
                 });

                if (eventArgs == null)
                {
                    // Guarantees a non-null return, so callers can read the event args without a
                    // null check even when the service gave no result.
                    eventArgs = new GenericSaveEventArgs(null, false);
                }

                return eventArgs;
            });
        }


        public Task<Guid> GetSystemIdAsync()
        {
            return Task.Run(() =>
            {
                return GetSystemId();
            });
        }

        public Guid GetSystemId()
        {
            // Guid.Empty is returned whenever the callback does not assign an id.
            Guid systemId = Guid.Empty;

            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                systemId = client.GetSystemId();
            });

            return systemId;
        }

        public Task<Media> GetDigitalIdLogoAsync()
        {
            return Task.Run(() =>
            {
                return GetDigitalIdLogo();
            });
        }

        public Media GetDigitalIdLogo()
        {
            Media media = null;

            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                media = client.GetDigitalIdLogo();
            });

            return media;
        }

        public Task<Media> GetDigitalIdLogoResizedAsync(int width = 0, int height = 0)
        {
            return Task.Run(() =>
            {
                return GetDigitalIdLogoResized(width, height);
            });
        }

        /// <summary>
        /// Width and height are passed to the service unchanged, including their default of zero.
        /// </summary>
        public Media GetDigitalIdLogoResized(int width = 0, int height = 0)
        {
            Media media = null;

            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                media = client.GetDigitalIdLogoResized(width,height);
            });

            return media;
        }

        public Task<int> UpdateDigitalIdLogoAsync(Media media)
        {
            return Task.Run(() =>
            {
                return UpdateDigitalIdLogo(media);
            });
        }

        public int UpdateDigitalIdLogo(Media media)
        {
            // Zero is returned whenever the callback does not assign a media id.
            int mediaId= 0;

            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                mediaId = client.UpdateDigitalIdLogo(media);
            });

            return mediaId;
        }

        public Task DeleteDigitalIdLogoAsync()
        {
            return Task.Run(() =>
            {
                 DeleteDigitalIdLogo();
            });
        }

        public void DeleteDigitalIdLogo()
        {
            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                client.DeleteDigitalIdLogo();
            });
        }

        public Task<Sytaro.Core.Custom.CustomFieldJsonMutationResult> RenameCustomFieldJsonPropertyAsync(
            Sytaro.Core.Custom.CustomFieldJsonRenameRequest request)
        {
            return Task.Run(() => RenameCustomFieldJsonProperty(request));
        }

        public Sytaro.Core.Custom.CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(
            Sytaro.Core.Custom.CustomFieldJsonRenameRequest request)
        {
            Sytaro.Core.Custom.CustomFieldJsonMutationResult result = null;

            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                result = client.RenameCustomFieldJsonProperty(request);
            });

            // Listeners are told only when the service reports success; a failed or missing
            // response changes nothing for them.
            if (result != null && result.Success)
            {
                NotifyApplicationConfigurationChanged();
            }

            // A missing response is turned into a failure result, so callers always receive an
            // object whose Success they can test.
            return result ?? Sytaro.Core.Custom.CustomFieldJsonMutationResult.Fail("No response from server.");
        }

        public Task<Sytaro.Core.Custom.CustomFieldJsonMutationResult> RemoveCustomFieldJsonPropertyAsync(
            Sytaro.Core.Custom.CustomFieldJsonRemovePropertyRequest request)
        {
            return Task.Run(() => RemoveCustomFieldJsonProperty(request));
        }

        public Sytaro.Core.Custom.CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(
            Sytaro.Core.Custom.CustomFieldJsonRemovePropertyRequest request)
        {
            Sytaro.Core.Custom.CustomFieldJsonMutationResult result = null;

            WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), client =>
            {
                result = client.RemoveCustomFieldJsonProperty(request);
            });

            // Same rule as the rename path: only a successful removal raises the change signal.
            if (result != null && result.Success)
            {
                NotifyApplicationConfigurationChanged();
            }

            return result ?? Sytaro.Core.Custom.CustomFieldJsonMutationResult.Fail("No response from server.");
        }
    }
}
