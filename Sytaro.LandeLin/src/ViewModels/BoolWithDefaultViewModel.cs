using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of an on/off setting: the local value, or the default when IsDefault is set.
    /// </summary>
    public class BoolWithDefaultViewModel : ReactiveObject
    {
        public BoolWithDefaultViewModel(BoolWithDefault item)
        {
            Item = item;
        }

        public BoolWithDefault Item { get; }
    }
}
