using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a door alarm option: the local value, or the default when IsDefault is set.
    /// </summary>
    public class DoorAlarmOptionsWithDefaultViewModel : ReactiveObject
    {
        public DoorAlarmOptionsWithDefaultViewModel(DoorAlarmOptionWithDefault item)
        {
            Item = item;
        }

        public DoorAlarmOptionWithDefault Item { get; }
    }
}
