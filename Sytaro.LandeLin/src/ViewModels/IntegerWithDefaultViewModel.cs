using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of a number setting: the local value, kept between Minimum and Maximum and stepped by
    /// ItemInterval, or the default when IsDefault is set.
    /// </summary>
    public class IntegerWithDefaultViewModel : ReactiveObject
    {
        private double _minimum = int.MinValue;
        private double _maximum = int.MaxValue;
        private double _itemInterval = 1;

        public IntegerWithDefaultViewModel(IntegerWithDefault item)
        {
            Item = item;
        }

        public IntegerWithDefault Item { get; }

        public double Minimum
        {
            get => _minimum;
            set => this.RaiseAndSetIfChanged(ref _minimum, value);
        }

        public double Maximum
        {
            get => _maximum;
            set => this.RaiseAndSetIfChanged(ref _maximum, value);
        }

        public double ItemInterval
        {
            get => _itemInterval;
            set => this.RaiseAndSetIfChanged(ref _itemInterval, value);
        }
    }
}
