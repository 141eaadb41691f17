using Sytaro.Client.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// SaveClientConfiguration defaults makeActive to true and delete to false, so passing only a
    /// configuration saves it as active. GetClientConfigurationsAsync returns an observable, not a
    /// Task, despite its suffix.
    /// </summary>
    public interface IClientConfigurationProvider
    {
        /// <summary>
        /// Attempts to save a new <see cref="ClientConfiguration"/> and sets it active. The client will close if successful.
        /// </summary>
        /// <param name="clientConfiguration">The <see cref="ClientConfiguration"/> to save to the client.</param>
        /// <param name="makeActive">If this is the <c>only</c> configuration, this flag is ignored as it will always be set active.</param>
        /// <returns></returns>
        Task<IEnumerable<ClientConfiguration>> SaveClientConfiguration(ClientConfiguration clientConfiguration, bool makeActive = true, bool delete = false);

        /// <summary>
        /// Gets a cached list of <see cref="ClientConfiguration"/> items.
        /// </summary>
        /// <returns></returns>
        IObservable<List<ClientConfiguration>> GetClientConfigurationsAsync();

        /// <summary>
        /// Returns a list of all <see cref="ClientConfiguration"/> read from the .config file.
        /// </summary>
        /// <returns></returns>
        List<ClientConfiguration> GetClientConfigurationFromAppConfig();

        /// <summary>
        /// Provides access to the active <see cref="ClientConfiguration"/>.
        /// </summary>
        ClientConfiguration ActiveConfiguration { get; set; }
    }
}
