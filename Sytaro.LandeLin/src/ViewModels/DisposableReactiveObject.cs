using System;
using System.Reactive.Disposables;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// A ReactiveObject that owns subscriptions: whatever is added to <see cref="Disposables"/> is released when
    /// it is disposed, after the <see cref="Disposing"/> handlers have run.
    /// </summary>
    public class DisposableReactiveObject : ReactiveObject, IDisposable
    {
        private bool _disposed;

        public event EventHandler Disposing;

        protected CompositeDisposable Disposables { get; } = new CompositeDisposable();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing)
            {
                Disposing?.Invoke(this, EventArgs.Empty);
                Disposables.Dispose();
            }
        }
    }
}
