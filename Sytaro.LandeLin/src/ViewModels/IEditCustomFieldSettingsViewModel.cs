#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System.Reactive;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.ViewModels.Settings;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditCustomFieldSettingsViewModel : IRoutableViewModel
    {
        #region Properties

        string Title { get; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        Interaction<string, bool> SaveConfirmation { get; }
        Interaction<string, bool> ValidationError { get; }
        ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; }

        #endregion

        #region Viewmodel Properties

        SytaroConfiguration Configuration { get; }

        bool HasManagementPermissions { get; }

        EditCustomFieldDefinitionListViewModel CustomSystemFieldsViewModel { get; }
        EditCustomFieldDefinitionListViewModel CustomOrganizationFieldsViewModel { get; }
        EditCustomFieldDefinitionListViewModel CustomUserFieldsViewModel { get; }
        EditCustomFieldDefinitionListViewModel CustomCredentialFieldsViewModel { get; }
        EditCustomFieldDefinitionListViewModel CustomDoorFieldsViewModel { get; }
        EditCustomFieldDefinitionListViewModel CustomDoorGroupFieldsViewModel { get; }
        #endregion
    }
}
#endif
