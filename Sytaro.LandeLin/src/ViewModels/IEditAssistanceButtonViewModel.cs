/*
 * Exposes the titled page for one assistance button configuration, with a header and a management
 * permission flag.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditAssistanceButtonViewModel: IRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        AssistanceButtonConfiguration Button { get; }
        bool HasManagementPermissions { get; }
    }
}
