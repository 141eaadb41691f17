/*
 * Backs a dialog that picks who receives a notification, either a single user or a user group, and
 * edits the passed Recipient in place. IsUserGroupSelected switches the mode and rewrites the
 * recipient's type, delivery type and ids. Reactive subscriptions then copy the chosen UserId or
 * UserGroupId into RecipientEntityId, and that value alone decides whether accept is enabled. On
 * accept the ids are reconciled again for the active mode and the same Recipient object is
 * returned through Close, while cancel returns null.
 */
using NLog;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.ViewModels
{
    public class RecipientDialogViewModel : CustomDialogViewModel<Recipient>, IRoutableViewModel
    {
        public string Title => "Select Recipient for Notification";

        public string UrlPathSegment => "selectrecipientdialog";

        public IScreen HostScreen { get; private set; }
        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> NewUserCommand { get; private set; }

        private IUserProvider _userProvider;
        private IUserGroupProvider _userGroupProvider;

        private Recipient _recipient;
        public Recipient Recipient
        {
            get => _recipient;
            set => this.RaiseAndSetIfChanged(ref _recipient, value);
        }

        private IEnumerable<SimpleKeyValuePair> _mobileCredentials;
        public IEnumerable<SimpleKeyValuePair> MobileCredentials
        {
            get => _mobileCredentials;
            set => this.RaiseAndSetIfChanged(ref _mobileCredentials, value);
        }

        private IEnumerable<SimpleKeyValuePair> _users;
        public IEnumerable<SimpleKeyValuePair> Users
        {
            get => _users;
            set => this.RaiseAndSetIfChanged(ref _users, value);
        }

        private IEnumerable<SimpleKeyValuePair> _userGroups;
        public IEnumerable<SimpleKeyValuePair> UserGroups
        {
            get => _userGroups;
            set => this.RaiseAndSetIfChanged(ref _userGroups, value);
        }
        private bool _isUserGroupSelected;
        /// <summary>
        /// The branch below runs on every set, even when the value is unchanged. True sets group
        /// type and group email delivery and clears UserId. False sets user type and user email
        /// delivery.
        /// </summary>
        public bool IsUserGroupSelected
        {
            get => _isUserGroupSelected;
            set
            {
                this.RaiseAndSetIfChanged(ref _isUserGroupSelected, value);
                if (value)
                {
                    Recipient.RecipientType = RecipientType.USER_GROUP;
                    Recipient.DeliveryType = DeliveryType.USER_GROUP_EMAIL;
                    Recipient.UserId = null;
                }
                else
                {
                    Recipient.RecipientType = RecipientType.USER;
                    Recipient.DeliveryType = DeliveryType.USER_EMAIL;
                    // User mode takes the entity id from UserId so no group id carries over.
                    Recipient.RecipientEntityId = Recipient.UserId;
                }
            }
        }

        private MobileCredentialUserDTO _mobileCredential;
        public MobileCredentialUserDTO MobileCredential
        {
            get => _mobileCredential;
            set => this.RaiseAndSetIfChanged(ref _mobileCredential, value);
        }

        private readonly ObservableAsPropertyHelper<bool> _userHasEmail;
        public bool UserHasEmail => _userHasEmail.Value;

        public RecipientDialogViewModel(IScreen screen, Recipient recipient, IEnumerable<SimpleKeyValuePair> users = null, IUserProvider userProvider = null, IUserGroupProvider userGroupProvider = null, bool preSelectUserGroup = false)
        {
            HostScreen = screen;

            Users = users;

            // Injected providers take precedence; otherwise both are resolved from Splat's service
            // locator.
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _userGroupProvider = userGroupProvider ?? Locator.Current.GetService<IUserGroupProvider>();

            // Recipient is assigned before the mode checks below because the IsUserGroupSelected
            // setter writes into it.
            Recipient = recipient;

            UserGroups = _userGroupProvider.GetUserGroupsAsKeyValuePair();

            if (preSelectUserGroup)
            {
                IsUserGroupSelected = true;
            }
            else if (Recipient != null && Recipient.RecipientType == RecipientType.USER_GROUP)
            {
                IsUserGroupSelected = true;
            }
            else if (Recipient != null && Recipient.RecipientType == RecipientType.USER && Recipient.RecipientEntityId.HasValue)
            {
                // An existing user recipient has its entity id copied into UserId so the
                // UserId-based logic below starts from the stored user.
                Recipient.UserId = Recipient.RecipientEntityId.Value;
            }

            // Accept is enabled only while RecipientEntityId is above zero, so a recipient with a
            // null or zero entity id keeps it disabled. Type and mode changes re-run the check but
            // do not change its outcome.
            IObservable<bool> canAccept = this.WhenAnyValue(x => x.Recipient.RecipientEntityId, x => x.Recipient.RecipientType, x => x.IsUserGroupSelected, (recipientEntityId, recipientType, isUserGroup) =>
                recipientEntityId.HasValue && recipientEntityId.Value > 0);

            // In user mode, picking UserId 42 sets RecipientEntityId to 42 and the type to USER. A
            // null or non-positive id, or group mode, is ignored.
            this.WhenAnyValue(x => x.Recipient.UserId).Where(userId => userId.HasValue && userId.Value > 0 && !IsUserGroupSelected)
                .Subscribe(userId =>
                {
                    Recipient.RecipientEntityId = userId.Value;
                    Recipient.RecipientType = RecipientType.USER;
                });

            // In group mode, any non-null UserGroupId, including zero, is copied into
            // RecipientEntityId. A copied zero still leaves accept disabled.
            this.WhenAnyValue(x => x.Recipient.UserGroupId).Where(userGroupId => userGroupId.HasValue && IsUserGroupSelected)
                .Subscribe(userGroupId =>
                {
                    Recipient.RecipientEntityId = userGroupId.Value;
                    Recipient.RecipientType = RecipientType.USER_GROUP;
                });

            // True only when the lookup finds the user and its Email is null or empty. Group mode,
            // a missing or non-positive UserId, a null user, or a lookup that throws all give
            // false.
            this.WhenAnyValue(x => x.Recipient.UserId, x => x.IsUserGroupSelected, (userId, isUserGroup) =>
            {
                if (isUserGroup || !userId.HasValue || userId.Value <= 0)
                    return false;
                try
                {
                    var user = _userProvider.GetUser(userId.Value);
                    return user != null && string.IsNullOrEmpty(user.Email);
                }
                catch { return false; }
            })
            .ToProperty(this, x => x.UserHasEmail, out _userHasEmail);

            // Makes RecipientEntityId match the current mode's own selection, then fixes the type
            // and delivery type before returning the edited Recipient.
            AffirmativeCommand = ReactiveCommand.Create(() =>
            {
                // Every accepted recipient gets DeliveryScheduleId 1, whatever the mode.
                Recipient.DeliveryScheduleId = 1;
                if (IsUserGroupSelected)
                {
                    // Example: in group mode with UserGroupId 7 and a leftover RecipientEntityId
                    // of 42 from a user choice, the entity id becomes 7.
                    if (Recipient.UserGroupId.HasValue && (!Recipient.RecipientEntityId.HasValue || Recipient.RecipientEntityId.Value != Recipient.UserGroupId.Value))
                    {
                        Recipient.RecipientEntityId = Recipient.UserGroupId.Value;
                    }
                    if (Recipient.RecipientEntityId.HasValue)
                    {
                        Recipient.RecipientType = RecipientType.USER_GROUP;
                        Recipient.DeliveryType = DeliveryType.USER_GROUP_EMAIL;
                        Recipient.UserId = null;
                    }
                }
                else
                {
                    // A non-positive UserId is not copied, so any previously stored entity id is
                    // kept.
                    if (Recipient.UserId.HasValue && Recipient.UserId.Value > 0 && (!Recipient.RecipientEntityId.HasValue || Recipient.RecipientEntityId.Value != Recipient.UserId.Value))
                    {
                        Recipient.RecipientEntityId = Recipient.UserId.Value;
                    }
                    if (Recipient.RecipientEntityId.HasValue)
                    {
                        Recipient.RecipientType = RecipientType.USER;
                        Recipient.DeliveryType = DeliveryType.USER_EMAIL;
                        // UserId is set to the final entity id so both fields agree in the
                        // returned recipient.
                        Recipient.UserId = Recipient.RecipientEntityId.Value;
                    }
                }

                Close(Recipient);
            }, canAccept);

            AffirmativeCommand.Subscribe();

            // Cancel is always enabled and closes with null. Changes already written into the
            // passed Recipient stay in place.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                Close(null);

            }, null);

            CancelCommand.Subscribe();
        }
    }

}
