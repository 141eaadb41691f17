/*
 * Hands callers the video integration service to use; VideoIntegrationApiServiceFactory chooses it
 * from configuration.
 */
namespace Sytaro.Communication.VideoIntegration
{
    public interface IVideoIntegrationApiServiceFactory
    {
        IVideoIntegrationApiService GetApiService();
    }
}
