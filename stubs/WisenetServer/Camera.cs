// Stand-in for a Wisenet WAVE video server: a camera and the picture it currently shows.
namespace WisenetServer
{
    public class Camera
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public byte[] Image { get; set; }
        public string ImageContentType { get; set; }
    }
}
