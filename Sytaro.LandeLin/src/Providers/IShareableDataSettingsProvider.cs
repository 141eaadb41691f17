/*
 * Declares reading and updating shareable data settings, reading the catalog as a list, and
 * sharing now by a list of request id strings, which returns a ShareableDataShareResult.
 */
using Sytaro.Client.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IShareableDataSettingsProvider
    {
        Task<ShareableDataSettings> GetShareableDataSettingsAsync();

        Task<ShareableDataSettings> UpdateShareableDataSettingsAsync(ShareableDataSettings settings);

        Task<List<ShareableDataCatalogItem>> GetShareableDataCatalogAsync();

        Task<ShareableDataShareResult> ShareShareableDataNowAsync(IList<string> requestIds);
    }
}
