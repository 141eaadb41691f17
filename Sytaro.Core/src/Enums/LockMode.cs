/*
 * Lock operating modes, each with fixed text and a resource key on Resources. Only
 * ConstructionMode is given a value, 0x00, and the rest follow implicitly: StoreroomMode 1,
 * OfficeMode 2, PrivacyMode 3 and ApartmentMode 4. Reordering them changes stored numbers.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum LockMode
  {
    [LocalizedDescription("LockModeConstructionMode", typeof(Resources))]
    [Description ("Construction Mode")]
    ConstructionMode = 0x00,    
    [LocalizedDescription("LockModeStoreroomMode", typeof(Resources))]
    [Description ("Storeroom Mode")]
    StoreroomMode,      
    [LocalizedDescription("LockModeOfficeMode", typeof(Resources))]
    [Description ("Office Mode")]
    OfficeMode,    
    [LocalizedDescription("LockModePrivacyMode", typeof(Resources))]
    [Description ("Privacy Mode")]
    PrivacyMode, 
    [LocalizedDescription("LockApartmentMode ", typeof(Resources))]
    [Description ("Apartment Mode")]
    ApartmentMode
  }
}
