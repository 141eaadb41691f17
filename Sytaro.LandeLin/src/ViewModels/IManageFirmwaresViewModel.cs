/*
 * Defines the contract for a controller firmware screen: a list of firmware files with a
 * selection, online/offline filters and search. Uploading goes through three view interactions in
 * turn: one collects a hash string to check, one confirms going on when the hash is invalid, and
 * one reports a completed or failed result. Delete works on one file or on the whole selection.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Sytaro.LandeLin.Support;
    using Sytaro.Client.Entities;
    using Sytaro.Core.Firmware;
    using ReactiveUI;
    using System.Reactive;

    public interface IManageFirmwaresViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        IEnumerable<string> Breadcrumbs { get; }

        Interaction<string, bool> ConfirmDelete { get; }
        /// <summary>
        /// Unlike the bool confirmations, this interaction returns a string from the view.
        /// </summary>
        Interaction<string, string> UploadValidateHash { get; }
        Interaction<string, bool> ConfirmInvalidHash { get; }
        Interaction<FirmwareProcessed<FirmwareFile>, bool> ConfirmUploadCompleteOrError { get; }

        bool AllSelected { get; set; }

        ReadOnlyObservableCollection<FirmwareFile> FirmwareFiles { get; }
        ReadOnlyObservableCollection<FirmwareFile> SelectedFirmwareFiless { get; }

        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }
        bool OnlineFilter { get; set; }
        bool OfflineFilter { get; set; }
        string SearchText { get; set; }

        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        /// <summary>
        /// Yields a FirmwareProcessed&lt;FirmwareFile&gt;, which has the same type as the input to
        /// ConfirmUploadCompleteOrError.
        /// </summary>
        ReactiveCommand<Unit, FirmwareProcessed<FirmwareFile>> UploadControllerFirmwareCommand { get; }
        ReactiveCommand<FirmwareFile, string> DeleteControllerFirmwareCommand { get; }
        ReactiveCommand<Unit, IEnumerable<string>> DeleteSelectedControllerFirmwaresCommand { get; }
    }
}
