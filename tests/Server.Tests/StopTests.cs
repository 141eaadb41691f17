using System;
using System.Security.Cryptography;
using ControllerDevice;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The keys that end the server program, each on a server of its own.
    /// </summary>
    public class StopTests
    {
        [Fact]
        public void XStopsTheServerAndQuits()
        {
            using (var server = new ServerProcess())
            {
                server.WaitForStartup();

                server.Press('x');

                Assert.True(server.Process.WaitForExit(30000));
                Assert.Equal(0, server.Process.ExitCode);
                server.WaitForLine("Exiting");
            }
        }

        /// <summary>
        /// A server started again after X reads the controller certificate back from the store (made by the first
        /// start or earlier): its key signs the beacon and answers a controller's key exchange.
        /// </summary>
        [Fact]
        public void AServerStartedAgainAfterXAnswersAControllersKeyExchange()
        {
            using (var first = new ServerProcess())
                first.WaitForStartup();

            using (var server = new ServerProcess())
            using (var device = new DoorController("tcp://127.0.0.1:" + server.ControllerPort, Guid.NewGuid(), new RSACryptoServiceProvider(2048)))
            {
                server.WaitForStartup();
                server.WaitForLine("Beacon server listening on:");

                device.Start();
                Assert.False(device.Connect());
            }
        }

        /// <summary>
        /// B runs the server's T-SQL BACKUP DATABASE through the configured provider: PostgreSQL refuses it, the
        /// failure is logged and the server goes on until X.
        /// </summary>
        [Fact]
        public void BRunsTheDatabaseBackupWhichPostgreSqlRefuses()
        {
            using (var server = new ServerProcess())
            {
                server.WaitForStartup();

                server.Press('b');

                server.WaitForLine("syntax error at or near \"BACKUP\"");

                server.Press('x');

                Assert.True(server.Process.WaitForExit(30000));
                Assert.Equal(0, server.Process.ExitCode);
            }
        }
    }
}
