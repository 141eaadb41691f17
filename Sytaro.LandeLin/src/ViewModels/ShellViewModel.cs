using System;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.LandeLin.Support.NavigationEnums;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The main window's view model and the application's screen: its router holds the splash's
    /// successor (the login or the configuration screen), then the dashboard and the sections. It
    /// keeps the connection-profile menu of the basic shell, the status line the view models write
    /// to, and the name of the signed-in operator.
    /// </summary>
    public class ShellViewModel : BasicShellViewModel, IScreen
    {
        private string _userName;
        private bool _isLoading;

        public ShellViewModel() : base(null)
        {
            Router = new RoutingState();
            HostScreen = this;

            // The name the operator signed in with, taken from the login screen when its login
            // succeeds; password confirmations ask for this operator's password again.
            Router.CurrentViewModel
                .OfType<LoginViewModel>()
                .Select(login => login.Login
                    .Where(principal => principal?.Identity?.IsAuthenticated == true)
                    .Select(_ => login.UserName))
                .Switch()
                .Subscribe(name => UserName = name);

            // A section's list view model is registered under the section's name (see AppBootstrapper).
            NavigateToSection = ReactiveCommand.CreateFromObservable<NavigateSectionReference, Unit>(section =>
                Router.Navigate.Execute(Locator.Current.GetService<IRoutableViewModel>(section.ToString()))
                    .Select(_ => Unit.Default));

            NavigateToSection.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error opening the section", ex);
            });
        }

        public RoutingState Router { get; }

        /// <summary>
        /// Opens a dashboard section.
        /// </summary>
        public ReactiveCommand<NavigateSectionReference, Unit> NavigateToSection { get; }

        public string UserName
        {
            get => _userName;
            set => this.RaiseAndSetIfChanged(ref _userName, value);
        }

        /// <summary>
        /// Set while a section loads its list.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set => this.RaiseAndSetIfChanged(ref _isLoading, value);
        }
    }
}
