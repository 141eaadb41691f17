using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions.Dialogs;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Dialog that asks for the names of a new user. It closes with the user on OK, or with null
    /// on Cancel; the caller saves it.
    /// </summary>
    public class EditUserDialogViewModel : CustomDialogViewModel<User>, IRoutableViewModel
    {
        private User _user;

        public string Title => Resources.ResourceManager.GetString("UserEditUser", TranslationSource.Instance.CurrentCulture);

        public User User
        {
            get => _user;
            set => this.RaiseAndSetIfChanged(ref _user, value);
        }

        public ReactiveCommand<Unit, Unit> OkCommand { get; }

        public ReactiveCommand<Unit, Unit> CancelCommand { get; }

        public EditUserDialogViewModel(IScreen screen, User user)
        {
            HostScreen = screen;
            User = user;

            // A user needs a first or a last name.
            var canOk = this.WhenAnyValue(x => x.User.FirstName, x => x.User.LastName,
                (first, last) => !string.IsNullOrWhiteSpace(first) || !string.IsNullOrWhiteSpace(last));
            OkCommand = ReactiveCommand.Create(() => Close(User), canOk);
            CancelCommand = ReactiveCommand.Create(() => Close(null));
        }

        public IScreen HostScreen { get; }

        public string UrlPathSegment => "edituserdialog";
    }
}
