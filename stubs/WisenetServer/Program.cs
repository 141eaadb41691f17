// Stand-in for a Wisenet WAVE video server, as a console program:
//   mono WisenetServer.exe [--prefix http://127.0.0.1:7001/] --user NAME --password SECRET
//       [--session-minutes 60] --camera ID:NAME:PICTURE.jpg ...
// Serves until stopped (Ctrl+C); prints each event it receives.
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace WisenetServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Option(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }

            var prefix = Option("--prefix", "http://127.0.0.1:7001/");
            var server = new VideoServer(prefix, Option("--user", "admin"), Option("--password", ""),
                TimeSpan.FromMinutes(double.Parse(Option("--session-minutes", "60"))));
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] != "--camera")
                    continue;
                var camera = args[i + 1].Split(new[] { ':' }, 3);
                server.AddCamera(new Camera
                {
                    Id = camera[0],
                    Name = camera[1],
                    Status = "Online",
                    Image = File.ReadAllBytes(camera[2]),
                    ImageContentType = camera[2].EndsWith(".png") ? "image/png" : camera[2].EndsWith(".gif") ? "image/gif" : "image/jpeg",
                });
            }
            server.Start();
            Console.WriteLine($"Wisenet stand-in listening on {prefix}");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            var printed = 0;
            while (!stop.WaitOne(1000))
            {
                var events = server.Events;
                foreach (var videoEvent in events.Skip(printed))
                    Console.WriteLine($"{videoEvent.TimeUtc:u} {videoEvent.Source}: {videoEvent.Caption} [{string.Join(",", videoEvent.CameraIds)}]");
                printed = events.Count;
            }
            server.Dispose();
        }
    }
}
