/*
 * Picks and builds the video integration service once from configuration and caches it in a static
 * field shared by every factory instance. On that first call it checks ping and then
 * authentication, logs the settings with masked credentials plus the check results, and logs hints
 * when a check fails. Later calls return the cached service without reading the configuration
 * again.
 */
using Sytaro.Communication.Common;
using Sytaro.Communication.Logging;
using System.ComponentModel.Composition;

namespace Sytaro.Communication.VideoIntegration
{
    [Export(typeof(IVideoIntegrationApiServiceFactory))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoIntegrationApiServiceFactory : IVideoIntegrationApiServiceFactory, ILoggable
    {
        private IVideoIntegrationConfiguration _viConfig;
        /// <summary>
        /// Static, so the first GetApiService call anywhere in the process fixes the service;
        /// configuration changed after that has no effect.
        /// </summary>
        private static IVideoIntegrationApiService instance;

        [ImportingConstructor]
        public VideoIntegrationApiServiceFactory(
            [Import] IVideoIntegrationConfiguration viConfig = null
        )
        {
            _viConfig = viConfig ?? _viConfig;
        }

        public IVideoIntegrationApiService GetApiService()
        {
            if (instance == null)
            {
                if (_viConfig.VideoIntegrationEnabled)
                {
                    switch (_viConfig.VideoIntegrationType)
                    {
                        case VideoIntegrationTypes.Mock:
                            instance = new MockVideoIntegrationApiService(_viConfig);
                            break;
                        case VideoIntegrationTypes.WisenetWave:
                            instance = new WisenetVideoIntegrationApiService(_viConfig);
                            break;
                        // Any type code other than the two constants, such as 7, also gets the
                        // Wisenet service.
                        default:
                            instance = new WisenetVideoIntegrationApiService(_viConfig);
                            break;
                    }
                }
                else
                {
                    instance = new DisabledVideoIntegrationApiService();
                }

                var canPing = instance.CanPing();
                // Authentication is tried only when ping succeeds; otherwise canAuth stays false.
                var canAuth = canPing && instance.CanAuthenticate();

                if (_viConfig.VideoIntegrationEnabled)
                {
                    var vitypeName = VideoIntegrationTypes.GetNameOfType(_viConfig.VideoIntegrationType);
                    // Ping and authentication results are printed only when the configuration is
                    // valid; otherwise the log says it is not valid.
                    this.Log(new LogEntry(LoggingEventType.Information, $@"
    Video Integration Configured
        type: {vitypeName}
        host: {_viConfig.VideoIntegrationHost}
        username: {GetStars(_viConfig.VideoIntegrationUsername.Length)}
        password: {GetStars(_viConfig.VideoIntegrationPassword.Length)}
        force ssl trust: {_viConfig.VideoIntegrationForceSslTrust}" +
        (_viConfig.IsValid() ?
        $@"
        can ping: {canPing}
        can authenticate: {canAuth}" : $@"
        config is not valid!") + "\r\n"));
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Information, "\n    Video Integration Disabled\r\n"));
                }

                if (!canPing)
                    this.Log(new LogEntry(LoggingEventType.Information, "If you are getting an error while pinging and it is because of SSL trust, you can force trust by setting the \"videointegrationforcessltrust\" setting to \"true\" in the App.config" + "\r\n"));
                // Ping worked but login did not, which points at the credentials.
                if (canPing && !canAuth)
                    this.Log(new LogEntry(LoggingEventType.Information, "Please double check your video integration username and password are valid in the App.config" + "\r\n"));
            }
            return instance;
        }

        /// <summary>
        /// Gives one asterisk per character, so a 5-character password logs as "*****" and only its
        /// length shows.
        /// </summary>
        private string GetStars(int length)
        {
            return "".PadRight(length, '*');
        }
    }
}
