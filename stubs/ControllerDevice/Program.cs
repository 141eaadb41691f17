// Stand-in for a door controller, as a console program:
//   mono ControllerDevice.exe [--server tcp://127.0.0.1:8031 | --beacon 8032] [--guid GUID] [--key controller-key.xml]
//       [--host 127.0.0.1] [--port 0] [--firmware 1.9.4] [--hardware 1.0] [--hears AA:BB:CC:DD:EE:FF=-60 ...]
// With --beacon it checks in on the server's beacon port until an operator allows it, and then uses the
// controller port the server sends.
// The key file keeps the controller's RSA key pair (made on the first run), so the server knows it
// again. Until an operator trusts the controller (it appears in the server's pending list), it asks
// again every 5 s; then it pings and prints each command the server sends, until Ctrl+C.
// Each --hears names a Bluetooth address it hears and the RSSI (dBm), reported after each scan.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace ControllerDevice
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

            var keyFile = Option("--key", "controller-key.xml");
            var key = new RSACryptoServiceProvider(2048);
            if (File.Exists(keyFile))
                key.FromXmlString(File.ReadAllText(keyFile));
            else
                File.WriteAllText(keyFile, key.ToXmlString(true));
            // Without --guid the controller's id follows from its key, so it stays the same across runs.
            var keyHash = SHA256.Create().ComputeHash(key.ExportParameters(false).Modulus);
            Array.Resize(ref keyHash, 16);
            var guid = Guid.Parse(Option("--guid", new Guid(keyHash).ToString()));

            using (var controller = new DoorController(Option("--server", "tcp://127.0.0.1:8031"), guid, key, Option("--host", "127.0.0.1"), int.Parse(Option("--port", "0"))))
            {
                controller.CommandReceived += c => Console.WriteLine($"{DateTime.Now:T} command: {c}");
                controller.ScanResultsReported += r => Console.WriteLine($"{DateTime.Now:T} scan results reported: {r}");
                for (var i = 0; i + 1 < args.Length; i++)
                {
                    if (args[i] != "--hears")
                        continue;
                    var heard = args[i + 1].Split('=');
                    controller.Hear(heard[0], int.Parse(heard[1]));
                }
                controller.Start();
                Console.WriteLine($"Controller {guid} answering on {controller.Host}:{controller.Port}");
                Console.WriteLine("Key fingerprint: " + BitConverter.ToString(controller.PublicKey.Fingerprint.ToByteArray()).Replace("-", ""));
                var beaconPort = Option("--beacon", null);
                if (beaconPort != null)
                {
                    Console.WriteLine($"Checking in on beacon port {beaconPort} until allowed");
                    var acs = controller.FindServer(int.Parse(beaconPort));
                    Console.WriteLine($"Server at {acs.Ip}:{acs.Port}");
                }
                while (!controller.Connect())
                {
                    Console.WriteLine("Not trusted yet; asking again in 5 s");
                    Thread.Sleep(5000);
                }
                controller.GetAcsTime();
                controller.SetVersions(Option("--firmware", "1.9.4"), Option("--hardware", "1.0"));
                controller.StartPinging();
                controller.RequestSync();
                Console.WriteLine("Connected; Ctrl+C stops");
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
