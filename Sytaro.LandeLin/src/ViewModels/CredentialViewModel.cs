/*
 * A view model for a presented credential card. It takes a CredentialDTO, looks up the user
 * assigned to it and derives several values from that pair: presence and emptiness flags, the
 * user's full name, a display string for the stamped id and the user's portrait. Its commands open
 * the user editor on the credential, assign the card to a chosen user, create and save a new user
 * through a dialog, wipe the card and write the card through the USB device manager. The
 * constructor binds the provider's user list for selection and then calls buildForDisposal, which
 * wires every pipeline, so later changes to Credential or User flow through all derived values.
 * Wipe results go to OnCredentialWiped, which updates the credential editor that EnrollmentCommand
 * stored.
 */
using DynamicData;
using DynamicData.Binding;
using MahApps.Metro.IconPacks;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Communication.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Serilog;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The main view model for credential summary view 
    /// </summary>
    public class CredentialViewModel : DisposableReactiveObject, ICredentialViewModel, ReactiveUI.IActivatableViewModel
    {
        #region Fields

        /// <summary>
        /// Resolved from the Splat locator when the field is initialized, before the constructor
        /// body runs. It is used to post localized status text after a card write.
        /// </summary>
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
        private IUserProvider _userProvider;
        /// <summary>
        /// Set true when a credential arrives with UserId 0. Set false when assignment or new-user
        /// creation starts.
        /// </summary>
        private bool _keepExpanded = false;
        private readonly ReactiveUI.Interaction<string, bool> _confirmDelete;
        private IUSBDeviceManager _usbDeviceManager;
        /// <summary>
        /// Private; the User pipeline at the end of buildForDisposal invokes it rather than the
        /// view.
        /// </summary>
        private ReactiveCommand<Unit, Unit> EnrollmentCommand;

        /// <summary>
        /// Assigned through DynamicData's Bind(out ...) in the constructor, which is why it can be
        /// readonly.
        /// </summary>
        public readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _userKeyValueList;

        private int _selectedUserId;
        private BitmapSource _userPortrait;
        private string _userFullname;
        private User _user;
        private CredentialDTO _credential;
        private ObservableAsPropertyHelper<bool> _cardPresented;
        private ObservableAsPropertyHelper<bool> _presentedCardIsEmpty;
        private ObservableAsPropertyHelper<bool> _presentedCardHasCredential;
        private ObservableAsPropertyHelper<string> _stampedIdDisplayString;
        private bool _usbConnected;
        private IManageUserCredentialsViewModel _manageUserCredentialsViewModel;
        private byte[] _lastCryptoCredentialId;
        private IScreen _screen;
        private ICustomDialogManager _dialogManager;
        #endregion

        #region Properties

        public ReactiveUI.Interaction<string, bool> ConfirmDelete => _confirmDelete;

        /// <summary>
        /// All commands are created in buildForDisposal during construction; the protected setters
        /// let subclasses replace them.
        /// </summary>
        public ReactiveCommand<Unit, Unit> NavigateToCredential { get; protected set; }
        public ReactiveCommand<Unit, WriteToCardInfo> WipeAndDeactivateCredential { get; protected set; }
        public ReactiveCommand<Unit, WriteToCardInfo> WriteToCardCommand { get; protected set; }
        public ReactiveCommand<Unit, Media> LoadUserPortraitCommand { get; protected set; }
        public ReactiveCommand<Unit, Unit> AssignCredentialToUser { get; protected set; }
        public ReactiveCommand<Unit, User> CreateNewUser { get; protected set; }

        public ReadOnlyObservableCollection<SimpleKeyValuePair> UserKeyValueList => _userKeyValueList;

        public ObservableCollectionExtended<SimpleKeyValuePair> UserKeyValueListWithDefault { get; private set; }

        public bool KeepExpanded
        {
            set { this.RaiseAndSetIfChanged(ref _keepExpanded, value); }
            get { return _keepExpanded; }
        }

        /// <summary>
        /// User selected to assign a credential to
        /// </summary>
        public int SelectedAssignUserId
        {
            // Zero means no selection; only a positive id enables AssignCredentialToUser.
            set { this.RaiseAndSetIfChanged(ref _selectedUserId, value); }
            get { return _selectedUserId; }
        }

        /// <summary>
        ///User portrait
        /// </summary>
        public BitmapSource UserPortrait
        {
            get { return _userPortrait; }
            private set { this.RaiseAndSetIfChanged(ref _userPortrait, value); }
        }

        /// <summary>
        /// Full name of user
        /// </summary>
        public string UserFullName
        {
            set { this.RaiseAndSetIfChanged(ref _userFullname, value); }
            get { return _userFullname; }
        }

        /// <summary>
        /// The assigned user
        /// </summary>
        public User User
        {
            set { this.RaiseAndSetIfChanged(ref _user, value); }
            get { return _user; }
        }

        /// <summary>
        /// The credential card presented
        /// </summary>
        public CredentialDTO Credential
        {
            // Changing this value drives the user lookup, CardPresented, PresentedCardIsEmpty,
            // StampedIdDisplayString and the ability of the wipe, write and navigate commands to
            // run.
            set { this.RaiseAndSetIfChanged(ref _credential, value); }
            get { return _credential; }
        }

        /// <summary>
        /// True whenever Credential is non-null.
        /// </summary>
        public bool CardPresented { get { return _cardPresented.Value; } }

        /// <summary>
        /// The credential card presented is empty.
        /// </summary>
        public bool PresentedCardIsEmpty { get { return _presentedCardIsEmpty.Value; } }

        /// <summary>
        /// Depends only on User, so it can stay true after Credential is set to null, because that
        /// change leaves User untouched.
        /// </summary>
        public bool PresentedCardHasCredential { get { return _presentedCardHasCredential.Value; } }

        public string StampedIdDisplayString => _stampedIdDisplayString.Value;

        public bool USBConnected
        {
            set { this.RaiseAndSetIfChanged(ref _usbConnected, value); }
            get { return _usbConnected; }
        }

        /// <summary>
        /// EnrollmentCommand fills this, and OnCredentialWiped reads its EditCredentialVM to update
        /// the credential being edited.
        /// </summary>
        public IManageUserCredentialsViewModel ManageUserCredentialsViewModel { get => _manageUserCredentialsViewModel; set => this.RaiseAndSetIfChanged(ref _manageUserCredentialsViewModel, value); }

        public byte[] LastCryptoCredentialId { get => _lastCryptoCredentialId; set => this.RaiseAndSetIfChanged(ref _lastCryptoCredentialId, value); }

        /// <summary>
        /// Exposed only through the explicit ReactiveUI.IActivatableViewModel implementation below.
        /// </summary>
        private readonly ReactiveUI.ViewModelActivator _viewModelActivator = new ReactiveUI.ViewModelActivator();
        ReactiveUI.ViewModelActivator ReactiveUI.IActivatableViewModel.Activator => _viewModelActivator;

        #endregion

        #region Constructor

        /// <summary>
        /// Optional dependencies fall back to the Splat locator, and IUSBDeviceManager always comes
        /// from the locator. Credential is assigned before buildForDisposal runs, so the
        /// WhenAnyValue pipelines see the initial credential at once.
        /// </summary>
        public CredentialViewModel(IScreen screen, CredentialDTO credential = null, IUserProvider userProvider = null, ICustomDialogManager dialogManager = null)
        {
            _screen = screen;
            Credential = credential;
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _usbDeviceManager = Locator.Current.GetService<IUSBDeviceManager>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            // The user list is sorted by LastName concatenated with FirstName, for example
            // "Ng"+"Ada" gives "NgAda". Each user is mapped to a key/value pair and marshalled to
            // the UI thread before binding. The 25 is DynamicData's reset threshold: change sets
            // larger than that reset the bound collection instead of raising one notification per
            // item.
            var _usersListChanges = _userProvider.All.Connect();

            //  observable list connection to the user provider
            _usersListChanges
                .Sort(SortExpressionComparer<User>.Ascending(t => t.LastName + t.FirstName))
                .Transform(user => ConvertToSimpleKeyValue(user))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _userKeyValueList, 25)
                .DisposeMany()
                .Subscribe();

            Action<System.IDisposable> buildFD = (s) =>
            {
            };

            // Must run after _userProvider and _usbDeviceManager are set, because the wiring reads
            // both immediately.
            buildForDisposal(buildFD);

        }

        //  a custom method exists to convert a User to a Key value
        private static SimpleKeyValuePair ConvertToSimpleKeyValue(User user)
        {
            // For LastName "Ng", FirstName "Ada" and UserName "ang", the text is "Ng, Ada (ang)"
            // and the key is the UserId.
            var pair = new SimpleKeyValuePair()
            {
                Value = string.Format("{0}, {1} ({2})", user.LastName, user.FirstName, user.UserName),
                Key = user.UserId,
            };

            return pair;
        }

        /// <summary>
        /// Creates every derived property and command in order. The portrait subscription is
        /// collected in the local list and handed to d at the end.
        /// </summary>
        private void buildForDisposal(Action<IDisposable> d)
        {
            List<IDisposable> subscriptions = new List<IDisposable>();


            // A single snapshot of the device manager's state; nothing here updates it afterwards.
            USBConnected = _usbDeviceManager.USBConnected;

            // Load whichever User is assigned to the the Credential
            this.WhenAnyValue(vm => vm.Credential)
                .Subscribe(delegate (CredentialDTO c)
                {
                    // A null credential is ignored, so the previously loaded User stays in place.
                    if (c != null)
                    {
                        try
                        {
                            // User is cleared first so that an unknown id, a null lookup or a
                            // thrown exception all leave it null, which makes PresentedCardIsEmpty
                            // true.
                            User = null;
                            // Replaces the provider given to the constructor with the locator's
                            // instance for this and every later use of _userProvider.
                            _userProvider = Locator.Current.GetService<IUserProvider>();
                            // UserId 0 marks an unassigned card; the view is kept expanded so a
                            // user can be chosen or created.
                            if (c.UserId != 0)
                            {
                                var user = _userProvider.GetUser(c.UserId);
                                if (user != null)
                                {
                                    User = user;
                                }
                            }
                            else
                            {
                                KeepExpanded = true;
                            }
                        }
                        catch (Exception)
                        {
                            //  do nothing
                        }
                    }
                });



            // Created before NavigateToCredential and the other commands, so the derived flags
            // exist as soon as construction finishes.
            _cardPresented = this.WhenAnyValue(x => x.Credential)
                .Select(x => x != null)
                .ToProperty(this, x => x.CardPresented);

            //  when Who-ever we have loaded is null, then we have an empty card.  but... if we got here there must be a credential.
            _presentedCardIsEmpty = this.WhenAnyValue(x => x.User, x => x.Credential,
                (u, c) => u == null && c != null)
                .ToProperty(this, x => x.PresentedCardIsEmpty);

            // True whenever a user is loaded, regardless of the credential.
            _presentedCardHasCredential = this.WhenAnyValue(x => x.User)
                .Select(x => x != null)
                .ToProperty(this, x => x.PresentedCardHasCredential);

            // Build the full name of the user
            this.WhenAnyValue(vm => vm.User)
                .Subscribe((delegate (User u)
                {
                    // Each non-empty part is followed by a space and the result is trimmed. First
                    // "Ada", empty middle and last "Ng" gives "Ada Ng"; first "Ada" alone gives
                    // "Ada " trimmed to "Ada"; a null user gives "".
                    string sFullName = "";

                    if (u != null)
                    {
                        sFullName += string.IsNullOrEmpty(u.FirstName) ? "" : u.FirstName + " ";
                        sFullName += string.IsNullOrEmpty(u.MiddleName) ? "" : u.MiddleName + " ";
                        sFullName += string.IsNullOrEmpty(u.LastName) ? "" : u.LastName + "";
                        sFullName = sFullName.Trim();
                    }

                    // This subscription is tied to the Disposables of the base class.
                    UserFullName = sFullName;
                })).DisposeWith(Disposables);

            // Navigation requires both a credential and a user
            IObservable<bool> canNavigateToCredential = this.WhenAny<CredentialViewModel, bool, CredentialDTO, User>(vm => vm.Credential, vm => vm.User, (c, u) =>
            { return (c.Value != null && u.Value != null); });

            // Runs only when both Credential and User are non-null. A SelectedItem that is not an
            // IManageUserCredentialsViewModel makes the cast throw, and that exception reaches
            // ThrownExceptions.
            NavigateToCredential = ReactiveCommand.Create(() =>
           {
               // Marks the user as existing before the editor is built from it.
               User.IsNew = false;
               // The DoorModuleManage claim is passed to the editor as its manage flag.
               bool claimManage = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);
               var userVM = new EditUserViewModel(_screen, User, claimManage, _userProvider);
               IManageUserCredentialsViewModel vm = (IManageUserCredentialsViewModel)userVM.SelectedItem;
               // The edit is started on this card's credential before navigation, so the editor
               // opens with it selected.
               vm.EditCredentialCommand.Execute(Credential).Subscribe();
               _screen.Router.Navigate.Execute(userVM).Subscribe();
               return Unit.Default;
           }, canNavigateToCredential);

            NavigateToCredential.Subscribe();

            //  a user has been selected to assign credential
            IObservable<bool> canAddCredential = this.WhenAnyValue(vm => vm.SelectedAssignUserId, (u) => u > 0);
            bool claimManageAssign = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.CredentialModuleManage.Type);
            AssignCredentialToUser = ReactiveCommand.Create(() =>
            {
                // Uses the id chosen in SelectedAssignUserId, which canAddCredential guarantees is
                // positive.
                var user = _userProvider.GetUser(SelectedAssignUserId);
                var userVM = new EditUserViewModel(_screen, user, _userProvider);
                IManageUserCredentialsViewModel vm = (IManageUserCredentialsViewModel)userVM.SelectedItem;
                // Starts a new credential in the chosen user's editor, then navigates there after
                // clearing the card.
                vm.NewCredentialCommand.Execute(Unit.Default).Subscribe();
                this.Credential = null;   //  when we are assiging a credential to a new user, we must forget the temp credential
                // Collapses the view that was expanded for the unassigned card.
                this.KeepExpanded = false;
                _screen.Router.Navigate.Execute(userVM).Subscribe();
                return Unit.Default;
            }, canAddCredential);

            AssignCredentialToUser.Subscribe();

            // Opens the new-user dialog. Only a returned user with UserId 0 is saved, after its
            // validation period is seeded from the application settings and marked as the default.
            // The command's result is the User property: the saved user, or the previous value
            // when nothing was saved.
            CreateNewUser = ReactiveCommand.CreateFromTask<User>(async _ =>
            {
                KeepExpanded = false;
                User newUser = new User() { IsNew = true };
                newUser = await _dialogManager.ShowDialogAsync(new EditUserDialogViewModel(_screen, newUser));
                // A null dialog result, or a user that already has an id, skips the save.
                if (newUser != null && newUser.UserId == 0)
                {
                    var settingsProvider = Locator.Current.GetService<ISettingsProvider>();
                    var settings = settingsProvider.GetApplicationConfiguration();
                    newUser.ValidationPeriod = new IntegerWithDefault() { DefaultValue = settings.ValidationPeriod, LocalValue = settings.ValidationPeriod, IsDefault = true };
                    GenericSaveEventArgs saveEvent = await _userProvider.SaveUserAsync(newUser);
                    // The provider's save result replaces the dialog's instance, so User carries
                    // the stored id.
                    newUser = (User)saveEvent.SavedObject;
                    User = newUser;
                }
                return User;
            });

            CreateNewUser.Subscribe((newUser) =>
            {
                // Only users that have a non-zero id after the save are logged.
                if (newUser != null && newUser.UserId != 0)
                {
                    this.Log().Info($"User: {newUser.LastName}, {newUser.FirstName} saved.");
                }
            });

            CreateNewUser.ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Exception creating new user", ex));

            NavigateToCredential.ThrownExceptions
               .Subscribe(ex => this.Log().ErrorException("Error on navigation to credential", ex));

            // Wiping needs a credential that already has a CryptoCredentialId.
            IObservable<bool> canWipeCredential = this.WhenAny(vm => vm.Credential, c => { var cred = c.GetValue(); return cred != null && cred.CryptoCredentialId != null; });
            WipeAndDeactivateCredential = ReactiveCommand.CreateFromTask<WriteToCardInfo>(() =>
            {
                // ClearData is synchronous, so it runs on a pool thread, and Credential is read on
                // that thread when the task starts.
                return Task.Run(() =>
                {
                    return _usbDeviceManager.ClearData(Credential.CredentialId);
                });
            }, canWipeCredential);

            // Wipe results go to OnCredentialWiped, which is where a successful wipe updates the editor and
            // forgets the card.
            WipeAndDeactivateCredential.Subscribe(OnCredentialWiped);

            // Failures are only logged; OnCredentialWiped does not see them.
            WipeAndDeactivateCredential.ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Error on wiping credential", ex));

            // Write to card code
            IObservable<bool> canWriteToCard = this.WhenAnyValue(x => x.Credential)
                .Select(x => x != null);

            // Writing needs only a non-null credential. The id is read from the backing field when
            // the command executes.
            WriteToCardCommand = ReactiveCommand.CreateFromTask<WriteToCardInfo>(
                    () =>
                    {

                        return _usbDeviceManager.WriteDataAsync(_credential.CredentialId, true);

                    }, canWriteToCard);

            //  when writing to a card, currently only advise the user of success or fail
            WriteToCardCommand.ThrownExceptions
                .Subscribe(ex =>
                {
                    // The user gets a fixed message box, and the exception is logged.
                    MessageBox.Show("Error writing to card");
                    this.Log().ErrorException("Error writing to card", ex);
                });

            // Each of the four known states sets the shell's status to a localized string. Any
            // other state leaves the status unchanged.
            WriteToCardCommand.Subscribe((result) =>
            {
                string msgResult = "";
                if (result.WriteToCardState == WriteToCardState.SUCCESS)
                {
                    _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("CredentialCardUpdated",TranslationSource.Instance.CurrentCulture);
                }
                else if (result.WriteToCardState == WriteToCardState.TIMEOUT)
                {
                    msgResult = Sytaro.Core.Properties.Resources.ResourceManager.GetString("CredentialErrorTimeout", TranslationSource.Instance.CurrentCulture);
                    _shellViewModel.StatusUpdate = msgResult;
                }
                else if (result.WriteToCardState == WriteToCardState.WRITE_ERROR)
                {
                    msgResult = Sytaro.Core.Properties.Resources.ResourceManager.GetString("CredentialErrorWrite", TranslationSource.Instance.CurrentCulture);
                    _shellViewModel.StatusUpdate = msgResult;
                }
                else if (result.WriteToCardState == WriteToCardState.WRONG_CARD)
                {
                    msgResult = Sytaro.Core.Properties.Resources.ResourceManager.GetString("CredentialErrorWrongCard", TranslationSource.Instance.CurrentCulture);
                    _shellViewModel.StatusUpdate = msgResult;
                }

            });

            // Load the user portrait
            LoadUserPortraitCommand = ReactiveCommand.CreateFromTask<Media>(async (_) =>
            {
                // With no User the command returns null media, and that null is still passed on to
                // LoadProfileImageAsync.
                Media media = null;
                if (User != null)
                {
                    media = await _userProvider.GetUserPortraitAsync(User.UserId);
                }
                return media;
            });

            LoadUserPortraitCommand.Subscribe((media) =>
            {
                // The returned task is not awaited; the portrait is set inside it.
                LoadProfileImageAsync(media);
            });

            // The command is invoked by the User pipeline collected in subscriptions, so the
            // portrait reloads on every User change, including a change to null.
            LoadUserPortraitCommand.ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Error while loading user portrait", ex));

            // Load the user portrait if the user changes
            subscriptions.Add(this.WhenAnyValue(x => x.User)
                .Select(a => Unit.Default)
                .InvokeCommand(this, x => x.LoadUserPortraitCommand));

            //  in auto enroll mode, the user is marked as not new and the credential editor is opened with auto enroll on
            EnrollmentCommand = ReactiveCommand.Create(() =>
            {
                // Cleared before the editor is built, so the user is treated as existing from here
                // on.
                User.IsNew = false;
                var userVM = new EditUserViewModel(_screen, User, _userProvider, 1, true);
                // Stored so that OnCredentialWiped can later reach EditCredentialVM.Credential.
                ManageUserCredentialsViewModel = (IManageUserCredentialsViewModel)userVM.SelectedItem;
                ManageUserCredentialsViewModel.EditCredentialVM.AutoEnroll = true;
                _screen.Router.Navigate.Execute(userVM).Subscribe();
            });

            // The pipeline below invokes this command when User changes to a value with a non-zero
            // UserId and IsNew true. A null User passes the id test, because null != 0, but fails
            // IsNew ?? false, so it is filtered out.
            EnrollmentCommand.Subscribe();

            EnrollmentCommand.ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Error enrolling new user", ex));

            // Enroll the credential if autoenroll is enabled
            this.WhenAnyValue(x => x.User)
                .Where(x => x?.UserId != 0 && (x?.IsNew ?? false))
                .Select(a => Unit.Default)
                .InvokeCommand(EnrollmentCommand);

            // The externally printed number is preferred and shown as hex. Otherwise the raw
            // CryptoCredentialId is shown as hex with an asterisk appended. With neither, the
            // string is empty.
            _stampedIdDisplayString = this.WhenAnyValue(x => x.Credential.CryptoExternallyPrintedNumber, x => x.Credential.CryptoCredentialId,
                (p, raw) => p != null ? SerializationHelper.ByteArrayToHexString(p) : raw != null ? $"{SerializationHelper.ByteArrayToHexString(raw)}*" : string.Empty)
                .ToProperty(this, x => x.StampedIdDisplayString);


            // Passes each collected subscription, here the portrait pipeline, to the caller's
            // action.
            foreach (var subscription in subscriptions) { d(subscription); }
        }

        /// <summary>
        /// TaskScheduler.FromCurrentSynchronizationContext throws without a synchronization
        /// context, so this must be called on the UI thread. The task then runs there too, which
        /// lets it set the bound BitmapSource.
        /// </summary>
        private Task<BitmapSource> LoadProfileImageAsync(Media media)
        {
            var scheduler = TaskScheduler.FromCurrentSynchronizationContext();

            return Task.Factory.StartNew(() =>
            {
                // The default avatar path is passed to ImageHelper together with the possibly null
                // media.
                UserPortrait = ImageHelper.LoadImage(media, "\\Resources\\DefaultUserAvatar.jpg");
                return UserPortrait;
            }, CancellationToken.None, TaskCreationOptions.None, scheduler);
        }

        /// <summary>
        /// If the card was wiped successfully, clear the crypto ids of the edited credential and forget the presented credential.
        /// </summary>
        private void OnCredentialWiped(WriteToCardInfo wipeResult)
        {
            // Null or non-success results change nothing, so the card stays presented.
            if (wipeResult != null && wipeResult.WriteToCardState == WriteToCardState.SUCCESS)
            {
                // Prefers the presented credential's id, then the id from the result, then 0. For
                // example, with Credential null and UpdatedCredential id 42, cid is 42; if both
                // are missing, cid is 0 and the editor is not touched.
                var cid = Credential?.CredentialId ?? wipeResult.UpdatedCredential?.CredentialId ?? 0;
                // Null when EnrollmentCommand has not stored a manage view model or it has no
                // editor; in that case only the card is forgotten.
                var thisCred = ManageUserCredentialsViewModel?.EditCredentialVM?.Credential;
                if (thisCred != null && cid != 0 && thisCred.CredentialId == cid)
                {
                    // Both crypto ids are cleared on the editor's copy, the one whose id matches
                    // the wiped card.
                    thisCred.CryptoCredentialId = null;
                    thisCred.CryptoExternallyPrintedNumber = null;
                    if (wipeResult.UpdatedCredential != null)
                    {
                        // The revalidation date is copied only when the result carries an updated
                        // credential.
                        thisCred.RevalidationDate = wipeResult.UpdatedCredential.RevalidationDate;
                    }
                }

                // Forgetting the card turns CardPresented off and disables the wipe, write and
                // navigate commands.
                Credential = null;
            }
        }

        #endregion
    }
}
