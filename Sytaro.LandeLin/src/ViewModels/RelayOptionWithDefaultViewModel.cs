using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a relay option: the local value, or the default when IsDefault is set.
    /// </summary>
    public class RelayOptionWithDefaultViewModel : ReactiveObject
    {
        public RelayOptionWithDefaultViewModel(RelayOptionWithDefault item)
        {
            Item = item;
        }

        public RelayOptionWithDefault Item { get; }
    }
}
