/*
 * Read-only settings that choose and reach the video integration: on or off, type code, host,
 * credentials, SSL trust flag and a validity check.
 */
namespace Sytaro.Communication.VideoIntegration
{
    public interface IVideoIntegrationConfiguration
    {
        bool VideoIntegrationEnabled { get; }
        int VideoIntegrationType { get; }
        string VideoIntegrationHost { get; }
        bool VideoIntegrationForceSslTrust { get; }
        string VideoIntegrationUsername { get; }
        string VideoIntegrationPassword { get; }
        bool IsValid();
    }
}
