/*
 * Builds the lock door templates as in-code DoorTemplate objects, each a list of typed
 * PropertyGroups holding named string settings, and keeps one of them, the public bathroom
 * template, as a JSON file on disk. LoadOrInitializePublicBathroomTemplate reads that file when it
 * exists, so edits made to it take precedence; otherwise it builds the in-code public bathroom
 * template, writes it out indented and returns it, so later calls read from disk. The other
 * builders share no state and return a fresh object on each call. Every setting is made by
 * GetPropertySetting, so booleans are stored as bool.ToString() text ("True"/"False") and numbers
 * as decimal text, and readers must parse strings.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Common;
using Sytaro.Core.Enums;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;


namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Static holder of template builders; it has no instance state, and its only static state is
    /// the two readonly paths below.
    /// </summary>
    public static class DoorTemplateLoader
    {
        /// <summary>
        /// An absolute, fixed folder, so where the file lives does not depend on the working
        /// directory or the application base directory.
        /// </summary>
        private static readonly string TemplateDirectory = @"C:\ProgramData\Sytaro\QuaviViaServer\Templates";
        /// <summary>
        /// Combined once when the type is initialised; because both fields are static readonly, the
        /// loader always reads and writes this one file for the life of the process.
        /// </summary>
        private static readonly string PublicBathroomTemplateFilePath = Path.Combine(TemplateDirectory, "PublicBathroomDoor.json");

        /// <summary>
        /// The file wins over the code: once it exists, changes made to
        /// GetPublicBathroomDoorTemplate no longer reach that machine until the file is removed,
        /// after which the next call rewrites it from the current code.
        /// </summary>
        public static DoorTemplate LoadOrInitializePublicBathroomTemplate()
        {
            // If a file exists, load the door template from the file. This will permit the file to be edited in the field.
            if (File.Exists(PublicBathroomTemplateFilePath))
            {
                // There is no try/catch here, so a read error such as an access or sharing failure
                // propagates to the caller rather than falling back to the in-code template.
                var jsonData = File.ReadAllText(PublicBathroomTemplateFilePath);
                // Malformed JSON also propagates as a Newtonsoft exception; a well-formed file is
                // returned as written, even if its settings differ from the in-code defaults.
                return JsonConvert.DeserializeObject<DoorTemplate>(jsonData);
            }
            else
            {
                // Otherwise, save the initial version of the template to the directory.
                var doorTemplate = DoorTemplateLoader.GetPublicBathroomDoorTemplate();

                // Indented output keeps the file readable and hand-editable, which is what lets
                // the template be changed in the field and then picked up by the File.Exists
                // branch above.
                var fileContents = JsonConvert.SerializeObject(doorTemplate, Formatting.Indented);

                // Must run before the write, because File.WriteAllText does not create missing
                // folders; CreateDirectory builds any missing parent folders and does nothing when
                // the folder already exists.
                Directory.CreateDirectory(TemplateDirectory);
                // Creates the file, or replaces it if it exists, with the serialized template, so
                // from the next call on the template comes from disk.
                File.WriteAllText(PublicBathroomTemplateFilePath, fileContents);

                // The same object that was serialized is returned, so a first call and a later
                // call that reads the new file give the same settings unless the file is edited in
                // between.
                return doorTemplate;
            }
        }

        // Use the GetEmptyDoorTemplate() method below to create a default, "clear" door template. 
        public static DoorTemplate GetEmptyDoorTemplate()
        {
            // The "None" template carries three groups, operations, interior button and deadbolt,
            // and no LED groups; its first seven operations settings are "False" and the remaining
            // seven, plus every button and deadbolt setting, are empty strings.
            var noneTemplate = new DoorTemplate
            {
                TemplateId = DoorTemplateManager.TEMPLATE_ID_NONE,
                DisplayName = "None",
                FullName = "",
                Description = "",
                PropertyGroups = new List<PropertyGroup>
                {
                    new PropertyGroup
                    {
                        // false.ToString() yields "False" with a capital F, so any comparison of
                        // these values as text has to match that casing, or parse them with
                        // bool.Parse.
                        PropertyGroupType = PropertyGroupType.OperationsBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("EgressCancelsLockedState", false.ToString()),
                            GetPropertySetting("EnableSinglePresentationToggle", false.ToString()),
                            GetPropertySetting("EnableInteriorLockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableExteriorLockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableInteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableExteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableLockedStateCancelTimer", false.ToString()),
                            GetPropertySetting("LockdownGestureTimer", ""),
                            GetPropertySetting("EgressCancelsLockdown", ""),
                            GetPropertySetting("EnableInteriorLockdownLEDNotification", ""),
                            GetPropertySetting("EnableExteriorLockdownLEDNotification", ""),
                            GetPropertySetting("LockdownNotificationColorMask", ""),
                            GetPropertySetting("LockdownNotificationDelayMS", ""),
                            GetPropertySetting("LockdownNotificationOnTimeMS", "")
                        }
                    },
                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorButtonBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("ButtonToggleEnabled", ""),
                            GetPropertySetting("ButtonLockdownEnabled", ""),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", "")
                        }
                    },
                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.DeadboltBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("DeadboltEnablesLockdown", ""),
                            GetPropertySetting("DeadboltCancelsLockdown", ""),
                        }
                    }
                }
            };

            // A new object graph is built on every call, so a caller can change the returned
            // template without affecting other callers.
            return noneTemplate;
        }


        /// <summary>
        /// Staff bathroom template: both schedules are "Never", and the interior button and the
        /// deadbolt can both start and end lockdown, with lockdown LED notification on both sides.
        /// </summary>
        public static DoorTemplate GetStaffBathroomDoorTemplate()
        {
            // Five groups are listed; the exterior LED group is given an empty settings list
            // rather than leaving PropertySettings unassigned, as the bathroom templates below do.
            var template = new DoorTemplate
            {
                TemplateId = DoorTemplateManager.TEMPLATE_ID_STAFF_BATHROOM,
                DisplayName = "Staff Bathroom",
                FullName = "Staff Bathroom Door",
                Description = "Door will remain locked. \r\nAccess will be granted by authorized Users with a valid Card/Fob/Mobile Key. \r\nUser can achieve privacy by pressing the interior button on the lock to disable card reader when \"occupied\". \r\nExiting the door will enable the card reader for use again.",

                PropertyGroups = new List<PropertyGroup>
                {
                    new PropertyGroup
                    {
                        // Numeric settings go through int.ToString(), so (1) becomes "1", 1500
                        // becomes "1500" and (10) becomes "10"; the same text could be written as
                        // literals.
                        PropertyGroupType = PropertyGroupType.OperationsBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("FirstIn", false.ToString()),
                            GetPropertySetting("UnlockSchedule", "Never"),
                            GetPropertySetting("ToggleSchedule", "Never"),
                            GetPropertySetting("EnableInteriorLockdownLEDNotification", true.ToString()),
                            GetPropertySetting("EnableExteriorLockdownLEDNotification", true.ToString()),
                            GetPropertySetting("EnableInteriorLockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableExteriorLockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableInteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableInteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EgressCancelsLockdown", true.ToString()),
                            GetPropertySetting("EgressCancelsLockedState", false.ToString()),
                            GetPropertySetting("EnableLockedStateCancelTimer", false.ToString()),
                            GetPropertySetting("EnableSinglePresentationToggle", false.ToString()),
                            GetPropertySetting("LockdownNotificationColorMask", (1).ToString()),
                            GetPropertySetting("LockdownNotificationDelayMS", 1500.ToString()),
                            GetPropertySetting("LockdownNotificationOnTimeMS", (10).ToString()),
                            GetPropertySetting("LockdownGestureTimer", (1).ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorButtonBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("ButtonToggleEnabled", false.ToString()),
                            GetPropertySetting("ButtonLockdownEnabled", true.ToString()),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", true.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.DeadboltBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("DeadboltEnablesLockdown", true.ToString()),
                            GetPropertySetting("DeadboltCancelsLockdown", true.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorLEDBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("ButtonToggleEnabled", false.ToString()),
                            GetPropertySetting("ButtonLockdownEnabled", true.ToString()),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", true.ToString())
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.ExteriorLEDBehavior,
                        PropertySettings = new List<PropertySetting>
                        {

                        }
                    },
                }
            };

            // Returned without being persisted; only the public bathroom template is written to
            // disk by this class.
            return template;
        }

        /// <summary>
        /// Public bathroom template, also used by LoadOrInitializePublicBathroomTemplate to seed
        /// the JSON file, so a change here only takes effect on machines that do not yet have the
        /// file.
        /// </summary>
        public static DoorTemplate GetPublicBathroomDoorTemplate()
        {
            // The description text is user-facing; "\r\n" breaks it into one line per behaviour,
            // and the escaped quotes put "occupied" in quotes.
            var template = new DoorTemplate
            {
                TemplateId = DoorTemplateManager.TEMPLATE_ID_PUBLIC_BATHROOM,
                DisplayName = "Public Bathroom",
                FullName = "Public Bathroom Door - no unlock (single occupancy)",
                Description = "Unlock schedule can be configured.\r\nDoor will lock when inside button is pushed, which will enable red LED flashes on both the interior & exterior of the lock to signal an \"occupied\" restroom. \r\nDoor will return to the unlock state upon exit. \r\nDoor will not automatically unlock.",


                PropertyGroups = new List<PropertyGroup>
                {
                    new PropertyGroup
                    {
                        // Unlocked by schedule at all times, locked by the interior button toggle,
                        // and returned to unlocked on exit, with locked LED notification on both
                        // sides and no cancel timer.
                        PropertyGroupType = PropertyGroupType.OperationsBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("UnlockSchedule", "Always"), // unlock all the time
                            GetPropertySetting("ToggleSchedule", "Always"), // lock cycle controlled by schedule. Schedule = ON means the door always reacts to the lock cycle button push. Schedule = OFF means the door never reacts to the lock cycle button should be disabled.
                            GetPropertySetting("EgressCancelsLockedState", true.ToString()), // exit the door will end occupied state
                            GetPropertySetting("RequireDoorPositionForEgress", false.ToString()),
                            GetPropertySetting("EnableLockedStateCancelTimer", false.ToString()),
                            
                            GetPropertySetting("EnableInteriorLockedLEDNotification", true.ToString()),
                            GetPropertySetting("EnableExteriorLockedLEDNotification", true.ToString()),
                            GetPropertySetting("EnableInteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableExteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("UnlockedNotificationColorMask", LEDColorMask.Green.ToString()),
                            GetPropertySetting("UnlockedNotificationDelaySeconds", "3"),
                            GetPropertySetting("UnlockedNotificationOnTimeMS", "5"),
                            GetPropertySetting("LockedNotificationColorMask", LEDColorMask.Red.ToString()),
                            GetPropertySetting("LockedNotificationDelaySeconds", "3"),
                            GetPropertySetting("LockedNotificationOnTimeMS", "5"),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorButtonBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("ButtonToggleEnabled", true.ToString()),
                            GetPropertySetting("ButtonLockdownEnabled", false.ToString()),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", false.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.DeadboltBehavior,
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorLEDBehavior,
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.ExteriorLEDBehavior,
                    },
                }
            };

            // The last three groups set only PropertyGroupType and leave PropertySettings
            // unassigned, so code that walks a group's settings sees these groups with whatever
            // default the entity gives.
            return template;
        }

        /// <summary>
        /// Same as the public bathroom template, plus a timer that ends the locked state on its
        /// own.
        /// </summary>
        public static DoorTemplate GetPublicBathroomDoorTemplateUnlock6min()
        {
            // The description promises a 6-minute unlock with a 1-minute warning; these match
            // LockCancelTimerSeconds "360" (6 × 60) and LockCancelWarningTimerSeconds "60" (1 ×
            // 60) below.
            var template = new DoorTemplate
            {
                TemplateId = DoorTemplateManager.TEMPLATE_ID_PUBLIC_BATHROOM_UNLOCK_6MIN,
                DisplayName = "Public Bathroom - Unlock 6min ",
                FullName = "Public Bathroom Door - 6 minute unlock (single occupancy)",
                Description = "Unlock schedule can be configured. \r\nDoor will lock when inside button is pushed, which will enable red LED flashes on both the interior & exterior of the lock to signal an \"occupied\" restroom. \r\nDoor will return to the unlock state upon exit. \r\nDoor will automatically unlock after 6 minutes with 1 minute or warning flashes. \r\nPressing the button while locked will extend this time.\r\n",


                PropertyGroups = new List<PropertyGroup>
                {
                    new PropertyGroup
                    {
                        // EnableLockedStateCancelTimer is "True" here and "False" in the plain
                        // public bathroom template; that, with the reset, warning and timer
                        // settings, is the only operational difference between the two.
                        PropertyGroupType = PropertyGroupType.OperationsBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("UnlockSchedule", "Always"), // unlock all the time
                            GetPropertySetting("ToggleSchedule", "Always"), // lock cycle controlled by schedule. Schedule = ON means the door always reacts to the lock cycle button push. Schedule = OFF means the door never reacts to the lock cycle button should be disabled.
                            GetPropertySetting("EgressCancelsLockedState", true.ToString()), // exit the door will end occupied state
                            GetPropertySetting("RequireDoorPositionForEgress", false.ToString()),
                            
                            GetPropertySetting("EnableLockedStateCancelTimer", true.ToString()), // a 6-minute timer
                            GetPropertySetting("ButtonResetsUnlockTimer", true.ToString()), // restarts timer when button is pushed
                            GetPropertySetting("EnableUnlockTimerExpirationWarning", true.ToString()),
                            GetPropertySetting("EnableInteriorLockedLEDNotification", true.ToString()),
                            GetPropertySetting("EnableExteriorLockedLEDNotification", true.ToString()),
                            GetPropertySetting("EnableInteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableExteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("LockCancelTimerSeconds", "360"),
                            GetPropertySetting("LockCancelWarningTimerSeconds", "60"),
                            GetPropertySetting("LockCancelWarningColorMask", LEDColorMask.Yellow.ToString()),
                            GetPropertySetting("LockCancelWarningLEDOnTimeMS", "5"),
                            GetPropertySetting("LockCancelWarningLEDDelayMS", "700"),
                            GetPropertySetting("UnlockedNotificationColorMask", LEDColorMask.Green.ToString()),
                            GetPropertySetting("UnlockedNotificationDelaySeconds", "3"),
                            GetPropertySetting("UnlockedNotificationOnTimeMS", "5"),
                            GetPropertySetting("LockedNotificationColorMask", LEDColorMask.Red.ToString()),
                            GetPropertySetting("LockedNotificationDelaySeconds", "3"),
                            GetPropertySetting("LockedNotificationOnTimeMS", "5"),

                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorButtonBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("ButtonToggleEnabled", true.ToString()),
                            GetPropertySetting("ButtonLockdownEnabled", false.ToString()),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", false.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.DeadboltBehavior,
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorLEDBehavior,
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.ExteriorLEDBehavior,
                    },
                }
            };

            // Like the other builders, a new instance is returned on each call.
            return template;
        }

        /// <summary>
        /// Residence template: the door unlocks on exit and is locked again by a credential or the
        /// inside button; no lockdown and no locked or unlocked LED notification.
        /// </summary>
        public static DoorTemplate GetResidentialDoorTemplate()
        {
            // As in the other builders, the template ID comes from DoorTemplateManager's
            // constants, which is how templates are told apart once serialized.
            var template = new DoorTemplate()
            {
                TemplateId = DoorTemplateManager.TEMPLATE_ID_RESIDENT_DOOR,
                DisplayName = "Residence",
                FullName = "Residence",
                Description = "Door will unlock upon exit(egress).\r\nThe user will need to manually lock the door with a credential(Card/Fob/Mobile Key) \r\nor by pressing the inside button.",

                PropertyGroups = new List<PropertyGroup>
                {
                    new PropertyGroup
                    {
                        // This is the only builder in the class that sets
                        // EnableSinglePresentationToggle to "True"; the None and staff templates
                        // set it to "False", and the public bathroom templates leave it out.
                        PropertyGroupType = PropertyGroupType.OperationsBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("UnlockSchedule", "Always"), // unlock all the time
                            GetPropertySetting("ToggleSchedule", "Always"), // lock cycle controlled by schedule. Schedule = ON means the door always reacts to the lock cycle button push. Schedule = OFF means the door never reacts to the lock cycle button should be disabled.
                            
                            GetPropertySetting("EnableSinglePresentationToggle", true.ToString()), // true = 1 button push will accomplish, false = 1 button push will recycle the lock. 
                            GetPropertySetting("EgressCancelsLockedState", true.ToString()), // exit the door will unlock
                            GetPropertySetting("RequireDoorPositionForEgress", false.ToString()),
                            GetPropertySetting("EnableInteriorLockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableExteriorLockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableInteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableExteriorUnlockedLEDNotification", false.ToString()),
                            GetPropertySetting("EnableLockedStateCancelTimer", false.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorButtonBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("ButtonToggleEnabled", true.ToString()),
                            GetPropertySetting("ButtonLockdownEnabled", false.ToString()),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", false.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.InteriorLEDBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("ButtonToggleEnabled", true.ToString()),
                            GetPropertySetting("ButtonLockdownEnabled", false.ToString()),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", false.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.DeadboltBehavior,
                        PropertySettings = new List<PropertySetting>
                        {
                            GetPropertySetting("DeadboltEnablesLockdown", false.ToString()),
                            GetPropertySetting("DeadboltCancelsLockdown", false.ToString()),
                            GetPropertySetting("ButtonLockdownEnabled", false.ToString()),
                            GetPropertySetting("ButtonCancelsLockdownEnabled", false.ToString()),
                        }
                    },

                    new PropertyGroup
                    {
                        PropertyGroupType = PropertyGroupType.ExteriorLEDBehavior,
                    }
                }
            };

            // Returned unsaved, like every builder except the public bathroom one.
            return template;
        }
        
        /// <summary>
        /// Each PropertySetting is a plain name/value pair; the name and value are stored exactly
        /// as given, with no check on the name or parsing of the value.
        /// </summary>
        private static PropertySetting GetPropertySetting(string name, string value)
        {
            // Because settings go into a List, a name repeated within one group yields two
            // separate entries, and a lookup by name will meet both.
            return new PropertySetting
            {
                Name = name,
                Value = value
            };
        } 

        
    }
}
