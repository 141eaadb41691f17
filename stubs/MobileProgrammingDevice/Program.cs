// Stand-in for a mobile programming device, as a console program:
//   mono MobileProgrammingDevice.exe --qr QRTEXT [--mpd-id GUID] COMMAND
//   mono MobileProgrammingDevice.exe --host 127.0.0.1 --port 8010 --com-code CODE --key-code KEY [--mpd-id GUID] COMMAND
// --proxy sends through the cloud proxy the QR code names instead of to host and port.
// QRTEXT is the text of the QR code the client shows for the device. COMMAND is one of
//   time | claims | users [NAME] | door DOORID QuickUnlock|Toggle|Lockdown|CancelLockdown | status MESSAGEID | state DOORID
// The server binds the device id the first time it hears from the device; keep passing the same one.
using System;
using System.Linq;
using Models.AcsMpd;

namespace MobileProgrammingDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Option(string name, string fallback)
            {
                var i = Array.IndexOf(args, name);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;
            }

            var qr = Option("--qr", null);
            var connection = qr != null ? ProgrammingDevice.ReadQrCode(qr) : new AcsMpdQrInfo
            {
                Host = Option("--host", "127.0.0.1"),
                Port = int.Parse(Option("--port", "8010")),
                ComCode = Option("--com-code", ""),
                KeyCode = Option("--key-code", "")
            };
            var device = new ProgrammingDevice(connection, Guid.Parse(Option("--mpd-id", "0b5f1d9e-5a3c-4c53-9d0e-6b1f3c2a7e41")))
            {
                UseProxy = args.Contains("--proxy")
            };
            var optionNames = new[] { "--qr", "--host", "--port", "--com-code", "--key-code", "--mpd-id" };
            var words = args.Where((a, i) => !optionNames.Contains(a) && a != "--proxy" && (i == 0 || !optionNames.Contains(args[i - 1]))).ToArray();
            try
            {
                device.GetAcsTime();
                switch (words.FirstOrDefault())
                {
                    case "time":
                        Console.WriteLine(device.Now.ToString("o"));
                        break;
                    case "claims":
                        Console.WriteLine(device.GetSupportAndClaims());
                        break;
                    case "users":
                        foreach (var user in device.GetAllLiteUsers(0, 100, words.ElementAtOrDefault(1)).LiteUsers)
                            Console.WriteLine($"{user.UserId}\t{user.Name}\t{user.Email}");
                        break;
                    case "door":
                        var action = (RemoteDoorCommandAction)Enum.Parse(typeof(RemoteDoorCommandAction), words[2]);
                        Console.WriteLine(device.SendRemoteDoorCommand(int.Parse(words[1]), action) ?? "refused");
                        break;
                    case "status":
                        Console.WriteLine(device.GetRemoteDoorCommandStatus(words[1]));
                        break;
                    case "state":
                        Console.WriteLine(device.GetDoorState(int.Parse(words[1])));
                        break;
                    default:
                        Console.Error.WriteLine("commands: time | claims | users [NAME] | door DOORID ACTION | status MESSAGEID | state DOORID");
                        return 2;
                }
                return 0;
            }
            catch (MpdCommandException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
