using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of an overwrite policy: the local value, or the default when IsDefault is set.
    /// </summary>
    public class OverwritePolicyWithDefaultViewModel : ReactiveObject
    {
        public OverwritePolicyWithDefaultViewModel(OverwritePolicyWithDefault item)
        {
            Item = item;
        }

        public OverwritePolicyWithDefault Item { get; }
    }
}
