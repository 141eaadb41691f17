using System.Collections.Generic;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Editor of an LED colour setting, offering only the colours given.
    /// </summary>
    public class LEDColorMaskWithDefaultViewModel : ReactiveObject
    {
        public LEDColorMaskWithDefaultViewModel(LEDColorMaskWithDefault item, IEnumerable<LEDColorMask> filteredLEDColors)
        {
            Item = item;
            FilteredLEDColors = filteredLEDColors;
        }

        public LEDColorMaskWithDefault Item { get; }

        public IEnumerable<LEDColorMask> FilteredLEDColors { get; }
    }
}
