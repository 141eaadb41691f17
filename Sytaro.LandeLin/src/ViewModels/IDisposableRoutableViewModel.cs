using System;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// A routable view model that releases its subscriptions when the section is left.
    /// </summary>
    public interface IDisposableRoutableViewModel : IRoutableViewModel, IDisposable
    {
    }
}
