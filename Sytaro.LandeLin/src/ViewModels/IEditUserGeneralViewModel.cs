/*
 * Defines the general tab for editing a User: the User, its portrait as a WPF BitmapSource, a
 * validation period sub view model, and organization choices. AddPortraitCommand and
 * LoadUserPortraitCommand each yield a Sytaro.Client.Entities.Media, and SaveCommand yields
 * GenericSaveEventArgs.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Windows.Media.Imaging;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditUserGeneralViewModel
    {
        string Title { get; }
        User User { get; }
        BitmapSource UserPortrait { get; }
        IntegerWithDefaultViewModel ValidationPeriodVM { get; }

        ReactiveCommand<Unit, Sytaro.Client.Entities.Media> AddPortraitCommand { get; }

        ReactiveCommand<Unit, Sytaro.Client.Entities.Media> LoadUserPortraitCommand { get; }

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ReactiveUI.Interaction<string, bool> SaveConfirmation { get; }
        /// <summary>
        /// Read-only to consumers, so the organization list changes only through the
        /// implementation. HasParentOrg and EnableOrganizations sit alongside it as get-only flags.
        /// </summary>
        ReadOnlyObservableCollection<Organization> AvailableOrganizations { get; }
        bool HasParentOrg { get; }
        bool EnableOrganizations { get; }
        // Hide or show Panels based upon Operator's Role permissions
        bool HasManagementPermissions { get; }
    }
}
