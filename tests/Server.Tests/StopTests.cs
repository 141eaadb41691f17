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
        /// B runs the given T-SQL BACKUP DATABASE through the configured provider: PostgreSQL refuses it, the failure
        /// is logged (the given T-SQL stays).
        /// </summary>
        [Fact]
        public void BRunsTheDatabaseBackupWhichPostgreSqlRefuses()
        {
            using (var server = new ServerProcess())
            {
                server.WaitForStartup();

                server.Press('b');

                server.WaitForLine("syntax error at or near \"BACKUP\"");
            }
        }
    }
}
