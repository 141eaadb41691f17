/*
 * Backs the General tab of the user editor: it exposes the user entity, its validation period,
 * portrait and organization choices, and Save and Add Portrait commands gated by management
 * permissions. The constructor resolves providers, seeds defaults for an unsaved user (UserId 0),
 * builds the breadcrumb and wires every reactive pipeline. Each change of User reruns
 * LoadUserPortraitCommand, whose result is turned into a bitmap on the caller's synchronization
 * context. Saving replaces User with the saved entity, awaits the SaveConfirmation interaction,
 * and for a newly created user swaps the current navigation entry for a freshly built
 * EditUserViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using DynamicData;
using Microsoft.Win32;
using ReactiveUI;
using Splat;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Security;
using Entities = Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View Meodel for the Edit User General Tab View
    /// </summary>
    public class EditUserGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEditUserGeneralViewModel, IActivatableViewModel
    {
        #region Properties & Members

        /// <summary>
        /// Resolved once in the constructor; injected user and organization providers take
        /// precedence over the Splat locator, while client state always comes from the locator.
        /// </summary>
        private IUserProvider _userProvider;
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;
        /// <summary>
        /// Raised after a successful save with the confirmation text; the save pipeline awaits the
        /// view's answer but does not read the returned bool.
        /// </summary>
        private readonly Interaction<string, bool> _saveConfirmation;
        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        /// <summary>
        /// SaveCommand's subscriber reads this field directly to clear IsNew on the saved entity
        /// before navigating.
        /// </summary>
        private Entities.User _user;
        private BitmapSource _userPortrait;
        private IntegerWithDefaultViewModel _validationPeriodVM;

        /// <summary>
        /// Gets or sets the User
        /// </summary>
        public Entities.User User
        {
            get => _user;
            set => this.RaiseAndSetIfChanged(ref _user, value);
        }

        /// <summary>
        /// Gets the UserPortrait.
        /// </summary>
        /// <value>
        /// The Portrait as a BitmapSource
        /// </value>
        public BitmapSource UserPortrait
        {
            get => _userPortrait;
            private set => this.RaiseAndSetIfChanged(ref _userPortrait, value);
        }

        /// <summary>
        /// Gets the validation period with default value.
        /// </summary>
        public IntegerWithDefaultViewModel ValidationPeriodVM
        {
            get => _validationPeriodVM;
            private set => this.RaiseAndSetIfChanged(ref _validationPeriodVM, value);
        }

        /// <summary>
        /// Mirrors the client state provider's EnableOrganizations flag, observed through
        /// WhenAnyValue on the private field path.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        public bool EnableOrganizations => _enableOrganizations.Value;

        /// <summary>
        /// Filled by the DynamicData binding in the constructor: the assigned organizations minus
        /// the all-organizations filter entry, updated on the main thread.
        /// </summary>
        private readonly ReadOnlyObservableCollection<Entities.Organization> _availableOrganizations;
        public ReadOnlyObservableCollection<Entities.Organization> AvailableOrganizations => _availableOrganizations;

        /// <summary>
        /// True while User.OrganizationGuid equals the provider's master organization GUID;
        /// recomputed when User or its OrganizationGuid changes.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _hasParentOrg;
        public bool HasParentOrg => _hasParentOrg.Value;

        private bool _hasManagementPermissions;
        /// <summary>
        /// Gets or sets whether the user has management permissions.
        /// </summary>
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;

            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        /// <summary>
        /// Executable only while management permissions are held and User.UserId is above zero,
        /// that is, once the user has been saved.
        /// </summary>
        public ReactiveCommand<Unit, Entities.Media> AddPortraitCommand { get; protected set; }
        public ReactiveCommand<Unit, Entities.Media> LoadUserPortraitCommand { get; protected set; }

        /// <summary>
        /// Gated by HasManagementPermissions alone; its result carries the saved entity and an
        /// IsNew flag.
        /// </summary>
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; protected set; }

        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="EditUserGeneralViewModel" /> class.
        /// </summary>
        /// <param name="screen">Instance of the IScreen (the main service)</param>
        /// <param name="user">User to view in edit mode</param>
        /// <param name="hasManagementPermissions">Whether the user has management permissions.</param>
        /// <param name="userProvider">If not null the default instance of the IUserProvider service will be replaced with this instance</param>
        /// <param name="organizationProvider">If not NULL, the default instance of IOrganizationProvider will be replaced with this instance</param>
        public EditUserGeneralViewModel(IScreen screen, Entities.User user, bool hasManagementPermissions, IUserProvider userProvider = null, IOrganizationProvider organizationProvider = null)
        {
            // Kept for the navigation that follows saving a new user.
            HostScreen = screen;

            // Get Service Inteface Implementations
            _userProvider         = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider  = Locator.Current.GetService<IClientStateProvider>();

            // Set before the canSave and showCommandButton observables read it, so both start with
            // the real permission value.
            HasManagementPermissions = hasManagementPermissions;

            User = user;
            // UserId 0 marks an unsaved user; it gets a validation period seeded from application
            // configuration and flagged as using the default, before the wrapper view model is
            // built from it.
            if (User.UserId == 0)
            {
                // Add default validation period based on app config.
                var appConfigProvider = Locator.Current.GetService<ISettingsProvider>();
                var appConfig = appConfigProvider.GetApplicationConfiguration();

                User.ValidationPeriod = new Entities.IntegerWithDefault
                {
                    DefaultValue = appConfig.ValidationPeriod,
                    LocalValue = appConfig.ValidationPeriod,
                    IsDefault = true
                };
            }

            // The wrapper edits the user's ValidationPeriod object and limits values to the range
            // 0 through 1000.
            ValidationPeriodVM = new IntegerWithDefaultViewModel(User.ValidationPeriod)
            {
                Minimum = 0,
                Maximum = 1000
            };

            // View Model Tab Title
            _title = Resources.General;

            string breadCrumb = "";
            // For a saved user with LastName "B" and FirstName "A" the crumb is "B, A"; an empty
            // FirstName gives "B", an empty LastName gives "A". Unsaved users get the generic user
            // crumb.
            if (User != null && User.UserId != 0)
            {
                if (user.LastName != ""  && user.FirstName != "")
                    breadCrumb = string.Format("{0}, {1}", user.LastName, user.FirstName);
                else if (user.FirstName == "")
                    breadCrumb = string.Format("{0}", user.LastName);
                else
                    breadCrumb = string.Format("{0}", user.FirstName);
            }
            else
            {
                breadCrumb = Resources.UserBreadcrumb;
            }
            // The trail ends with the tab title, e.g. "B, A" followed by the General resource
            // text.
            Breadcrumbs = new List<string> { breadCrumb, _title };

            // Load organization list
            _organizationProvider.AssignedOrganizations
                .Connect()
                .Filter(x => x.OrganizationGuid != SytaroConstants.AllOrganizationFilterGuid)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _availableOrganizations)
                .DisposeMany()
                .Subscribe();

            // The master GUID is fetched from the provider on every change, so each emission
            // compares against its current answer.
            _hasParentOrg = this.WhenAnyValue(x => x.User.OrganizationGuid)
                .Select(x => x == _organizationProvider.GetMasterOrgGuid())
                .ToProperty(this, x => x.HasParentOrg);

            // Reflects the provider value through the private field, so this property follows the
            // client state provider.
            _enableOrganizations = this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations)
                .ToProperty(this, x => x.EnableOrganizations);

            // A portrait can be added if the user has management permissions and the user has been saved.
            var canSave = this.WhenAnyValue(
                x => x.User,
                x => x.HasManagementPermissions,
                (u, p) => p && u.UserId > 0);

            #region Add User Portrait Command

            // The dialog is built and shown via Observable.Start on the main thread scheduler so
            // it runs on the UI thread; a cancelled dialog yields null, which the subscriber
            // ignores.
            AddPortraitCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                Entities.Media media = await Observable.Start(() =>
                {
                    var newMedia = new Entities.Media();

                    OpenFileDialog openFileDlg = new OpenFileDialog();
                    openFileDlg.DefaultExt = ".png";
                    openFileDlg.Filter = "Image Files (*.jpeg, *.jpg, *.png, *.gif)|*.jpeg; *.jpg; *.png; *.gif";

                    bool? result = openFileDlg.ShowDialog();
                    // ShowDialog returns false or null when nothing was chosen; GetValueOrDefault
                    // treats both as no selection.
                    if (result.GetValueOrDefault())
                    {
                        string filename = openFileDlg.FileName;
                        // Get File Type
                        string extension = Path.GetExtension(filename).ToLower();
                        FileType fileType;
                        // The extension was lower-cased first, so ".PNG" maps to PNG; any
                        // extension not listed is recorded as JPG.
                        switch (extension)
                        {
                            case ".png":
                                fileType = FileType.PNG;
                                break;
                            case ".gif":
                                fileType = FileType.GIF;
                                break;
                            case ".jpg":
                            case ".jpeg":
                                fileType = FileType.JPG;
                                break;
                            default:
                                fileType = FileType.JPG;
                                break;
                        }


                        // The whole file is read into memory as the media content; an IO error
                        // here surfaces through ThrownExceptions and is logged.
                        var bytes = File.ReadAllBytes(filename);
                        newMedia.Content = bytes;
                        newMedia.MediaType = MediaType.IMAGE;
                        newMedia.FileType = fileType;

                        return newMedia;
                    }
                    return null;
                }, RxApp.MainThreadScheduler);

                return media;
            }, canSave);

            // The provider returns the updated user; assigning it to User triggers the portrait
            // reload through the WhenAnyValue pipeline further down.
            AddPortraitCommand.Subscribe(media =>
            {
                if (media != null)
                {
                    User = _userProvider.UpdatePortraitForUser(User, media);
                }
            });
            // Subscribing to ThrownExceptions keeps failures away from ReactiveUI's default
            // exception handler, so they are only logged.
            AddPortraitCommand.ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Error Adding User Portrait", ex));

            #endregion

            #region SaveCommand

            var showCommandButton = this.WhenAnyValue(x => x.HasManagementPermissions);

            _saveConfirmation = new Interaction<string, bool>();
            // Saves User as it stands at execution time, not as it was when the command was
            // created.
            SaveCommand = ReactiveCommand.CreateFromTask(a =>
            {
                return _userProvider.SaveUserAsync(User);
            }, showCommandButton);

            SaveCommand.Subscribe(async result =>
            {
                // Check if this is an existing user
                if (result.SavedObject != null)
                {
                    // The saved entity replaces User, which reloads the portrait; the confirmation
                    // is awaited before any navigation happens.
                    User = result.SavedObject as Entities.User;

                    await _saveConfirmation.Handle(Resources.UserSaveConfirm);

                    // For a newly created user, IsNew is cleared and the top navigation entry is
                    // replaced by a new EditUserViewModel, which then adds the tabs it only builds
                    // for users that are not new.
                    if (result.IsNew)
                    {
                        // Refresh this view to clear new user mode
                        _user.IsNew = false;
    
                        // Hack to refresh the table overflow menu
                        HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
    
                        HostScreen.Router.Navigate.Execute(new EditUserViewModel(HostScreen, _user, HasManagementPermissions, _userProvider)).Subscribe();
                    }
                }
            });
            SaveCommand.ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Error Saving User", ex));

            #endregion

            #region Load User Portrait

            // With UserId 0 there is nothing to fetch, so null is passed on to
            // LoadProfileImageAsync.
            LoadUserPortraitCommand = ReactiveCommand.CreateFromTask(
                async _ =>
                {
                    if (User.UserId != 0)
                    {
                        return await _userProvider.GetUserPortraitAsync(User.UserId);
                    }

                    return null;
                });

            LoadUserPortraitCommand.Subscribe(media =>
            {
                LoadProfileImageAsync(media);
            });

            // Portrait load failures are logged here rather than reaching the default exception
            // handler.
            LoadUserPortraitCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error Loading User Portrait", ex));

            #endregion

            // Set the command on the wrapper to be shown in the view
            this.HeaderCommands = new List<CommandWrapper>()
            {
                new CommandWrapper()
                {
                    Content = Resources.Save,
                    Command = SaveCommand
                }
            };

            // WhenAnyValue emits the current User on subscription and on every later change, so
            // the portrait is loaded at start and after each save or portrait update.
            this.WhenAnyValue(x => x.User)
                .Select(a => Unit.Default)
                .InvokeCommand(this, x => x.LoadUserPortraitCommand);

            // Update Custom Fields if they refresh
            var settingsProvider = Locator.Current.GetService<ISettingsProvider>();
            // The delegate gives the registration the current User when a refresh happens rather
            // than the instance captured at construction.
            CustomFieldsRefreshRegistration.Register(this, this, settingsProvider, () => User);
        }

        /// <summary>
        /// Builds the bitmap on a scheduler taken from the caller's synchronization context, so the
        /// UserPortrait change notification is raised there rather than on a pool thread.
        /// </summary>
        private Task<BitmapSource> LoadProfileImageAsync(Entities.Media media)
        {
            TaskScheduler uiContext = TaskScheduler.FromCurrentSynchronizationContext();

            return Task.Factory.StartNew(
                () =>
                {
                    // Passes the media together with the default avatar resource path; the loaded
                    // image becomes UserPortrait and is also the task's result.
                    UserPortrait = ImageHelper.LoadImage(media, "\\Resources\\DefaultUserAvatar.jpg");
                    return UserPortrait;
                }, CancellationToken.None, TaskCreationOptions.None, uiContext);
        }

        #endregion

        #region IRoutableViewModel Properties

        /// <summary>
        /// Hostscreen (IScreen) index.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// URL part.
        /// </summary>
        public string UrlPathSegment => "editusergeneral";

        /// <summary>
        /// Activator of this view model.
        /// </summary>
        public ViewModelActivator Activator => _viewModelActivator;

        #endregion
    }
}
