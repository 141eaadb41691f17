/*
 * Backs a settings screen that edits how the client reaches its server: host, identity authority
 * URL, client secret and two ports. Values come either from an XML file, deserialized into
 * SytaroClientConfiguration, copied into a new ClientConfiguration and then into the bindable
 * properties by EditConfiguration, or from a record passed to EditConfiguration directly. Saving
 * may import the root certificate through CertificateStoreHelper, then copies the edited
 * properties back through UpdateConfiguration, hands the record to the provider and restarts the
 * application. The ClientConfiguration property is the shared record that loading replaces,
 * editing points at and saving writes into.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using System.Threading.Tasks;
using System.Configuration;
using System.IO;
using Sytaro.LandeLin.Providers;
using System.Xml;
using Splat;
using Sytaro.LandeLin.Support;
using Microsoft.Win32;
using System.Windows;
using Sytaro.Client.Entities;
using Akavache;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Support.NavigationEnums;
using Sytaro.Certificates;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;

namespace Sytaro.LandeLin.ViewModels
{
    public class ClientConfigurationViewModel : ReactiveObject, IClientConfigurationViewModel
    {
        #region Private Backing Fields
        private string _host;
        private string _identityAuthorityUrl;
        private string _identityClientSecret;
        /// <summary>
        /// Starting port values, replaced whenever EditConfiguration copies a record in.
        /// </summary>
        private int _serviceSecurePort = 8009;
        private int _serviceUnsecuredPort = 8011;
        /// <summary>
        /// Held on the view model only: UpdateConfiguration does not copy it into
        /// ClientConfiguration, so it serves just the certificate import on save.
        /// </summary>
        private string _base64EncodedRootCertificate;
        /// <summary>
        /// The record being edited; the bindable properties are copies of its fields until
        /// UpdateConfiguration writes them back.
        /// </summary>
        private ClientConfiguration _clientConfig;
        private IClientConfigurationProvider _clientConfigurationProvider;
        private bool _showRootCert;
        /// <summary>
        /// When non-blank, the load command reads this path instead of showing a file dialog.
        /// </summary>
        private string _loadConfigFileName = "";
        #endregion
        #region Expose Properties
        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _host, value);
            }
        }
        public string IdentityAuthorityUrl
        {
            get
            {
                return _identityAuthorityUrl;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _identityAuthorityUrl, value);
            }
        }
        public string IdentityClientSecret
        {
            get
            {
                return _identityClientSecret;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _identityClientSecret, value);
            }
        }
        public int ServiceSecurePort
        {
            get
            {
                return _serviceSecurePort;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _serviceSecurePort, value);
            }
        }
        public int ServiceUnsecuredPort
        {
            get
            {
                return _serviceUnsecuredPort;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _serviceUnsecuredPort, value);
            }
        }
        public string Base64EncodedRootCertificate
        {
            get
            {
                return _base64EncodedRootCertificate;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _base64EncodedRootCertificate, value);
            }
        }
        public ClientConfiguration ClientConfiguration
        {
            get
            {
                return _clientConfig;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _clientConfig, value);
            }
        }
        public bool ShowRootCert
        {
            get
            {
                return _showRootCert;
            }
            set
            {
                this.RaiseAndSetIfChanged( ref _showRootCert, value );
            }
        }

        public string LoadConfigFileName
        {
            get
            {
                return _loadConfigFileName;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _loadConfigFileName, value);
            }
        }
        #endregion

        #region Commands
        public ReactiveCommand<Unit, ClientConfiguration> LoadClientConfigurationFile { get; set; }
        public ReactiveCommand<Unit, bool> SaveConfiguration { get; set;}
        #endregion

        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        /// <summary>
        /// The provider falls back to the one registered with Splat's locator when none is passed.
        /// </summary>
        public ClientConfigurationViewModel(IScreen screen, IClientConfigurationProvider clientConfigurationProvider = null, string loadFileName = "") 
        {

            HostScreen = screen;
            LoadConfigFileName = loadFileName;
            _clientConfigurationProvider = clientConfigurationProvider ?? Splat.Locator.Current.GetService<IClientConfigurationProvider>();

            // IsNew is always true when the load command calls this, so the certificate view shows
            // exactly when the file carried non-blank certificate text.
            bool CanShowRootCert(bool isNew, string encodedRootCert)
            {
                return isNew && !string.IsNullOrWhiteSpace(encodedRootCert);
            }

            // A blank new configuration is created only when a file was chosen. Cancelling the
            // dialog keeps the configuration being edited and returns it.
            LoadClientConfigurationFile = ReactiveCommand.CreateFromTask(async x =>
            {
                string loadedFileName = string.Empty;
                if (string.IsNullOrWhiteSpace(LoadConfigFileName))
                {
                    loadedFileName = await OpenFileAsync();
                }
                else
                {
                    loadedFileName = LoadConfigFileName;
                }

                // An empty name, from a cancelled dialog or a blank setting, skips loading.
                if (!string.IsNullOrWhiteSpace(loadedFileName))
                {
                    ClientConfiguration = new ClientConfiguration()
                    {
                        IsNew = true
                    };

                    // Read errors are logged inside the method and give null rather than an
                    // exception here.
                    var config = DeserializeXMLFileToObject<SytaroClientConfiguration>(loadedFileName);

                    ClientConfiguration.Host = config.Host;
                    ClientConfiguration.IdentityAuthorityUrl = config.IdentityAuthorityUrl;
                    ClientConfiguration.IdentityClientSecret = config.IdentityClientSecret;
                    ClientConfiguration.ServiceSecurePort = config.ServiceSecurePort;
                    ClientConfiguration.ServiceUnsecuredPort = config.ServiceUnsecuredPort;
                    ClientConfiguration.Active = true;
                    // The certificate text stays on the view model; the new record gets no copy of
                    // it.
                    Base64EncodedRootCertificate = config.Base64EncodedRootCertificate;
                    ShowRootCert = CanShowRootCert(ClientConfiguration.IsNew, Base64EncodedRootCertificate);

                    // Copies the freshly filled record into the bindable properties and makes it
                    // the current ClientConfiguration again.
                    EditConfiguration(ClientConfiguration);
                }

                return ClientConfiguration;
            });

            LoadClientConfigurationFile.Subscribe(configs =>
            {
            });

            LoadClientConfigurationFile.ThrownExceptions.Subscribe(ex =>
            {
                // Shows a message localized for the current UI culture, then logs the exception.
                MessageBox.Show(Core.Properties.Resources.ResourceManager.GetString("ClientConfigLoadErrorMessageBox", Core.Localization.TranslationSource.Instance.CurrentCulture));
                this.Log().ErrorException("Error loading client configuration file", ex);
            });

            // Save stays disabled until the three text fields are non-blank and both ports are
            // nonzero; for example Host "srv" with ports 8009 and 0 gives false.
            IObservable<bool> isValid = this.WhenAnyValue(
                h => h.Host,
                ia => ia.IdentityAuthorityUrl,
                ic => ic.IdentityClientSecret,
                sp => sp.ServiceSecurePort,
                up => up.ServiceUnsecuredPort,
                (h, ia, ic, sp, up) =>
                    !string.IsNullOrWhiteSpace(h) &&
                    !string.IsNullOrWhiteSpace(ia) &&
                    !string.IsNullOrWhiteSpace(ic) &&
                    sp != 0 && up != 0);

            SaveConfiguration = ReactiveCommand.CreateFromTask(_ =>
            {
                // The work runs on a thread-pool thread, so the certificate import and provider
                // save do not block the UI.
                return Task.Run(async () =>
                {
                    if (!string.IsNullOrWhiteSpace(Base64EncodedRootCertificate))
                    {
                        // Only a record marked new gets the certificate imported; an existing one
                        // saves without touching the store.
                        if (ClientConfiguration.IsNew)
                        {
                            ImportCertificate();
                        }
                    }
                    else
                    {
                        this.Log().Info("Skipping certificate import. No root certificate provided.");
                    }

                    // Must run before UpdateConfiguration, which copies the edited properties into
                    // ClientConfiguration; afterwards the five field comparisons would all match.
                    var hasChanges = ConfigurationHasChanges();

                    await _clientConfigurationProvider.SaveClientConfiguration(UpdateConfiguration(),true,false);

                    return hasChanges;
                });
            }, isValid);

            // Every completed save shuts the WPF application down and restarts it through Windows
            // Forms, whatever the returned flag.
            SaveConfiguration.Subscribe(forceRestart =>
            {
                Application.Current.Shutdown();
                System.Windows.Forms.Application.Restart();
            });

            SaveConfiguration.ThrownExceptions.Subscribe(ex => 
            {
                // The localized template receives the exception's message as its first format
                // argument.
                MessageBox.Show(string.Format(Core.Properties.Resources.ResourceManager.GetString("ClientConfigErrorImporting", Core.Localization.TranslationSource.Instance.CurrentCulture), ex.Message)); 
            });

        }



        public bool ImportCertificate()
        {
            var rootCert = new X509Certificate2();

            // The Base64 text is passed as its ASCII bytes, not decoded first; Import is left to
            // parse that encoded form.
            byte[] rawData = Encoding.ASCII.GetBytes(Base64EncodedRootCertificate);

            rootCert.Import(rawData);

            // A false result is logged as a warning and returned; it does not stop the save.
            var success = CertificateStoreHelper.AddCertificateToRootStore(rootCert);

            if (!success)
            {
                this.Log().Warn("Unable to import certificate. Certificate may already exist or access was denied.");
            }

            return success;
        }

        public bool ConfigurationHasChanges()
        {
            // With no record being edited or no active configuration at the provider, a change is
            // assumed.
            if (ClientConfiguration == null || _clientConfigurationProvider.ActiveConfiguration == null)
                return true;

            // Reports no change only when all five edited fields equal the record's and the
            // provider's active host equals Host; a different active host alone counts as a
            // change.
            if (ClientConfiguration.Host == Host &&
                ClientConfiguration.IdentityAuthorityUrl == IdentityAuthorityUrl &&
                ClientConfiguration.IdentityClientSecret == IdentityClientSecret &&
                ClientConfiguration.ServiceSecurePort == ServiceSecurePort &&
                ClientConfiguration.ServiceUnsecuredPort == ServiceUnsecuredPort &&
                _clientConfigurationProvider.ActiveConfiguration.Host == Host)
            {
                return false;
            }

            return true;
        }

        public ClientConfiguration UpdateConfiguration()
        {
            // Creates a record marked new when nothing was loaded or edited yet.
            if (ClientConfiguration == null)
            {
                ClientConfiguration = new ClientConfiguration()
                {
                    IsNew = true
                };
            }

            ClientConfiguration.Host = Host;
            ClientConfiguration.IdentityAuthorityUrl = IdentityAuthorityUrl;
            // A server's configuration file names no client: this client's id is its own setting.
            ClientConfiguration.IdentityClientId = ConfigurationManager.AppSettings["IdentityClientId"];
            ClientConfiguration.IdentityClientSecret = IdentityClientSecret;
            ClientConfiguration.ServiceSecurePort = ServiceSecurePort;
            ClientConfiguration.ServiceUnsecuredPort = ServiceUnsecuredPort;
            ClientConfiguration.Active = true;

            // Gives the record an identity the first time it is saved; an existing Guid is kept.
            if (ClientConfiguration.Guid == Guid.Empty)
            {
                ClientConfiguration.NewGuid();
            }

            return ClientConfiguration;
        }

        public void EditConfiguration(ClientConfiguration editConfiguration)
        {
            // A null argument starts a blank new configuration.
            if (editConfiguration == null)
            {
                editConfiguration = new ClientConfiguration();
                editConfiguration.IsNew = true;
            }            

            // The certificate text and ShowRootCert are left as they were.
            Host = editConfiguration.Host;
            IdentityAuthorityUrl = editConfiguration.IdentityAuthorityUrl;
            IdentityClientSecret = editConfiguration.IdentityClientSecret;
            ServiceSecurePort = editConfiguration.ServiceSecurePort;
            ServiceUnsecuredPort = editConfiguration.ServiceUnsecuredPort;
            ClientConfiguration = editConfiguration;
        }

        private static void setAppSettingsValueAttributeByKey(XmlNode root, string keyName, string value)
        {
            var node = root.SelectSingleNode("appSettings/add[@key='" + keyName + "']");
            var attr = node.Attributes["value"];
            attr.Value = value;
        }

        #region Private Methods

        /// <summary>
        /// Wrapped in a completed Task so the load command can await it; the dialog itself runs
        /// synchronously.
        /// </summary>
        private Task<string> OpenFileAsync()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".xml";
            // A null dialog result is treated as accepted; only an explicit false returns an empty
            // name.
            if (openFileDialog.ShowDialog() ?? true)
            {
                return Task.FromResult(openFileDialog.FileName);
            }
            else
            {
                return Task.FromResult(string.Empty);
            }
        }

        public T DeserializeXMLFileToObject<T>(string XmlFilename)
        {
            T returnObject = default(T);
            // A null or empty name returns default(T) without touching the file system.
            if (string.IsNullOrEmpty(XmlFilename)) return default(T);

            try
            {
                // DTD processing is prohibited and no resolver is set, so a file with a DOCTYPE
                // throws and ends in the catch below.
                using (StreamReader xmlStream = new StreamReader(XmlFilename))
                using (XmlReader xmlReader = XmlReader.Create(xmlStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    returnObject = (T)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or malformed XML, is logged and default(T)
                // returned.
                this.Log().ErrorException("Error reading xml file", ex);
            }

            return returnObject;
        }
        #endregion

        #region IRoutableViewModel
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Fixed route segment ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment => "clientconfigurationviewmodel";
        /// <summary>
        /// Returns the single activator created with the view model.
        /// </summary>
        public ViewModelActivator Activator { get { return _viewModelActivator; } }
        #endregion
    }
}
