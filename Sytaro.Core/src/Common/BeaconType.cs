using Sytaro.Core.Enums;
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Common
{
    /// <summary>
    /// Unknown is 0 and the default; neither member has a plain Description.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum BeaconType
    {
        [LocalizedDescription("BeaconTypeUNKNOWN", typeof(Resources))]
        Unknown,
        [LocalizedDescription("BeaconTypeCONTROLLER", typeof(Resources))]
        Controller
    }
}
