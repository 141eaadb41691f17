/*
 * Sets up a settings tab that has only a host screen, a title and a two-entry breadcrumb trail. It
 * defines no commands and no configuration state.
 */
using System.Collections.Generic;
using ReactiveUI;
using Splat;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditOperatorSettingsViewModel : TabReactiveObject, IEditOperatorSettingsViewModel
    {
        #region Fields

        private Providers.ISettingsProvider _settingsProvider;

        #endregion

        #region Constructor

        public EditOperatorSettingsViewModel(
            IScreen screen,
            Providers.ISettingsProvider settingsProvider = null,
            bool hasManagementPermissions = false
        )
        {
            HostScreen = screen;
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<Providers.ISettingsProvider>();

            // Unlike the other settings tabs, the title and breadcrumb labels here are fixed
            // English strings instead of resource lookups, so they do not follow the current
            // culture.
            _title = "My Settings";
            var settingsLabel = "Settings";
            Breadcrumbs = new List<string>() { settingsLabel, _title };
        }

        #endregion

        #region Properties

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get { return "editcredentialdefaultsettings"; }
        }

        #endregion
    }
}
