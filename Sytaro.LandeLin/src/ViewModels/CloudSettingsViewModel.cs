/*
 * Checks the credential-module permission through a service resolved from Splat, then builds a
 * header with localized back text and a collection of two tabs, cloud configuration and shareable
 * data, each created with the same host screen. The header is the only object registered in the
 * CompositeDisposable, so Dispose releases just the header.
 */
using System;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Akavache;
using System.Reactive;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using System.Reactive.Disposables;
using Sytaro.LandeLin.Identity;
using Splat;
using Sytaro.LandeLin.Support.NavigationEnums;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Tabbed screen for cloud settings. It is built only when the credential module is enabled.
    /// </summary>
    public class CloudSettingsViewModel : ReactiveObject, ICloudSettingsViewModel
    {
        #region Exposed Properties
        /// <summary>
        /// The resource is looked up on every read, so the title follows whatever culture is
        /// current at that moment.
        /// </summary>
        public string Title => Core.Properties.Resources.ResourceManager.GetString("CloudSettings", Core.Localization.TranslationSource.Instance.CurrentCulture);

        private HeaderViewModel _header;
        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }
        
        /// <summary>
        /// This holds all the tabs for the CloudSettings Control screen
        /// </summary>
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get => _tabItems;
            set => this.RaiseAndSetIfChanged(ref _tabItems, value);
        }

        private TabReactiveObject _selectedItem;
        public TabReactiveObject SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        #endregion
        #region Implement ICloudSettingsViewModel
        /// <summary>
        /// Created along with the instance, so Dispose still works when the constructor returned
        /// early and nothing was added.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        public CloudSettingsViewModel(IScreen screen) 
        {
            //  Permission Service
            var permission = Locator.Current.GetService<IPermissionService>();
            //  Validate Proper Permissions First
            if (!permission.CheckPermission(helper => helper.CredentialModuleEnabled)) return;
            // After an early return above, HostScreen, Header, TabItems and SelectedItem all stay
            // at their default of null.
            HostScreen = screen;

            //  Header View Model
            Header = new HeaderViewModel(screen);
            Header.BackText = Core.Properties.Resources.ResourceManager.GetString("CloudBacktext", Core.Localization.TranslationSource.Instance.CurrentCulture);
            // Disposing this view model also disposes the header.
            _disposables.Add(Header);

            //  Tabs Setup
            _tabItems = new CustomObservableCollection<TabReactiveObject>()
            {
                new CloudConfigurationViewModel(screen),
                new ShareableDataSettingsViewModel(screen)
            };
            // The cloud configuration tab is selected first.
            _selectedItem = _tabItems[0];
        }
        #endregion
        #region Implement IRoutableViewModel
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "cloudsettings";
        #endregion
        #region Implement IDisposable
        /// <summary>
        /// CompositeDisposable ignores repeated disposal, so calling this more than once does
        /// nothing further.
        /// </summary>
        public void Dispose()
        {
            _disposables.Dispose();
        }
        #endregion
    }
}
