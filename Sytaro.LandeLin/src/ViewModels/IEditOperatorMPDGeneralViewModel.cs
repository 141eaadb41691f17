/*
 * Defines an editor for an OperatorMPD record: the record, its connection info, its QR info, and
 * the operators as Guid key/value pairs. LoadOperatorMPDConnectionInfo and LoadOperators yield the
 * data shown. The save, config download and clear id commands each yield GenericSaveEventArgs,
 * while ResetCodesCommand returns an OperatorMPD. ParentViewModel links back to the tabbed
 * IEditOperatorMPDViewModel.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Models.AcsMpd;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorMPDGeneralViewModel : IRoutableViewModel, IEnableLogger
    {
        string Title { get; }
        OperatorMPD OperatorMPD { get; }
        OperatorMPDConnectionInfo OperatorMPDConnectionInfo { get; }
        /// <summary>
        /// Both load commands have setters, so the implementation can replace a command instance
        /// after construction.
        /// </summary>
        ReactiveCommand<Unit, OperatorMPDConnectionInfo> LoadOperatorMPDConnectionInfo { get; set; }
        AcsMpdQrInfo QrInfo { get; }
        CustomObservableCollection<SimpleGuidKeyValuePair> Operators { get; set; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> DownloaMpdConfigCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> ClearMPDIdCommand { get; }
        ReactiveCommand<Unit, OperatorMPD> ResetCodesCommand { get; }
        ReactiveCommand<Unit, IEnumerable<SimpleGuidKeyValuePair>> LoadOperators { get; set; }
        IEditOperatorMPDViewModel ParentViewModel { get; }
        ReactiveUI.Interaction<string, bool> SaveConfirmation { get; }
        bool HasManagementPermissions { get; }
    }
}
