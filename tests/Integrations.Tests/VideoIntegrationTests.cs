using Sytaro.Communication.VideoIntegration;
using Sytaro.Core.Enums;
using System;
using System.Linq;
using WisenetServer;
using Xunit;

namespace Integrations.Tests
{
    /// <summary>
    /// The video integration (021) against the Wisenet stand-in on loopback.
    /// </summary>
    public class VideoIntegrationTests : IDisposable
    {
        private static readonly byte[] FrontPicture = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };

        private readonly VideoServer _server;
        private readonly VideoConfiguration _config;

        public VideoIntegrationTests()
        {
            var prefix = Loopback.FreePrefix();
            _server = new VideoServer(prefix, "operator", "video-secret", TimeSpan.FromHours(1));
            _server.AddCamera(new Camera { Id = "cam-front", Name = "Front door", Status = "Online", Image = FrontPicture, ImageContentType = "image/png" });
            _server.AddCamera(new Camera { Id = "cam-yard", Name = "Yard", Status = "Offline" });
            _server.Start();
            _config = new VideoConfiguration { VideoIntegrationHost = prefix };
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public void CamerasEventsAndThumbnailsGoThroughTheFactory()
        {
            var video = new VideoIntegrationApiServiceFactory(_config).GetApiService();

            var cameras = video.GetCameras().ToList();
            Assert.Equal(new[] { "cam-front", "cam-yard" }, cameras.Select(x => x.ViCameraId));
            Assert.Equal("Front door", cameras[0].Name);

            var eventTime = new DateTime(2024, 5, 6, 7, 8, 9, 250, DateTimeKind.Utc);
            Assert.True(video.PostGenericEvent(eventTime, "Main entrance", EventCodeType.VALID_ACCESS, "Access granted", true, new[] { "cam-front" }, "asmith"));
            var posted = Assert.Single(_server.Events);
            Assert.Equal(eventTime.AddSeconds(-3), posted.TimeUtc);
            Assert.Equal("Main entrance", posted.Source);
            Assert.Equal("VALID_ACCESS - Access granted - asmith", posted.Caption);
            Assert.Equal(new[] { "cam-front" }, posted.CameraIds);

            var thumbnail = video.GetCameraThumbnail("cam-front");
            Assert.Equal(FrontPicture, thumbnail.Content);
            Assert.Equal(FileType.PNG, thumbnail.FileType);
            Assert.Equal(MediaType.IMAGE, thumbnail.MediaType);

            // A camera without a picture gives the 1x1 placeholder GIF.
            Assert.Equal(FileType.GIF, video.GetCameraThumbnail("cam-yard").FileType);
        }

        [Fact]
        public void EndedSessionIsLoggedInAgain()
        {
            var video = new WisenetVideoIntegrationApiService(_config);
            Assert.Equal(2, video.GetCameras().Count());
            _server.EndSessions();
            Assert.Equal(2, video.GetCameras().Count());
        }

        [Fact]
        public void WrongPasswordOrUnreachableServerIsReported()
        {
            _config.VideoIntegrationPassword = "wrong";
            var refused = new WisenetVideoIntegrationApiService(_config);
            Assert.True(refused.CanPing());
            Assert.False(refused.CanAuthenticate());
            Assert.Null(refused.GetCameras());

            var unreachable = new WisenetVideoIntegrationApiService(new VideoConfiguration { VideoIntegrationHost = Loopback.FreePrefix() });
            Assert.False(unreachable.CanPing());
            Assert.False(unreachable.PostGenericEvent(DateTime.UtcNow, "Main entrance", EventCodeType.VALID_ACCESS, "Access granted", true));
        }

        [Fact]
        public void AConfigurationWithoutUserNameCannotAuthenticate()
        {
            _config.VideoIntegrationUsername = "";
            var incomplete = new WisenetVideoIntegrationApiService(_config);

            Assert.True(incomplete.CanPing());
            Assert.False(incomplete.CanAuthenticate());
        }
    }
}
