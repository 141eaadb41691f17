/*
 * Edits one mobile-credential user by keeping the email and each credential's enable flag as
 * editable copies of a DTO. CanSave is true only while these copies differ from the last saved
 * DTO. Changing the email validates it and picks a colour name. Changes to the email or to any
 * credential flag recompute CanSave, and these subscriptions are tied to Disposables. SaveCommand
 * runs SaveAsync, which saves a clone holding the edits and then keeps the returned DTO as the new
 * baseline.
 */
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    using Client.Entities;
    using Core.UI;
    public class MobileCredentialUserViewModel : DisposableReactiveObject
    {
        MobileCredentialUserDTO _user = null;
        IMobileCredentialProvider _mcProvider;
        public MobileCredentialUserDTO User => _user;
        public ReactiveCommand<Unit, Unit> SaveCommand;

        public MobileCredentialUserViewModel(MobileCredentialUserDTO user, IMobileCredentialProvider mcProvider = null)
        {
            _user = user;
            Email = _user.Email;
            // When no provider is passed, it comes from the Splat locator.
            _mcProvider = mcProvider ?? Locator.Current.GetService<IMobileCredentialProvider>();
            // Credentials must exist before the subscription below, because WhenAnyValue emits at
            // once and UpdateSaveable indexes into Credentials.
            AddEditableCredentials(user.Credentials);

            this.WhenAnyValue(x => x.Email)
                .Subscribe(x => UpdateSaveable())
                .DisposeWith(Disposables);

            SaveCommand = ReactiveCommand.CreateFromTask(_ => SaveAsync());
        }

        public async Task SaveAsync()
        {
            // Saving is disabled while the save is pending; UpdateSaveable then compares against
            // the DTO the provider returns.
            CanSave = false;
            var u = _user.Clone();
            u.Email = Email;
            // Flags are copied by position, so Credentials must keep the same order and count as
            // the DTO's list.
            for (int i = 0; i < u.Credentials.Count(); i++)
            {
                u.Credentials[i].EnableMobileCredential = Credentials[i].EnableMobileCredential;
            }
            _user = await _mcProvider.SaveMobileCredentialUserDtoAsync(u);
            UpdateSaveable();
        }

        bool _canSave;
        public bool CanSave { get => _canSave; set => this.RaiseAndSetIfChanged(ref _canSave, value); }

        bool _emailValid;
        public bool EmailValid { get => _emailValid; set => this.RaiseAndSetIfChanged(ref _emailValid, value); }

        string _emailValidColor;
        public string EmailValidColor { get => _emailValidColor; set => this.RaiseAndSetIfChanged(ref _emailValidColor, value); }

        string _email;
        /// <summary>
        /// EmailValid and EmailValidColor are set before Email is raised, so observers of Email see
        /// a matching validity.
        /// </summary>
        public string Email { get => _email; set { EmailValid = IsEmailValid(value); EmailValidColor = EmailValid ? "Green" : "Red"; this.RaiseAndSetIfChanged(ref _email, value); } }

        List<EditableCredentialViewModel> _credentials;
        public List<EditableCredentialViewModel> Credentials { get => _credentials; set => this.RaiseAndSetIfChanged(ref _credentials, value); }

        void AddEditableCredentials(IEnumerable<MobileCredentialDTO> dtos)
        {
            Credentials = dtos.Select(x => new EditableCredentialViewModel() {
                CredentialId = x.CredentialId,
                UserId= x.UserId,
                Name = x.Name,
                EnableMobileCredential = x.EnableMobileCredential
            }).ToList();
            Credentials.ForEach(x => x.WhenAnyValue(y => y.EnableMobileCredential)
                                        .Subscribe(y => UpdateSaveable())
                                        .DisposeWith(Disposables));
        }

        bool IsEmailValid(string emailaddress)
        {
            try
            {
                // Null and empty are rejected here because MailAddress throws argument exceptions
                // for them, not FormatException.
                if(string.IsNullOrEmpty(emailaddress)) return false;
                MailAddress m = new MailAddress(emailaddress);

                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        void UpdateSaveable()
        {
            bool hasChange = false;

            if (_user.Email != Email) { hasChange = true; }

            var originalCreds = _user.Credentials.ToList();
            var editableCreds = Credentials;

            // For example, if the saved DTO has a credential enabled and the user unticks it,
            // CanSave becomes true; ticking it again makes it false.
            for (int i = 0; i < originalCreds.Count(); i++)
            {
                if (originalCreds[i].EnableMobileCredential != editableCreds[i].EnableMobileCredential) { hasChange = true; }
            }

            CanSave = hasChange;
        }
    }

    /// <summary>
    /// Only EnableMobileCredential raises change notifications; the other properties are plain
    /// copies of the DTO.
    /// </summary>
    public class EditableCredentialViewModel : ReactiveObject
    {
        public int CredentialId { get; set; }
        public int UserId { get; set; }
        public string Name { get; set; }

        bool _enableMobileCredential = false;
        public bool EnableMobileCredential { get => _enableMobileCredential; set => this.RaiseAndSetIfChanged(ref _enableMobileCredential, value); }
    }
}
