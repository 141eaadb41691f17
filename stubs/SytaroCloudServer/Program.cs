// Stand-in for the Sytaro cloud service, as a console program:
//   mono SytaroCloudServer.exe [--prefix http://127.0.0.1:5081/] [--token-minutes 60] --account ACSID:TOKEN ...
// Serves until stopped (Ctrl+C).
using System;
using System.Collections.Generic;
using System.Threading;

namespace SytaroCloudServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = "http://127.0.0.1:5081/";
            var tokenMinutes = 60.0;
            var accounts = new List<string[]>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--prefix": prefix = args[i + 1]; break;
                    case "--token-minutes": tokenMinutes = double.Parse(args[i + 1]); break;
                    case "--account": accounts.Add(args[i + 1].Split(new[] { ':' }, 2)); break;
                }
            }
            var server = new CloudServer(prefix, TimeSpan.FromMinutes(tokenMinutes));
            foreach (var account in accounts)
                server.AddAccount(account[0], account[1]);
            server.Start();
            Console.WriteLine($"Sytaro cloud stand-in listening on {prefix}");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Dispose();
        }
    }
}
