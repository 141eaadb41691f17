using Sytaro.Communication.VideoIntegration;

namespace Integrations.Tests
{
    /// <summary>
    /// The video integration settings as the server would hand them to the factory.
    /// </summary>
    public class VideoConfiguration : IVideoIntegrationConfiguration
    {
        public bool VideoIntegrationEnabled { get; set; } = true;
        public int VideoIntegrationType { get; set; } = VideoIntegrationTypes.WisenetWave;
        public string VideoIntegrationHost { get; set; }
        public bool VideoIntegrationForceSslTrust { get; set; }
        public string VideoIntegrationUsername { get; set; } = "operator";
        public string VideoIntegrationPassword { get; set; } = "video-secret";

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(VideoIntegrationHost) && !string.IsNullOrEmpty(VideoIntegrationUsername);
        }
    }
}
