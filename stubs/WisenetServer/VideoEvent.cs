// Stand-in for a Wisenet WAVE video server: one generic event as the server recorded it.
using System;
using System.Collections.Generic;

namespace WisenetServer
{
    public class VideoEvent
    {
        public DateTime TimeUtc { get; set; }
        public string Source { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public List<string> CameraIds { get; set; }
    }
}
