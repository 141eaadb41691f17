/*
 * File kinds with implicit values, PNG = 0 to SWU = 3, so reordering them changes stored numbers.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{  
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum FileType
  {
    PNG,
    JPG,
    GIF,
    SWU
  }
}
