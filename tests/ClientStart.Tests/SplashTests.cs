using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Managers;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace ClientStart.Tests
{
    /// <summary>
    /// The splash asks the server's status service (over WCF, as the client's registrations build its client) and
    /// gives way to the login once the server is up.
    /// </summary>
    [Collection("Client")]
    public class SplashTests
    {
        private readonly ClientFixture _fixture;

        public SplashTests(ClientFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task ServerThatIsUp_SendsTheShellToTheLogin()
        {
            ServerStatusManager.ServerStatusType = ServerStatusType.INITIALIZED;
            ServerStatusManager.Exception = null;
            var splash = new SplashViewModel(_fixture.Bootstrapper.Shell);

            await splash.GetServerStatusCommand.Execute();

            Assert.True(splash.StartupComplete);
            Assert.False(splash.ServerHasError);
            Assert.IsType<LoginViewModel>(await _fixture.Bootstrapper.Shell.Router.CurrentViewModel.FirstAsync());
        }

        [Fact]
        public async Task ServerThatFailedToStart_KeepsTheSplashWithTheServersError()
        {
            ServerStatusManager.ServerStatusType = ServerStatusType.INITIALIZING_FAILED;
            ServerStatusManager.Exception = new Exception("The database cannot be reached");
            var splash = new SplashViewModel(_fixture.Bootstrapper.Shell);

            await splash.GetServerStatusCommand.Execute();

            Assert.False(splash.StartupComplete);
            Assert.True(splash.ServerHasError);
            Assert.Equal(ServerStatusType.INITIALIZING_FAILED, splash.ServerStatus);
            Assert.Contains("The database cannot be reached", splash.ServerInfo);
        }

        [Fact]
        public async Task ServerThatDoesNotAnswer_KeepsTheSplashWithAnError()
        {
            ServerStatusManager.ServerStatusType = ServerStatusType.INITIALIZED;
            _fixture.CloseStatusService();
            try
            {
                var splash = new SplashViewModel(_fixture.Bootstrapper.Shell);

                await splash.GetServerStatusCommand.Execute();

                Assert.False(splash.StartupComplete);
                Assert.True(splash.ServerHasError);
            }
            finally
            {
                _fixture.OpenStatusService();
            }
        }
    }
}
