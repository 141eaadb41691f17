/*
 * Exposes two ReactiveUI commands: one signals an expired token, the other carries an
 * access-denied exception.
 */
using System.Reactive;
using System.ServiceModel.Security;
using ReactiveUI;

namespace Sytaro.LandeLin.Identity
{
    public interface ITokenEventManager
    {

        ReactiveCommand<Unit, Unit> TokenExpired { get; }

        ReactiveCommand<SecurityAccessDeniedException, Unit> InvalidPermissions { get; }

    }
}
