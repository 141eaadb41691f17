/*
 * Sets which input transition triggers monitoring, with fixed text only; Either = 0 is the
 * default.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum InputMonitoringMode
  {
    [Description ("Trigger On Any Input Change (Open or Close)")]
    Either = 0,
    [Description ("Trigger When Input Opens")]
    InputOpened = 1,
    [Description ("Trigger When Input Closes")]
    InputClosed = 2
  }
}
