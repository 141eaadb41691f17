/*
 * Exposes editable client connection settings: host, identity authority URL, client secret, secure
 * and unsecured service ports, and a Base64 root certificate. It also holds the whole
 * ClientConfiguration and has commands to load a configuration file and to save.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IClientConfigurationViewModel : IRoutableViewModel
    {
        string Host { get; set; }
        string IdentityAuthorityUrl { get; set; }
        string IdentityClientSecret { get; set; }
        /// <summary>
        /// Takes a ClientConfiguration to edit, the same type that the ClientConfiguration property
        /// holds and LoadClientConfigurationFile yields.
        /// </summary>
        void EditConfiguration(ClientConfiguration editConfiguration);
        int ServiceSecurePort { get; set; }
        int ServiceUnsecuredPort { get; set; }
        string Base64EncodedRootCertificate { get; set; }
        ClientConfiguration ClientConfiguration { get; set; }
        bool ShowRootCert { get; set; }
        ReactiveCommand<Unit, ClientConfiguration> LoadClientConfigurationFile { get; set; }
        /// <summary>
        /// Reports the save outcome as a bool.
        /// </summary>
        ReactiveCommand<Unit, bool> SaveConfiguration { get; set; }
        string LoadConfigFileName { get; set; }
    }
}
