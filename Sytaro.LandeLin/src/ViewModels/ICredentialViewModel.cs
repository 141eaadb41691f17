/*
 * Exposes a credential together with its user: the user, full name, credential DTO, presented-card
 * flags, a stamped id string and the portrait as a WPF BitmapSource. It has commands to navigate,
 * wipe and deactivate, write to a card, assign the credential, create a user and load the
 * portrait. It also offers user lists with and without a default entry and the last crypto
 * credential id as bytes.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using System.Reactive;
using System.Windows.Media.Imaging;
using Sytaro.Core.Common;
using DynamicData.Binding;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;

namespace Sytaro.LandeLin.ViewModels
{
    public interface ICredentialViewModel
    {
        string UserFullName { get; set; }
        User User { get; set; }
        CredentialDTO Credential { get; set; }
        bool CardPresented { get; }
        bool PresentedCardIsEmpty { get; }
        bool PresentedCardHasCredential { get; }
        string StampedIdDisplayString { get; }
        ReactiveCommand<Unit, Unit> NavigateToCredential { get; }
        /// <summary>
        /// Both card-writing commands yield WriteToCardInfo, so their results can be handled the
        /// same way.
        /// </summary>
        ReactiveCommand<Unit, WriteToCardInfo> WipeAndDeactivateCredential { get; }
        ReactiveCommand<Unit, WriteToCardInfo> WriteToCardCommand { get; }
        ReactiveCommand<Unit, Unit> AssignCredentialToUser { get; }
        ReactiveCommand<Unit, User> CreateNewUser { get; }
        BitmapSource UserPortrait { get; }
        ReactiveCommand<Unit, Media> LoadUserPortraitCommand { get; }
        ReadOnlyObservableCollection<SimpleKeyValuePair> UserKeyValueList { get; }
        ObservableCollectionExtended<SimpleKeyValuePair> UserKeyValueListWithDefault { get; }
        bool KeepExpanded {get;set;}
        int SelectedAssignUserId { get; set; }
        byte[] LastCryptoCredentialId { get; }
    }
}
