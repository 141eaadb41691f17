using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Cryptography;
using ControllerDevice;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Communication.Server;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The server's controller communication started as the program starts it (ServerCommuncationManager on free
    /// ports, with the controller certificate in the store), and a controller stand-in that an operator trusted,
    /// connected and pinging, with firmware that can restart, hearing one offline door's Bluetooth address. The
    /// manager is one a process and starts once (Start does nothing after Stop), so the test classes that take this
    /// fixture share one start; the sections' fixture stops it at the end.
    /// </summary>
    public sealed class ControllerDeviceFixture
    {
        public const string DoorAddress = "C0:FF:EE:00:21:01";
        public const int DoorRssi = -60;

        private static ServerCommuncationManager _server;

        public ControllerDeviceFixture(SectionsFixture sections)
        {
            if (_server != null)
                return;
            // The sections' server (its container and database) comes first.
            _server = SectionsFixture.AsServer(() =>
            {
                if (CertificateManager.GetServerCertificate(ServerCommuncationManager.CONTROLLER_CERTIFICATE_NAME) == null)
                    CertificateManager.GetOrCreateServerCertificate(ServerCommuncationManager.CONTROLLER_CERTIFICATE_NAME, new InteractiveGetServerCertificateHandler());
                var server = ServerCommuncationManager.Instance;
                AttributedModelServices.ComposeParts(ObjectBase.Container, server);
                server.MPDPort = SectionsFixture.FreePort();
                server.ControllerPort = SectionsFixture.FreePort();
                server.ControllerBeaconPort = SectionsFixture.FreePort();
                server.Start();

                var doors = SectionsFixture.Server<IDoorService>();
                _door = doors.UpdateDoor(new Door { Name = "Archive lock", LockType = LockType.Mortise, DoorType = DoorType.Offline });
                doors.UpdateBluetoothAddresses(_door.DoorId, new[] { DoorAddress });

                _device = new DoorController("tcp://127.0.0.1:" + server.ControllerPort, Guid.NewGuid(), new RSACryptoServiceProvider(2048));
                _device.Hear(DoorAddress, DoorRssi);
                _device.Start();
                Assert.False(_device.Connect());
                // An operator takes the controller from the pending list and trusts it.
                var controllers = new ControllerManager();
                Controller pending = null;
                Eventually.True(() => (pending = controllers.GetPendingControllers().SingleOrDefault(x => x.ControllerGuid == _device.ControllerGuid)) != null, "the controller is pending").Wait();
                pending.Name = "Archive controller";
                pending.IsTrusted = true;
                _controller = controllers.UpdateController(pending);
                Assert.True(_device.Connect());
                _device.SetVersions("1.11.3", "1.0");
                _device.StartPinging();
                _device.RequestSync();
                return server;
            });
        }

        public DoorController Device => _device;

        public Controller Controller => _controller;

        public Door Door => _door;

        private static DoorController _device;
        private static Controller _controller;
        private static Door _door;

        public static void Stop()
        {
            _device?.Dispose();
            _server?.Stop();
        }
    }
}
