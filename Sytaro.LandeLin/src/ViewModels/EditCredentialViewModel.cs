using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The credential editor of a user's credentials tab: it saves the credential through the
    /// provider and then holds the saved credential (the tab reloads its list on that change).
    /// </summary>
    public class EditCredentialViewModel : TabReactiveObject, IRoutableViewModel
    {
        private readonly ICredentialProvider _credentialProvider;
        private readonly ICustomDialogManager _dialogManager;

        private Credential _credential;
        public Credential Credential
        {
            get => _credential;
            set => this.RaiseAndSetIfChanged(ref _credential, value);
        }

        private bool _autoEnroll;
        /// <summary>
        /// Set when a presented card opened the editor to enroll it for a new user.
        /// </summary>
        public bool AutoEnroll
        {
            get => _autoEnroll;
            set => this.RaiseAndSetIfChanged(ref _autoEnroll, value);
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }

        public string UrlPathSegment => "editcredential";

        public EditCredentialViewModel(IScreen screen, Credential credential, User user, ICustomDialogManager dialogManager = null, ICredentialProvider credentialProvider = null)
        {
            HostScreen = screen;
            Credential = credential;
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();

            _title = Resources.ResourceManager.GetString("Credentials", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { $"{user.LastName}, {user.FirstName}", _title, credential.IsNew ? _title : credential.Name };

            SaveCommand = ReactiveCommand.CreateFromTask(() => _credentialProvider.SaveCredentialAsync(Credential));
            SaveCommand.Where(result => result?.SavedObject is Credential).Subscribe(result => Credential = (Credential)result.SavedObject);
            SaveCommand.ThrownExceptions.Subscribe(ex => _dialogManager.ShowSaveErrorDialog(Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), ex));

            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper
                {
                    Content = Resources.Save,
                    Command = SaveCommand,
                }
            };
        }
    }
}
