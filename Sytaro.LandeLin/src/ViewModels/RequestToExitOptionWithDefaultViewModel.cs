using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a request-to-exit option: the local value, or the default when IsDefault is set.
    /// </summary>
    public class RequestToExitOptionWithDefaultViewModel : ReactiveObject
    {
        public RequestToExitOptionWithDefaultViewModel(RequestToExitOptionWithDefault item)
        {
            Item = item;
        }

        public RequestToExitOptionWithDefault Item { get; }
    }
}
