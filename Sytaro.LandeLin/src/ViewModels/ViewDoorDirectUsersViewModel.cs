/*
 * Sets up the tab for the users assigned directly to a door: it keeps the host screen, resolves
 * the door, user and credential providers, and builds the breadcrumb trail.
 */
using System.Collections.Generic;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class ViewDoorDirectUsersViewModel : TabReactiveObject, IViewDoorDirectUsersViewModel
    {
        #region internal properties

        private IDoorProvider _doorProvider;
        private IUserProvider _userProvider;
        private ICredentialProvider _credentialProvider;

        #endregion

        #region Public Properties

        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        public string UrlPathSegment => "ViewDoorDirectUsers";
        public IScreen HostScreen { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// door must not be null, because its Name is read for the breadcrumbs. Each provider
        /// argument left null is resolved from Splat's Locator instead.
        /// </summary>
        public ViewDoorDirectUsersViewModel(
            IScreen screen,
            Door door,
            IDoorProvider doorProvider = null,
            IUserProvider userProvider = null,
            ICredentialProvider credentialProvider = null)
        {
            HostScreen = screen;

            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();

            // The title is the "DoorDirectUsers" resource in the current culture, shown after the
            // door name in Breadcrumbs.
            _title = Resources.ResourceManager.GetString("DoorDirectUsers", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { door.Name, _title };
        }

        #endregion
    }
}
