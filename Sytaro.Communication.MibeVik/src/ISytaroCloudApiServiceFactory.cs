/*
 * Declares a factory that returns an ISytaroCloudApiService for a given configuration getter.
 */
namespace Sytaro.Communication.MibeVik
{
    public interface ISytaroCloudApiServiceFactory
    {
        ISytaroCloudApiService GetApiService(ISytaroCloudConfigGetter configGetter);
    }
}
