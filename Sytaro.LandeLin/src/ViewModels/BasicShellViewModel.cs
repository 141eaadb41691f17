/*
 * Backs a WPF shell screen that loads client configurations from a provider resolved through
 * Splat's Locator and lets the user select, add, edit or delete them, or sign out and close. Every
 * loaded list is copied into one observable collection, and the active entry is exposed as
 * CurrentClientConfiguration. The add and edit commands and any non-null SelectedViewModel all
 * navigate through HostScreen's router. Except for Close, each command that has a ThrownExceptions
 * subscriber logs the error and puts a localized message in StatusUpdate. Deleting first asks the
 * view through the ConfirmRemoveClientConfiguration interaction, and a successful selection
 * restarts the whole application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Forms;
using Sytaro.Core.Common;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using Application = System.Windows.Application;

namespace Sytaro.LandeLin.ViewModels
{
	public class BasicShellViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
	{
        ICustomDialogManager _dialogManager;
        /// <summary>
        /// Resolved once in the constructor and shared by the load, select and delete commands.
        /// </summary>
        IClientConfigurationProvider _clientConfigurationProvider;

        /// <summary>
        /// The view must register a handler: it receives the configuration's Host and answers true
        /// to go ahead with the delete. Without a handler, ReactiveUI throws from Handle, and that
        /// error reaches the delete command's ThrownExceptions.
        /// </summary>
        readonly Interaction<string, bool> _confirmRemoveClientConfiguration;
        public Interaction<string, bool> ConfirmRemoveClientConfiguration => _confirmRemoveClientConfiguration;

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> Close { get; private set; }
        public ReactiveCommand<System.Reactive.Unit, List<ClientConfiguration>> GetClientConfigurationsCommand { get; private set; }
        public ReactiveCommand<System.Reactive.Unit, IEnumerable<ClientConfiguration>> GetCurrentClientConfigurationCommand { get; private set; }
        public ReactiveCommand<ClientConfiguration, IEnumerable<ClientConfiguration>> SelectClientConfigurationCommand { get; private set; }
        public ReactiveCommand<ClientConfiguration, System.Reactive.Unit> EditClientConfigurationCommand { get; private set; }
        public ReactiveCommand<ClientConfiguration, IEnumerable<ClientConfiguration>> DeleteClientConfigurationCommand { get; private set; }
        public ReactiveCommand<System.Reactive.Unit, IRoutableViewModel> AddClientConfigurationCommand { get; private set; }

        private string _statusUpdate;
        public string StatusUpdate
        {
            get { return _statusUpdate; }
            set
            {
                if (this.RaiseAndSetIfChanged(ref _statusUpdate, value) != null)
                    return;
            }
        }

        private bool _isFileMenuVisible;
	    public bool IsFileMenuVisible
	    {
	        get { return _isFileMenuVisible; }
	        set { this.RaiseAndSetIfChanged(ref _isFileMenuVisible, value); }
	    }

        /// <summary>
        /// Setting this to a non-null view model makes the constructor's subscription navigate the
        /// host router to it.
        /// </summary>
        private IRoutableViewModel _selectedViewModel;

        public IRoutableViewModel SelectedViewModel
        {
            get { return _selectedViewModel; }
            set { this.RaiseAndSetIfChanged(ref _selectedViewModel, value); }
        }

        private CustomObservableCollection<ClientConfiguration> _clientConfigurations;
        public CustomObservableCollection<ClientConfiguration> ClientConfigurations
        {
            get { return _clientConfigurations; }
            set
            {
                this.RaiseAndSetIfChanged(ref _clientConfigurations, value);
            }
        }

        private IClientConfigurationViewModel _clientConfigVM;

        public IClientConfigurationViewModel ClientConfigVM
        {
            get { return _clientConfigVM; }
            set { this.RaiseAndSetIfChanged(ref _clientConfigVM, value); }
        }

	    private ClientConfiguration _clientConfig;
	    public ClientConfiguration CurrentClientConfiguration
	    {
	        get { return _clientConfig; }
	        set
	        {
                this.RaiseAndSetIfChanged(ref _clientConfig, value);
	        }
	    }


        public BasicShellViewModel(IScreen screen)
		{        
            _clientConfigurationProvider = Locator.Current.GetService<IClientConfigurationProvider>();
	        HostScreen = screen;
            // Created once here; later loads clear and refill this same instance rather than
            // replacing it, so bindings to it stay attached.
            ClientConfigurations = new CustomObservableCollection<ClientConfiguration>();
            // Set before the WhenAnyValue subscription at the end of the constructor. That
            // subscription emits the current value at once, so the first load runs as soon as
            // construction finishes.
            IsFileMenuVisible = true;

            this._confirmRemoveClientConfiguration = new Interaction<string, bool>();
            
            // The null filter means clearing the selection never triggers navigation.
            this.WhenAnyValue(x => x.SelectedViewModel)
                .Where(vm => vm != null)
                .Subscribe(vm => {
                    HostScreen.Router.Navigate.Execute(vm);
                });

            Close = ReactiveCommand.CreateFromTask(async ct =>
            {
                // The sign-out is awaited before Shutdown is called, so it completes first.
                await IdentityManager.Instance.SignOutAsync();
                Application.Current.Shutdown();
            });

            GetClientConfigurationsCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                    return await _clientConfigurationProvider.GetClientConfigurationsAsync();
            });

            GetClientConfigurationsCommand.Subscribe(configs =>
            {

                // A null or empty result leaves the previous list, current configuration and
                // status text untouched.
                if (configs != null && configs.Count() > 0)
                {
                    ClientConfigurations.Clear();

                    foreach (ClientConfiguration c in configs)
                    {
                        ClientConfigurations.Add(c);
                    }

                    // The current configuration comes from the provider's ActiveConfiguration, not
                    // from any flag on the loaded items.
                    CurrentClientConfiguration = _clientConfigurationProvider.ActiveConfiguration;

                    this.Log().Info($"Client Configs loaded. Active config host: {CurrentClientConfiguration.Host}");
                    StatusUpdate = string.Format(Resources.ClientConfigsLoaded, CurrentClientConfiguration.Host);
                }
            });

            GetClientConfigurationsCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error retrieving Client Configs", ex);
                StatusUpdate = Resources.ClientConfigsLoadError; // Unable to load Client Configs
            });


            SelectClientConfigurationCommand = ReactiveCommand.CreateFromTask(async (ClientConfiguration config) =>
            {
                // The provider's result list is what decides, in the subscriber below, whether the
                // application restarts.
                return await _clientConfigurationProvider.SaveClientConfiguration(config, true);
            });

            SelectClientConfigurationCommand.Subscribe(configs =>
            {

                if (configs != null && configs.Count() > 0)
                {
                    // A non-empty result shuts down the WPF application, and Windows Forms Restart
                    // then launches a new instance of the process. An empty or null result does
                    // nothing here.
                    Application.Current.Shutdown();
                    System.Windows.Forms.Application.Restart();
                }

            });

            SelectClientConfigurationCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error selecting Client Config", ex);
                StatusUpdate = Resources.ClientConfigsSelectError; // Unable to select Client Config
            });


            AddClientConfigurationCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                // Each add resolves its own configuration view model from the locator and gives it
                // a blank configuration marked IsNew.
                var viewModel = Locator.Current.GetService<IClientConfigurationViewModel>(); ;
                viewModel.ClientConfiguration = new ClientConfiguration { IsNew = true };
                // The command's result is the view model returned by the router's Navigate
                // command.
                return await HostScreen.Router.Navigate.Execute(viewModel);
            });

            // The subscriber does nothing; navigation has already happened inside the command.
            AddClientConfigurationCommand.Subscribe(result =>
            {
            });

            AddClientConfigurationCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error creating new client configuration", ex);
                StatusUpdate = Resources.ClientConfigAddError; // Unable to add a new client configuration                
            });

            EditClientConfigurationCommand = ReactiveCommand.CreateFromTask(async (ClientConfiguration config) =>
            {
                if (config == null)
                {
                    config = new ClientConfiguration();
                    config.IsNew = true;
                }
                config.IsNew = false;

                var viewModel = Locator.Current.GetService<IClientConfigurationViewModel>();
                viewModel.EditConfiguration(config);
                await HostScreen.Router.Navigate.Execute(viewModel);

                return Unit.Default;
            });

            // Edit failures log and show the same message as add failures.
            EditClientConfigurationCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error creating new client configuration", ex);
                StatusUpdate = Resources.ClientConfigAddError; // Unable to add a new client configuration         
            });

            DeleteClientConfigurationCommand = ReactiveCommand.CreateFromTask(async (ClientConfiguration config) =>
            {

                // The command waits for the view's answer, using the host name as the prompt. A
                // null config throws here and is handled by ThrownExceptions.
                if (await _confirmRemoveClientConfiguration.Handle(config.Host))
                {
                    // Whatever list the provider returns after the delete replaces the collection
                    // in the subscriber.
                    return await _clientConfigurationProvider.SaveClientConfiguration(config, false, true);
                }

                // Declining saves nothing and hands back a copy of the current collection instead
                // of a provider result.
                return ClientConfigurations.ToList();
            });

            // On a decline, this rebuilds the collection from its own copy, so the same items are
            // added back.
            DeleteClientConfigurationCommand.Subscribe(configs =>
            {
                if (configs != null && configs.Count() > 0)
                {
                    ClientConfigurations.Clear();

                    foreach (ClientConfiguration c in configs)
                    {
                        ClientConfigurations.Add(c);
                        // If several items are Active, the last one wins. If none is Active,
                        // CurrentClientConfiguration keeps its earlier value, and that value is
                        // what the log and status report.
                        if (c.Active)
                            CurrentClientConfiguration = c; // set this as the active client config
                    }

                    this.Log().Info($"Client Config deleted. Active config host: {CurrentClientConfiguration.Host}");
                    StatusUpdate = string.Format(Resources.ClientConfigDeleted, CurrentClientConfiguration.Host);
                }
            });

            DeleteClientConfigurationCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error deleting client configuration", ex);
                StatusUpdate = Resources.ClientConfigDeleteError; // Unable to delete the client config
            });

            // When this is shown, get client configs from the provider
            this.WhenAnyValue(x => x.IsFileMenuVisible).Select(a => Unit.Default).InvokeCommand(this, x => x.GetClientConfigurationsCommand);


        }      

        #region Implementation of IScreen

        /// <summary>
        /// This is the route segment that identifies the shell in ReactiveUI routing.
        /// </summary>
        public string UrlPathSegment
        {
            get { return "Shell"; }
        }

        /// <summary>
        /// Assigned from the constructor's screen argument, and used for every navigation in this
        /// class.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        #endregion Implementation of IScreen
    }
}
