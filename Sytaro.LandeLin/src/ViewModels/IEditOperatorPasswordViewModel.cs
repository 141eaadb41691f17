/*
 * Defines a password change screen for an Operator that reuses ISetOperatorPasswordViewModel for
 * entry. ChangePassword reports a GenericResult rather than GenericSaveEventArgs.
 */
using Sytaro.Client.Entities;
using Sytaro.Core;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditOperatorPasswordViewModel : IRoutableViewModel, IEnableLogger
    {
        string Title { get; }
        Operator Operator { get; }
        ReactiveCommand<Unit, GenericResult> ChangePassword { get; }
        ISetOperatorPasswordViewModel SetPasswordVM { get; }
    }
}
