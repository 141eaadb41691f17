/*
 * Camera id and display name, as returned by GetCameras.
 */
namespace Sytaro.Communication.VideoIntegration.Models
{
    public class ViCamera
    {
        public string ViCameraId { get; set; }
        public string Name { get; set; }
    }
}
