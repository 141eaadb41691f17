using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a failure condition: the local value, or the default when IsDefault is set.
    /// </summary>
    public class FailureConditionWithDefaultViewModel : ReactiveObject
    {
        public FailureConditionWithDefaultViewModel(FailureConditionWithDefault item)
        {
            Item = item;
        }

        public FailureConditionWithDefault Item { get; }
    }
}
