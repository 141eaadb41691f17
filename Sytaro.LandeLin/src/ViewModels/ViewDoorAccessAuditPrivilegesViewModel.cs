/*
 * Sets up a tab for the privileges part of a door access audit. The constructor takes the door and
 * credential providers, or resolves them from the Splat locator when they are null. It also sets a
 * localized title and a two-item breadcrumb trail that starts with the door name.
 */
using System.Collections.Generic;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Sytaro.LandeLin.Graphing.Models;
using Splat;
using System.Reactive;
using Sytaro.Core.Enums;
using Sytaro.Security;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;

namespace Sytaro.LandeLin.ViewModels
{
    public class ViewDoorAccessAuditPrivilegesViewModel : TabReactiveObject, IViewDoorAccessAuditPrivilegesViewModel
    {
        private IDoorProvider _doorProvider;
        private ICredentialProvider _credentialProvider;
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        public IScreen HostScreen { get; protected set; }

        public ViewDoorAccessAuditPrivilegesViewModel(IScreen screen, Door door, IDoorProvider doorProvider = null, CredentialProvider credentialProvider = null)
        {
            HostScreen = screen;

            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            // The title comes from the "DoorAccessAuditPriveleges" resource in the current UI
            // culture.
            _title = Core.Properties.Resources.ResourceManager.GetString("DoorAccessAuditPriveleges", Core.Localization.TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>(2) { door.Name, _title };
        }

        public string UrlPathSegment => "ViewDoorDirectUsers";
    }
}
