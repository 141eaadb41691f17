// Stand-in for a mobile programming device (a device that cannot be had here). It speaks the
// mobile-device protocol of Sytaro.Communication.Common.Server.MPDCommandManagerBase with the
// connection data the client shows as a QR code (AcsMpdQrInfo: host, port, com code, key code):
// each command is a Command stamped with the device id and its time, encrypted under the key code,
// sent in an AcsMpdCommandPackage as one request frame over a NetMQ RequestSocket to host:port; the
// reply frame holds the AcsMpdResponsePackage (MessageHelper-packed) with the Response under the same
// key. Away from the site's network (UseProxy) the same package goes through the cloud proxy
// instead: to the first proxy (NamingConvention with a Preferred number put in) whose ping says the
// installation (ProxyInstallationId) exists, as a Request whose Reply carries the reply frame.
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Google.Protobuf;
using Models.AcsMpd;
using Models.Shared;
using NetMQ;
using NetMQ.Sockets;
using Newtonsoft.Json;
using Sytaro.Communication.CloudServerProxy.Models;
using Sytaro.Communication.Common;
using DateTime = System.DateTime;

namespace MobileProgrammingDevice
{
    public class ProgrammingDevice
    {
        private static readonly TimeSpan ReplyTimeout = TimeSpan.FromSeconds(30);

        public ProgrammingDevice(AcsMpdQrInfo connection, Guid mpdId)
        {
            Connection = connection;
            MpdId = mpdId;
        }

        /// <summary>
        /// Reads the connection data from the QR code's text (Base64 of the AcsMpdQrInfo bytes).
        /// </summary>
        public static AcsMpdQrInfo ReadQrCode(string text)
        {
            return AcsMpdQrInfo.Parser.ParseFrom(Convert.FromBase64String(text));
        }

        public AcsMpdQrInfo Connection { get; }
        public Guid MpdId { get; }

        /// <summary>
        /// How far the device's clock is off the server's; GetAcsTime sets it.
        /// </summary>
        public TimeSpan ClockOffset { get; set; }

        public DateTime Now => DateTime.UtcNow + ClockOffset;

        /// <summary>
        /// Sends through the cloud proxy rather than to host and port.
        /// </summary>
        public bool UseProxy { get; set; }

        /// <summary>
        /// Asks the server for its time and sets the device's clock by it.
        /// </summary>
        public DateTime GetAcsTime()
        {
            var time = DateHelper.GetDateTimeFromMillis(Send(new Command { GetAcsTimeCommand = new GetAcsTimeCommand() }).GetAcsTimeResponse.Time);
            ClockOffset = time - DateTime.UtcNow;
            return time;
        }

        public GetSupportAndClaimsResponse GetSupportAndClaims()
        {
            return Send(new Command { GetSupportAndClaimsCommand = new GetSupportAndClaimsCommand() }).GetSupportAndClaimsResponse;
        }

        public GetAllLiteUsersResponse GetAllLiteUsers(int skip, int take, string nameFilter = "")
        {
            return Send(new Command { GetAllLiteUsersCommand = new GetAllLiteUsersCommand { Skip = skip, Take = take, NameFilter = nameFilter ?? "" } }).GetAllLiteUsersResponse;
        }

        /// <summary>
        /// Sends a remote door command; returns the message id to follow it by, or null when the
        /// server did not take it.
        /// </summary>
        public string SendRemoteDoorCommand(int doorId, RemoteDoorCommandAction action)
        {
            var messageUuid = Guid.NewGuid().ToString();
            var response = Send(new Command { RemoteDoorCommand = new RemoteDoorCommand { DoorId = doorId, Action = action, MessageUuid = messageUuid } }).RemoteDoorResponse;
            return response.Success ? messageUuid : null;
        }

        public RemoteDoorCommandStatus GetRemoteDoorCommandStatus(string messageUuid)
        {
            return Send(new Command { GetRemoteDoorCommandStatusCommand = new GetRemoteDoorCommandStatusCommand { MessageUuid = messageUuid } })
                .GetRemoteDoorCommandStatusResponse.RemoteDoorCommandStatus;
        }

        public MpdDoorStateNotification GetDoorState(int doorId)
        {
            return Send(new Command { GetDoorStateCommand = new GetDoorStateCommand { DoorId = doorId } }).GetDoorStateResponse.DoorStateNotification;
        }

        /// <summary>
        /// Sends one command; throws MpdCommandException when the server refuses it.
        /// </summary>
        public Response Send(Command command)
        {
            command.MpdId = GuidHelper.GetUuidByteStringFromGuid(MpdId);
            command.Time = DateHelper.GetMillisFromEpochUlong(Now);
            var package = new AcsMpdCommandPackage
            {
                MpdId = command.MpdId,
                ComCode = Connection.ComCode,
                EncryptedCommand = ByteString.CopyFrom(Cryptography.Encrypt(command.ToByteArray(), Connection.KeyCode))
            };
            var reply = AcsMpdResponsePackage.Parser.ParseFrom(MessageHelper.UnpackMessage(Request(package.ToByteArray())));
            if (reply.CommandStatus != CommandStatus.Success)
                throw new MpdCommandException(reply.CommandStatus);
            return Response.Parser.ParseFrom(Cryptography.Decrypt(reply.EncryptedResponse.ToByteArray(), Connection.KeyCode));
        }

        private byte[] Request(byte[] package)
        {
            if (UseProxy)
                return RequestThroughProxy(package);
            var address = $"tcp://{Connection.Host}:{Connection.Port}";
            using (var socket = new RequestSocket())
            {
                socket.Options.Linger = TimeSpan.Zero;
                socket.Connect(address);
                socket.SendFrame(package);
                if (!socket.TryReceiveFrameBytes(ReplyTimeout, out var bytes))
                    throw new TimeoutException("The server did not answer at " + address);
                return bytes;
            }
        }

        private byte[] RequestThroughProxy(byte[] package)
        {
            using (var http = new HttpClient())
            {
                T Post<T>(string url, object body)
                {
                    var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    using (var response = http.PostAsync(url, content).Result)
                    {
                        if (!response.IsSuccessStatusCode)
                            throw new TimeoutException($"The cloud proxy answered {response.StatusCode} at {url}");
                        return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
                    }
                }

                var numbers = Connection.Preferred.Any() ? Connection.Preferred.ToArray() : new[] { 0 };
                foreach (var proxy in numbers.Select(n => string.Format(Connection.NamingConvention, n)).Select(p => p.EndsWith("/") ? p : p + "/"))
                {
                    if (Post<PingReply>(proxy + "ping", new PingRequest { InstallationId = Connection.ProxyInstallationId }).Exists)
                        return Post<Reply>(proxy + "requests", new Request { InstallationId = Connection.ProxyInstallationId, Message = package }).Message;
                }
                throw new InvalidOperationException($"No cloud proxy knows installation {Connection.ProxyInstallationId}.");
            }
        }
    }
}
