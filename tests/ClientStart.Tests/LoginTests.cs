using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace ClientStart.Tests
{
    /// <summary>
    /// The login screen signs the operator in against the identity server (token, then user info, then the client's
    /// claims transformation), registers the signed-in principal and its permissions, and sends the shell to the
    /// dashboard; a wrong password is refused with the login error.
    /// </summary>
    [Collection("Client")]
    public class LoginTests
    {
        private readonly ClientFixture _fixture;

        public LoginTests(ClientFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Operator_SignsIn_AndTheShellGoesToTheDashboard()
        {
            var shell = _fixture.Bootstrapper.Shell;
            // The dashboard view model's tiles are WPF types, which do not load here: the shell is sent to whatever
            // IDashboardViewModel is registered.
            Locator.CurrentMutable.Register(() => new Dashboard(shell), typeof(IDashboardViewModel));
            var login = ShowLogin(new List<string>());
            login.UserName = ClientFixture.OperatorName;
            login.Password = ClientFixture.OperatorPassword;

            var principal = await login.Login.Execute();

            Assert.True(principal.Identity.IsAuthenticated);
            Assert.Equal(ClientFixture.OperatorName, principal.FindFirst("preferred_username").Value);
            Assert.Same(principal, Locator.Current.GetService<ClaimsPrincipal>());
            Assert.NotNull(Locator.Current.GetService<IPermissionService>());
            Assert.IsType<Dashboard>(await shell.Router.CurrentViewModel.FirstAsync());
            Assert.Equal(ClientFixture.OperatorName, shell.UserName);
        }

        [Fact]
        public async Task WrongPassword_IsRefusedWithTheLoginError()
        {
            var errors = new List<string>();
            var login = ShowLogin(errors);
            login.UserName = "Administrator";
            login.Password = "not-the-password";

            var refused = await Assert.ThrowsAsync<FailedLoginException>(() => login.Login.Execute().ToTask());
            Assert.Equal("invalid_grant", refused.InnerException.Message);

            Assert.False(login.IsAuthenticated);
            Assert.Equal(new[] { Sytaro.Core.Properties.Resources.ResourceManager.GetString("LoginError", TranslationSource.Instance.CurrentCulture) }, errors);
            Assert.Same(login, await _fixture.Bootstrapper.Shell.Router.CurrentViewModel.FirstAsync());
        }

        /// <summary>
        /// The access token read on the UI thread (a single-threaded synchronization context, as WPF's dispatcher)
        /// after it has expired is refreshed there: the refresh and the user info that follows it go on without the
        /// UI thread, which waits for them while it holds the token.
        /// </summary>
        [Fact]
        public async Task ExpiredToken_ReadOnTheUiThread_IsRefreshed()
        {
            await new IdentityServerLoginService(Locator.CurrentMutable, _fixture.Bootstrapper.Shell)
                .AuthenticateUserAsync(ClientFixture.OperatorName, ClientFixture.OperatorPassword);
            var identityManagerType = typeof(IdentityServerLoginService).Assembly.GetType("Sytaro.LandeLin.Identity.IdentityManager");
            var identityManager = identityManagerType.GetProperty("Instance").GetValue(null);
            var tokenContainer = identityManagerType.GetField("_tokenContainer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(identityManager);
            tokenContainer.GetType().GetField("_accessTokenExpiration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tokenContainer, DateTime.Now.AddMinutes(-1));

            var uiThread = new SingleThreadContext();
            string accessToken = null;
            var read = uiThread.Start(() => accessToken = (string)identityManagerType.GetProperty("AccessToken").GetValue(identityManager));
            var readInTime = read.Wait(TimeSpan.FromSeconds(30));
            // Without an answer the UI thread is stuck holding the token: its queue is run here so that it finishes.
            uiThread.RunQueueUntil(read);

            Assert.True(readInTime, "The UI thread did not get the refreshed access token.");
            Assert.NotNull(accessToken);
            var principal = (ClaimsPrincipal)identityManagerType.GetProperty("CurrentPrincipal").GetValue(identityManager);
            Assert.Equal(ClientFixture.OperatorName, principal.FindFirst("preferred_username").Value);
        }

        /// <summary>
        /// The login on the shell, as the splash leaves it, with the answers its view gives: the operator would accept
        /// an untrusted server certificate, and acknowledges error messages, which are kept.
        /// </summary>
        private LoginViewModel ShowLogin(List<string> errors)
        {
            var shell = _fixture.Bootstrapper.Shell;
            var login = new LoginViewModel(shell, null);
            shell.Router.NavigateAndReset.Execute(login).Subscribe();
            login.UntrustedCertificatesPrompt.RegisterHandler(interaction => interaction.SetOutput(true));
            login.UserErrorMessage.RegisterHandler(interaction =>
            {
                errors.Add(interaction.Input);
                interaction.SetOutput(true);
            });
            return login;
        }

        /// <summary>
        /// A UI thread: one thread whose synchronization context runs what is posted to it only while the thread is not
        /// busy, as WPF's dispatcher does.
        /// </summary>
        private sealed class SingleThreadContext : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => throw new NotSupportedException();

            public ManualResetEventSlim Start(Action action)
            {
                var done = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    SetSynchronizationContext(this);
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                }) { IsBackground = true };
                thread.Start();
                return done;
            }

            public void RunQueueUntil(ManualResetEventSlim done)
            {
                while (!done.IsSet)
                {
                    if (_queue.TryTake(out var next, 100))
                    {
                        next();
                    }
                }
            }
        }

        private sealed class Dashboard : ReactiveObject, IDashboardViewModel
        {
            public Dashboard(IScreen screen)
            {
                HostScreen = screen;
            }

            public string Title => "Dashboard";

            public CustomObservableCollection<DashboardTileGroupViewModel> TileGroups { get; } = new CustomObservableCollection<DashboardTileGroupViewModel>();

            public DashboardTileGroupViewModel SelectedItem { get; set; }

            public string UrlPathSegment => "dashboard";

            public IScreen HostScreen { get; }
        }
    }
}
