using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a door position switch option: the local value, or the default when IsDefault is set.
    /// </summary>
    public class DoorPostionSwitchOptionWithDefaultViewModel : ReactiveObject
    {
        public DoorPostionSwitchOptionWithDefaultViewModel(DoorPostionSwitchOptionWithDefault item)
        {
            Item = item;
        }

        public DoorPostionSwitchOptionWithDefault Item { get; }
    }
}
