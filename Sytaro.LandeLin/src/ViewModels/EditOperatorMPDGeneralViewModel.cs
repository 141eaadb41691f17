/*
 * Edits the general settings of one OperatorMPD record and saves them through an
 * IOperatorMPDProvider. The constructor wires ReactiveUI commands for saving, clearing the linked
 * MPDId, resetting codes, loading connection info and loading the operator list. Each command is
 * gated by the current user's management claim and, for saves, by field checks. Results flow back
 * into the OperatorMPD, OperatorMPDConnectionInfo and Operators properties that the view binds to.
 * A save that creates a record replaces the top navigation entry with a fresh
 * EditOperatorMPDViewModel built around the stored record. Connection info and QR data are
 * reloaded whenever the record's IsNew value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Sytaro.Core.UI;
using reactive = ReactiveUI;
using ReactiveUI;
using Sytaro.Core.Contracts;
using Sytaro.Security;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Identity;
using Models.AcsMpd;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Client.Contracts;
using Splat;


namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Acts as a routable tab that is hosted by an IScreen; its commands report outcomes through
    /// the shell's StatusUpdate and the SaveConfirmation interaction.
    /// </summary>
    public class EditOperatorMPDGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEnableLogger, IEditOperatorMPDGeneralViewModel, IActivatableViewModel
    {
        /// <summary>
        /// Resolved once from the Splat locator when the instance is created; every command result
        /// and handled error writes its status text here.
        /// </summary>
        private ShellViewModel _shellViewModel = Splat.Locator.Current.GetService<ShellViewModel>();
        /// <summary>
        /// Lets the view show a confirmation message after a save or code reset, and the command
        /// subscribers await it before they continue.
        /// </summary>
        private readonly reactive::Interaction<string, bool> _saveConfirmation;
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        private OperatorMPD _operatorMPD;
        private OperatorMPDConnectionInfo _operatorMPDConnectionInfo;
        private AcsMpdQrInfo _qrInfo;
        private bool _hasManagementPermissions = false;
        private CustomObservableCollection<SimpleGuidKeyValuePair> _operators = null;
        private IOperatorMPDProvider _operatorMPDProvider = null;
        private IUserProvider _operatorProvider = null;
        private IServiceFactory _serviceFactory = null;
        private IEditOperatorMPDViewModel _parentViewModel;

        /// <summary>
        /// The optional service factory and provider fall back to the Splat locator, so callers
        /// only pass them to override the registered services. A null operatorMPD is replaced by an
        /// empty record that is treated as new.
        /// </summary>
        public EditOperatorMPDGeneralViewModel(reactive.IScreen screen, OperatorMPD operatorMPD, IServiceFactory serviceFactory = null, IOperatorMPDProvider operatorMPDProvider = null)
        {
            _serviceFactory = serviceFactory ?? Splat.Locator.Current.GetService<IServiceFactory>();
            HostScreen = screen;
            _operatorMPDProvider = operatorMPDProvider ?? Splat.Locator.Current.GetService<IOperatorMPDProvider>();

            // Read once here; the value is not refreshed if the principal's claims change later.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.MobileProgrammingDeviceModuleManage.Type);

            // Uses the permission alone, with no field checks, and only ResetCodesCommand takes
            // it.
            var canSave = this.WhenAnyValue(x => x.HasManagementPermissions);

            // The factory is not checked this way; a missing IServiceFactory only shows up as an
            // error when LoadOperators runs.
            if (_operatorMPDProvider == null)
            {
                throw new Exception("Could not locate provider.");
            }
            _title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("General", TranslationSource.Instance.CurrentCulture);

            string breadcrumb = string.Empty;
            // An OperatorMPDId of 0 marks an unsaved record, so the breadcrumb uses the localized
            // "OperatorNew" text instead of the device name.
            if (operatorMPD != null && operatorMPD.OperatorMPDId != 0)
                breadcrumb = operatorMPD.Name;
            else
                breadcrumb = Sytaro.Core.Properties.Resources.ResourceManager.GetString("OperatorNew", TranslationSource.Instance.CurrentCulture);

            Breadcrumbs = new List<string>() { breadcrumb, _title };
            if (operatorMPD == null)
            {
                operatorMPD = new OperatorMPD();
            }
            OperatorMPD = operatorMPD;


            _saveConfirmation = new reactive::Interaction<string, bool>();
            // Saving needs permission, a non-empty name and a chosen operator. For example, with
            // permission and name "A" but OperatorUserGuid still Guid.Empty, the result is false
            // and the command stays disabled.
            var canSaveValues = this.WhenAnyValue(vm => vm.OperatorMPD.Name, vm => vm.OperatorMPD.OperatorUserGuid, vm => vm.HasManagementPermissions, (name, guid, p) => p && !String.IsNullOrEmpty(name) && guid != default(Guid));
            SaveCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                return await _operatorMPDProvider.SaveOperatorMPDAsync(OperatorMPD);

            }, canSaveValues);

            // Runs after each successful save. A SavedObject that is null is ignored, and
            // OperatorMPD is replaced with the provider's returned copy so that later edits act on
            // the stored state.
            SaveCommand.Subscribe(async result =>
            {
                if (result.SavedObject != null)
                {
                    OperatorMPD = result.SavedObject as OperatorMPD;
                    await _saveConfirmation.Handle(string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("MobileDeviceSaveConfirm", TranslationSource.Instance.CurrentCulture)));
                    if (result.IsNew)
                    {
                        _operatorMPD.IsNew = false;
                        // For a newly created record, the current top of the router stack is
                        // dropped and a new editor for the saved record is pushed, so the stack
                        // keeps one editor for the device instead of the creation form.
                        HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                        await HostScreen.Router.Navigate.Execute(new EditOperatorMPDViewModel(HostScreen, _operatorMPD));
                    }
                    _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Saved", TranslationSource.Instance.CurrentCulture);
                }
            });
            // Provider failures land here instead of faulting the command; the raw exception
            // message is shown as the shell status.
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error saving mobile device for Edit Mobile Device General", ex);
                _shellViewModel.StatusUpdate = ex.Message;
            });


            // Enabled only with permission and a non-null, non-empty MPDId; for example, an MPDId
            // of null or Guid.Empty disables the command.
            var canClearMPDId = this.WhenAnyValue(vm => vm.OperatorMPD.MPDId, vm => vm.HasManagementPermissions,
                (mpdId, p) => p && mpdId.HasValue && mpdId != default(Guid));

            ClearMPDIdCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // The link is cleared on the live object before saving, so the previous value is
                // kept in order to restore it.
                var previousMPDId = OperatorMPD.MPDId;
                OperatorMPD.MPDId = null;
                GenericSaveEventArgs result;
                try
                {
                    result = await _operatorMPDProvider.SaveOperatorMPDAsync(OperatorMPD);
                }
                catch
                {
                    // Restores the old MPDId if the save throws, so the form still matches the
                    // stored record; the rethrow sends the error to ThrownExceptions.
                    OperatorMPD.MPDId = previousMPDId;
                    throw;
                }
                return result;

            }, canClearMPDId);

            // Handles the result in the same way as SaveCommand, including the navigation swap for
            // a newly created record.
            ClearMPDIdCommand.Subscribe(async result =>
            {
                if (result.SavedObject != null)
                {
                    OperatorMPD = result.SavedObject as OperatorMPD;
                    await _saveConfirmation.Handle(string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("MobileDeviceSaveConfirm", TranslationSource.Instance.CurrentCulture)));
                    if (result.IsNew)
                    {
                        _operatorMPD.IsNew = false;
                        HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                        await HostScreen.Router.Navigate.Execute(new EditOperatorMPDViewModel(HostScreen, _operatorMPD));
                    }
                    _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Saved", TranslationSource.Instance.CurrentCulture);
                }
            });
            ClearMPDIdCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error clearing device link for Edit Mobile Device General", ex);
                _shellViewModel.StatusUpdate = ex.Message;
            });

            // Runs the same provider save as SaveCommand under the same enabling rules, and has no
            // result subscriber.
            DownloaMpdConfigCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                return await _operatorMPDProvider.SaveOperatorMPDAsync(OperatorMPD);

            }, canSaveValues);

            DownloaMpdConfigCommand.ThrownExceptions.Subscribe(ex =>
            {
            });

            // Only the Save command appears in the tab header; the other commands are bound
            // elsewhere.
            HeaderCommands = new List<CommandWrapper>()
            {
                new CommandWrapper() { Content = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand}
            };

            Operators = new CustomObservableCollection<SimpleGuidKeyValuePair>();
            // Only the permission flag is needed here; the provider returns a record carrying the
            // new ComCode and KeyCode.
            ResetCodesCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _operatorMPDProvider.ResetOperatorMPDCodesAsync(OperatorMPD);
            }, canSave);

            // The subscriber is async void, so the confirmation, the code copy and the reload run
            // after the command has already completed.
            ResetCodesCommand.Subscribe(async op =>
            {
                if (op != null)
                {
                    await _saveConfirmation.Handle(string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("MobileDeviceCodeReset", TranslationSource.Instance.CurrentCulture)));

                    // Writes the new codes to the constructor's operatorMPD argument, which is the
                    // object first assigned to OperatorMPD.
                    operatorMPD.ComCode = op.ComCode;
                    operatorMPD.KeyCode = op.KeyCode;
                    // Reloads the connection info so that the displayed codes and QR data pick up
                    // the new values.
                    LoadOperatorMPDConnectionInfo.Execute().Subscribe();
                    _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("MobileDeviceCodesUpdated", TranslationSource.Instance.CurrentCulture);
                }
            });
            ResetCodesCommand.ThrownExceptions.Subscribe(ex =>
            {
            });

            // Returns null for a new record because it has no id yet; the subscriber ignores a
            // null result and keeps the earlier info.
            LoadOperatorMPDConnectionInfo = ReactiveCommand.CreateFromTask(async _ =>
             {
                 OperatorMPDConnectionInfo conInfo = null;
                 if (!operatorMPD.IsNew)
                 {
                     conInfo = await _operatorMPDProvider.GetOperatorMPDConnectionInfoAsync(operatorMPD.OperatorMPDId);
                 }
                 return conInfo;
             });

            // A new service client is created on every run, and the result is the full operator
            // list as key/value pairs.
            LoadOperators = ReactiveCommand.CreateFromTask(async _ =>
            {
                var factory = _serviceFactory.CreateClient<IOperatorService>();
                return await factory.GetAllOperatorsAsSimpleGuidKeyValuePairAsync();
            });
            LoadOperators.Subscribe(result =>
            {
                if (result != null)
                {
                    Operators.Clear();
                    // The flag is true only if no operator has been chosen yet. For example, with
                    // Guid.Empty and three operators returned, the first item's key becomes
                    // OperatorUserGuid and the other two are only added to the list.
                    bool defaultOperatorSelected = OperatorMPD.OperatorUserGuid == Guid.Empty;
                    foreach (var item in result)
                    {
                        Operators.Add(item);

                        if (defaultOperatorSelected)
                        {
                            OperatorMPD.OperatorUserGuid = item.Key;
                            defaultOperatorSelected = false;
                        }
                    }
                }
            });
            LoadOperators.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading operators for Edit Mobile Device General", ex);
            });

            // A null result leaves both the QR info and the connection info unchanged.
            LoadOperatorMPDConnectionInfo.Subscribe(result =>
            {
                if (result != null)
                {
                    // QrInfo raises no change notification of its own, so it is set before
                    // OperatorMPDConnectionInfo; the notification for that property then finds
                    // QrInfo already current.
                    _qrInfo = GetQrInfo(result);
                    this.OperatorMPDConnectionInfo = result;
                }
            });
            LoadOperatorMPDConnectionInfo.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading operator connection info for Edit Mobile Device General", ex);
            });

            // WhenAnyValue emits the current value on subscription, so the connection info loads
            // once during construction and again when the value seen through OperatorMPD.IsNew
            // changes, for example after a save.
            this.WhenAnyValue(x => x.OperatorMPD.IsNew)
              .Select(_ => Unit.Default)
              .InvokeCommand(this, x => x.LoadOperatorMPDConnectionInfo);
        }

        /// <summary>
        /// Copies the connection fields into the QR model; the proxy address becomes Host and the
        /// MPD port becomes Port.
        /// </summary>
        private AcsMpdQrInfo GetQrInfo(OperatorMPDConnectionInfo connectionInfo)
        {
            var info = new AcsMpdQrInfo()
            {
                ComCode = connectionInfo.ComCode,
                KeyCode = connectionInfo.KeyCode,
                Host = connectionInfo.NetworkACSAddress,
                Port = connectionInfo.NetworkMPDPort,
                ProxyInstallationId = connectionInfo.ProxyInstallationId,
                NamingConvention = connectionInfo.ProxyNamingConvention,
                IsDynamic = connectionInfo.ProxyIsDynamic,
            };
            // ProxyPreferredProxies is added to Preferred as one entry and is not split into
            // items.
            info.Preferred.Add(connectionInfo.ProxyPreferredProxies);
            return info;
        }

        /// <summary>
        /// The view must register a handler for this interaction, since each save and code-reset
        /// subscriber awaits Handle before it continues.
        /// </summary>
        public reactive::Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public OperatorMPD OperatorMPD
        {
            get { return _operatorMPD; }
            set
            {
                this.RaiseAndSetIfChanged(ref _operatorMPD, value);
            }
        }

        public OperatorMPDConnectionInfo OperatorMPDConnectionInfo
        {
            get { return _operatorMPDConnectionInfo; }
            set
            {
                this.RaiseAndSetIfChanged(ref _operatorMPDConnectionInfo, value);
            }
        }

        /// <summary>
        /// Derived from the last non-null connection info; it is null until a load returns data.
        /// </summary>
        public AcsMpdQrInfo QrInfo => _qrInfo;

        public CustomObservableCollection<SimpleGuidKeyValuePair> Operators
        {
            get { return _operators; }
            set { this.RaiseAndSetIfChanged(ref _operators, value); }
        }

        public IEditOperatorMPDViewModel ParentViewModel
        {
            get { return _parentViewModel; }
            set
            {
                this.RaiseAndSetIfChanged(ref _parentViewModel, value);
            }
        }

        /// <summary>
        /// The setter is private, so only the constructor's claim check sets this value.
        /// </summary>
        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }

        /// <summary>
        /// Its public setter allows replacement, but the subscriptions made in the constructor stay
        /// attached to the original instance.
        /// </summary>
        public ReactiveCommand<Unit, OperatorMPDConnectionInfo> LoadOperatorMPDConnectionInfo { get; set; }
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        public ReactiveCommand<Unit, GenericSaveEventArgs> DownloaMpdConfigCommand { get; set; }
        public ReactiveCommand<Unit, GenericSaveEventArgs> ClearMPDIdCommand { get; private set; }

        public ReactiveCommand<Unit, OperatorMPD> ResetCodesCommand { get; set; }
        public ReactiveCommand<Unit, IEnumerable<SimpleGuidKeyValuePair>> LoadOperators { get; set; }

        #region IRoutableViewModel

        public IScreen HostScreen
        {
            get;
            protected set;
        }

        /// <summary>
        /// A fixed route segment for the ReactiveUI router, the same for every instance.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                return "editoperatormpdgeneral";
            }
        }
        #endregion IRoutableViewModel

        /// <summary>
        /// Exposes the activator that the view uses for WhenActivated scoping; this class registers
        /// no activation work of its own.
        /// </summary>
        public ViewModelActivator Activator
        {
            get { return _viewModelActivator; }
        }
    }
}
