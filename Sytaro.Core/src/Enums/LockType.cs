/*
 * Lock hardware types. The first five members have resource keys, and every member except
 * Unassigned has fixed text. Values are partly implicit and not in declaration order: Unassigned 0
 * to Controller 4, then ExitTrim 9, CylindricalDPS 5, MortiseDPS 6, the next member 7, and five
 * members from 10 to 14.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum LockType
  {
    [LocalizedDescription("LockTypeUnassigned", typeof(Resources))]
    Unassigned = 0,
    [LocalizedDescription("LockTypeCylindrical", typeof(Resources))]
    [Description ("Cylindrical (CX)")]
    Cylindrical,
    [LocalizedDescription("LockTypeMortise", typeof(Resources))]
    [Description ("Mortise (MX)")]
    Mortise,
    [LocalizedDescription("LockTypeMini_Controller", typeof(Resources))]
    [Description ("Reader-Controller (Mini-IQ)")]
    Mini_IQ,
    [LocalizedDescription("LockTypeController", typeof(Resources))]
    [Description ("Online-Controller (BoxIQ)")]
    Controller,
    /// <summary>
    /// ExitTrim is 9 but is declared before the members numbered 5 to 7. A member added just before
    /// this line's run ends at 7 would take 8, and one added after the last member would take 15.
    /// </summary>
    [Description ("Exit Device Trim")]
    ExitTrim = 9,
    [Description ("LEGACY: Cylindrical (CX) With Door Position")]
    CylindricalDPS = 5,
    [Description ("LEGACY: Mortise (MX) With Door Position")]
    MortiseDPS,
    [Description ("Switch™ Tech Core")]
    SwitchTechCore,
    [Description ("Aperio")]
    Aperio = 10,
    [Description ("Detex")]
    Detex,
    [Description ("Relay")]
    Relay,
    [Description ("Latch")]
    Latch,
    [Description ("Cloud Lock")]
    CloudLock
  }
}
