/*
 * Implements the token event commands as ReactiveUI commands that do nothing but return Unit.
 * Executing one therefore only signals those subscribed to its results. Both commands are disposed
 * together.
 */
using ReactiveUI;
using System;
using System.Reactive;
using System.ServiceModel.Security;

namespace Sytaro.LandeLin.Identity
{
    public class TokenEventManager : ReactiveObject, ITokenEventManager, IDisposable
    {
        public ReactiveCommand<Unit, Unit> TokenExpired { get; }

        public ReactiveCommand<SecurityAccessDeniedException, Unit> InvalidPermissions { get; }

        private bool disposedValue = false;

        public TokenEventManager()
        {
            TokenExpired = ReactiveCommand.Create<Unit, Unit>(accessError =>
            {
                return Unit.Default;
            });

            InvalidPermissions = ReactiveCommand.Create<SecurityAccessDeniedException, Unit>(accessError =>
            {
                return Unit.Default;
            });
        }

        /// <summary>
        /// The disposedValue flag makes repeat calls do nothing. The commands are disposed only
        /// when disposing is true, but the flag is set either way, so a later call with true will
        /// not dispose them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    TokenExpired.Dispose();

                    InvalidPermissions.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
    }
}
