/*
 * Plain holder for a camera's id, name and status text.
 */
namespace Sytaro.Communication.VideoIntegration
{
    public class WisenetCamera
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
    }
}
