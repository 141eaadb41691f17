/*
 * Declares what a credential management screen offers its view: commands to load, add, edit,
 * remove, close and blacklist credentials, the bound credential list, a loading flag and the
 * nested edit view model. Two string-to-bool interactions let the implementation ask the view for
 * an answer, one for removal and one for blacklisting.
 */
using System.Collections.Generic;
using Sytaro.Core;
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using DynamicData;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Splat;
using DynamicData.Binding;
using ReactiveUI;
using Sytaro.Core.Common;
using Newtonsoft.Json;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Views;
using Sytaro.LandeLin.Support;
using Sytaro.Client.Proxies;
using System.Windows;
using System.Windows.Media.Animation;
using System.Diagnostics.Eventing.Reader;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IManageUserCredentialsViewModel : IDisposableRoutableViewModel
    {
        /// <summary>
        /// This command emits CredentialDTO items rather than full Credential entities.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<CredentialDTO>> LoadCommand { get; }
        ReactiveCommand<Unit, Unit> NewCredentialCommand { get; }
        ReactiveCommand<CredentialDTO, Unit> EditCredentialCommand { get; }
        ReactiveCommand<CredentialDTO, string> RemoveCredentialCommand { get; }
        ReactiveCommand<Unit, IRoutableViewModel> CloseCredentialCommand { get; }
        /// <summary>
        /// This command emits a list of Credential entities, not DTOs, unlike LoadCommand.
        /// </summary>
        ReactiveCommand<Unit, List<Credential>> BlackListAllCredentialsCommand { get; }
        Interaction<string, bool> ConfirmRemove { get; }
        Interaction<string, bool> ConfirmBlacklist { get; }
        ObservableCollectionExtended<CredentialDTO> Credentials { get; }
        bool IsLoadingList { get; }
        EditCredentialViewModel EditCredentialVM { get; }
    }
}
