using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Security.Claims;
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
