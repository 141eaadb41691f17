/*
 * Loads door configuration templates from JSON files in a fixed directory, adds built-in default
 * templates, and writes a chosen template's settings onto a stored door. GetAvailableTemplates
 * rereads the directory on every call. ApplyTemplateToDoor looks the template up in that list by
 * its uppercased id and rereads its file when it carries no property groups. It then walks each
 * property group, sending each setting by group type to a handler that parses the string value
 * into a Door property. Bad individual settings are logged and skipped, while a missing door or
 * template raises an ArgumentException that is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Sytaro.Business.Contracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported through MEF under the IDoorTemplateManager contract, so consumers get it from the
    /// container, which also fills the [Import] field below.
    /// </summary>
    [Export(typeof(IDoorTemplateManager))]
    public class DoorTemplateManager : ManagerBase, IDoorTemplateManager
    {
        /// <summary>
        /// Fixed Windows path that GetAvailableTemplates both scans for *.json files and creates
        /// when absent.
        /// </summary>
        private const string TEMPLATES_DIRECTORY = @"C:\ProgramData\Sytaro\QuaviViaServer\Templates";
        public static string TEMPLATE_ID_NONE="";
        /// <summary>
        /// Ids of the built-in templates, used to detect which defaults the loaded files already
        /// supply. Matching is exact and case-sensitive, and ApplyTemplateToDoor uppercases
        /// requested ids, so a file template is only selectable if its TemplateId is uppercase.
        /// </summary>
        public static string TEMPLATE_ID_RESIDENT_DOOR="RESIDENT_DOOR_DEFAULT";
        public static string TEMPLATE_ID_PUBLIC_BATHROOM="PUBLIC_BATHROOM_DEFAULT";
        public static string TEMPLATE_ID_PUBLIC_BATHROOM_UNLOCK_6MIN="PUBLIC_BATHROOM_UNLOCK_6MIN_DEFAULT";
        public static string TEMPLATE_ID_STAFF_BATHROOM="STAFF_BATHROOM_DEFAULT";

        /// <summary>
        /// Set by MEF composition; ApplyTemplateToDoor dereferences it, so an instance that was not
        /// composed fails there with a NullReferenceException, which that method logs and rethrows.
        /// </summary>
        [Import]
        private IRemovableDataRepositoryFactory _repositoryFactory;

        /// <summary>
        /// Builds the list fresh from disk on each call with no caching, so edited or added files
        /// take effect on the next call.
        /// </summary>
        public IEnumerable<DoorTemplate> GetAvailableTemplates()
        {
            List<DoorTemplate> templateList = new List<DoorTemplate>();
            // When the directory is missing it is created and an empty list is returned at once,
            // skipping the default templates below; only a later call, finding the directory with
            // no files, returns the defaults.
            if(!Directory.Exists(TEMPLATES_DIRECTORY)) { 
                Directory.CreateDirectory(TEMPLATES_DIRECTORY); 
                return templateList;
            }
            // Only the top directory is searched, and the file order the file system returns is
            // not guaranteed to be sorted, which matters for duplicate ids later.
            var templateFiles = Directory.GetFiles(TEMPLATES_DIRECTORY, "*.json");

            foreach (var templateFile in templateFiles)
            {
                // Each file has its own try block, so an unreadable or malformed file is logged to
                // both debug output and the application log, and the remaining files still load.
                try
                {
                    string templateContent = File.ReadAllText(templateFile);
                    // Empty content or a literal JSON null deserializes to null, which the next
                    // check skips without logging.
                    DoorTemplate template = JsonConvert.DeserializeObject<DoorTemplate>(templateContent);

                    if (template != null)
                    {
                        // Records the file the template came from so ApplyTemplateToDoor can
                        // reread it later.
                        template.FilePath = templateFile;
                        // Templates without an id are dropped, because every lookup is by
                        // TemplateId.
                        if (template.TemplateId != null && template.TemplateId != string.Empty)
                        {
                            templateList.Add(template);
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine($"Error loading template file {templateFile}: {ex.Message}");
                    this.Log(new LogEntry(LoggingEventType.Error,$"Error loading template file {templateFile}: {ex.Message}"));
                }
            }
            // Add default templates if none exist
            if (templateList == null || templateList.Count == 0)
            {
                // The empty template is only added in this branch, when no file produced a usable
                // template; the five defaults appear in this fixed order.
                templateList.Add(DoorTemplateLoader.GetEmptyDoorTemplate());
                templateList.Add(DoorTemplateLoader.GetResidentialDoorTemplate());
                templateList.Add(DoorTemplateLoader.GetPublicBathroomDoorTemplate());
                templateList.Add(DoorTemplateLoader.GetPublicBathroomDoorTemplateUnlock6min());
                templateList.Add(DoorTemplateLoader.GetStaffBathroomDoorTemplate());
            }
            else
            {
                // Each missing default is inserted near the front. For example, with file
                // templates [A, B] and no defaults: resident at 0 gives [R, A, B], public at 1
                // gives [R, P, A, B], six-minute unlock at 1 gives [R, U6, P, A, B], staff at 2
                // gives [R, U6, S, P, A, B].
                var existingResidentTemplate = templateList.Where(x=> x.TemplateId== TEMPLATE_ID_RESIDENT_DOOR).FirstOrDefault();
                if(existingResidentTemplate==null)
                    templateList.Insert(0,DoorTemplateLoader.GetResidentialDoorTemplate());
                
                var existingPublicTemplate = templateList.Where(x=> x.TemplateId== TEMPLATE_ID_PUBLIC_BATHROOM).FirstOrDefault();
                if(existingPublicTemplate==null)
                    templateList.Insert(1,DoorTemplateLoader.GetPublicBathroomDoorTemplate());
                
                var existingPublicTemplateUnlock6min = templateList.Where(x=> x.TemplateId== TEMPLATE_ID_PUBLIC_BATHROOM_UNLOCK_6MIN).FirstOrDefault();
                // Also inserts at index 1, so a public bathroom template inserted just before is
                // pushed to index 2.
                if(existingPublicTemplateUnlock6min==null)
                    templateList.Insert(1,DoorTemplateLoader.GetPublicBathroomDoorTemplateUnlock6min());
                
                var existingStaffTemplate = templateList.Where(x=> x.TemplateId== TEMPLATE_ID_STAFF_BATHROOM).FirstOrDefault();
                // By this point the list holds at least two entries, because it started non-empty
                // and either the resident or the public step guaranteed a second one, so index 2
                // is in range.
                if(existingStaffTemplate==null)
                    templateList.Insert(2,DoorTemplateLoader.GetStaffBathroomDoorTemplate());
            }

            return templateList;
        }

        /// <summary>
        /// Loads the door, finds and possibly reloads the template, applies every setting, records
        /// the template id and saves the door through the same repository instance.
        /// </summary>
        public Door ApplyTemplateToDoor(int doorId, string doorTemplateId)
        {
            try
            {
                // A null id throws here inside the try, so it is logged and rethrown like the
                // other failures.
                doorTemplateId=doorTemplateId.ToUpper();
                var doorRepo = _repositoryFactory.GetRepository<IDoorRepository>();
                var door = doorRepo.Get(doorId);

                if (door == null)
                {
                    // Thrown inside the try, so the catch below logs it before it reaches the
                    // caller.
                    throw new ArgumentException($"Door with ID {doorId} not found");
                }

                // Get the template by ID
                var availableTemplates = GetAvailableTemplates();
                // FirstOrDefault takes the first match, so when several files share an id, the one
                // listed first by GetFiles wins.
                var template = availableTemplates.Where(t => t.TemplateId == doorTemplateId).FirstOrDefault();

                if (template == null)
                {
                    throw new ArgumentException($"Template with ID {doorTemplateId} not found");
                }

                this.Log(new LogEntry(LoggingEventType.Information,$"Applying template '{template.DisplayName}' (ID: {doorTemplateId}) to door '{door.Name}' (ID: {doorId})"));

                // Load the template JSON file if it exists and has property groups
                if (template.DisplayName != "None" && (template.PropertyGroups == null || template.PropertyGroups.Count == 0))
                {
                    // A template that is not shown as "None" and has no property groups must have
                    // an existing file to reread; otherwise this throws, which also applies to any
                    // default template that has neither groups nor a FilePath.
                    if (string.IsNullOrEmpty(template.FilePath) || !File.Exists(template.FilePath))
                    {
                        throw new ArgumentException($"Template file for ID {doorTemplateId} not found");
                    }

                    string templateContent = File.ReadAllText(template.FilePath);
                    DoorTemplate fileTemplate = JsonConvert.DeserializeObject<DoorTemplate>(templateContent);
                    
                    // If the reread file still has no property groups, the original template is
                    // kept, nothing gets applied, but the id is still recorded and the door is
                    // still saved.
                    if (fileTemplate?.PropertyGroups != null)
                    {
                        template = fileTemplate;
                        this.Log(new LogEntry(LoggingEventType.Information,$"Loaded template from file: {template.FilePath}"));
                    }
                }

                // Apply property groups to door
                ApplyTemplatePropertyGroupsToDoor(door, template.PropertyGroups);

                // Set the applied template ID
                door.AppliedDoorTemplateId = doorTemplateId.ToString();

                // Update the door
                doorRepo.Update(door);

                this.Log(new LogEntry(LoggingEventType.Information,$"Successfully applied template '{template.DisplayName}' to door '{door.Name}'"));
                
                // Returns the same door instance that was modified and passed to Update.
                return door;
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error,$"Failed to apply template {doorTemplateId} to door {doorId}: {ex.Message}"));
                // A bare throw rethrows the original exception with its stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Tolerates a null group list and groups with null settings by skipping them, so a
        /// template without groups applies nothing.
        /// </summary>
        private void ApplyTemplatePropertyGroupsToDoor(Door door, List<PropertyGroup> propertyGroups)
        {
            if (propertyGroups == null) return;

            foreach (var propertyGroup in propertyGroups)
            {
                if (propertyGroup.PropertySettings == null) continue;

                foreach (var propertySetting in propertyGroup.PropertySettings)
                {
                    ApplyPropertySettingToDoor(door, propertyGroup.PropertyGroupType, propertySetting);
                }
            }
        }

        private void ApplyPropertySettingToDoor(Door door, PropertyGroupType groupType, PropertySetting setting)
        {
            // Only a missing name or a null value is skipped; an empty string value passes
            // through, and several handlers treat it as setting the property to null.
            if (string.IsNullOrEmpty(setting.Name) || setting.Value==null) return;

            try
            {
                // SoundSettings and LightSettings are accepted but change nothing, and a group
                // type not listed here falls through silently without a log entry.
                switch (groupType)
                {
                    case PropertyGroupType.SHARED:
                        ApplySharedPropertyToDoor(door, setting);
                        break;

                    case PropertyGroupType.CX:
                        ApplyCXPropertyToDoor(door, setting);
                        break;

                    case PropertyGroupType.MX_DEADBOLT:
                        ApplyMXDeadboltPropertyToDoor(door, setting);
                        break;

                    case PropertyGroupType.SoundSettings:
                        break;

                    case PropertyGroupType.LightSettings:
                        break;

                }
            }
            catch (Exception ex)
            {
                // The catch is per setting, so a value such as "yes" for a boolean, which makes
                // bool.Parse throw FormatException, is logged as a warning and the remaining
                // settings are still applied and saved.
                this.Log(new LogEntry(LoggingEventType.Warning,$"Failed to apply property {setting.Name} with value {setting.Value} to door {door.DoorId}: {ex.Message}"));
            }
        }

        private void ApplySharedPropertyToDoor(Door door, PropertySetting setting)
        {
            // Logs every shared setting at debug level before the name is matched, including names
            // that turn out to be unknown.
            this.Log(new LogEntry(LoggingEventType.Debug, $"Applying template. Setting {setting.Name} to value {setting.Value} on door {door.Name} (id: {door.DoorId}) "));
            switch (setting.Name)
            {
                case "FirstIn":
                    // bool.Parse accepts "true" or "false" in any letter case with surrounding
                    // whitespace; anything else throws and is caught by
                    // ApplyPropertySettingToDoor.
                    door.FirstPersonInLocal = bool.Parse(setting.Value);
                    break;
                case "UnlockSchedule":
                    // The schedule value is a name, turned into an id by GetTimeScheduleId rather
                    // than parsed as a number.
                    door.UnlockTimeScheduleId = GetTimeScheduleId(setting.Value);
                    break;
                case "ToggleSchedule":
                    door.ToggleEnableTimeScheduleId = GetTimeScheduleId(setting.Value);
                    break;
                case "EgressCancelsLockedState":
                    door.EgressCancelsLockedState = bool.Parse(setting.Value);
                    break;
                case "RequireDoorPositionForEgress":
                    door.RequireDoorPositionForEgress = bool.Parse(setting.Value);
                    break;
                case "EnableSinglePresentationToggle":
                    door.EnableSinglePresentationToggle = bool.Parse(setting.Value);
                    break;
                case "EnableLockedStateCancelTimer":
                    door.EnableLockedStateCancelTimer = bool.Parse(setting.Value);
                    break;
                case "ButtonResetsUnlockTimer":
                    door.ButtonResetsUnlockTimer = bool.Parse(setting.Value);
                    break;
                case "EnableUnlockTimerExpirationWarning":
                    door.EnableUnlockTimerExpirationWarning = bool.Parse(setting.Value);
                    break;
                case "EnableInteriorLockedLEDNotification":
                    door.EnableInteriorLockedLEDNotification = bool.Parse(setting.Value);
                    break;
                case "EnableExteriorLockedLEDNotification":
                    door.EnableExteriorLockedLEDNotification = bool.Parse(setting.Value);
                    break;
                case "EnableInteriorUnlockedLEDNotification":
                    door.EnableInteriorUnlockedLEDNotification = bool.Parse(setting.Value);
                    break;
                case "EnableExteriorUnlockedLEDNotification":
                    door.EnableExteriorUnlockedLEDNotification = bool.Parse(setting.Value);
                    break;
                case "LockCancelTimerSeconds":
                    // Numeric settings use TryParse, so a value such as "30s" leaves the door's
                    // current value unchanged without any log entry.
                    if (int.TryParse(setting.Value, out int lockCancelTimer))
                        door.LockCancelTimerSeconds = lockCancelTimer;
                    break;
                case "LockCancelWarningTimerSeconds":
                    if (int.TryParse(setting.Value, out int lockWarningTimer))
                        door.LockCancelWarningTimerSeconds = lockWarningTimer;
                    break;
                case "LockCancelWarningColorMask":
                    // Enum.TryParse matches member names case-sensitively and also accepts numeric
                    // strings; on failure the current color mask stays unchanged.
                    if (System.Enum.TryParse<LEDColorMask>(setting.Value, out LEDColorMask warningColor))
                        door.LockCancelWarningColorMask = warningColor;
                    break;
                case "LockCancelWarningLEDOnTimeMS":
                    if (int.TryParse(setting.Value, out int warningOnTime))
                        door.LockCancelWarningLEDOnTimeMS = warningOnTime;
                    break;
                case "LockCancelWarningLEDDelayMS":
                    if (int.TryParse(setting.Value, out int warningDelay))
                        door.LockCancelWarningLEDDelayMS = warningDelay;
                    break;
                case "UnlockedNotificationColorMask":
                    if (System.Enum.TryParse<LEDColorMask>(setting.Value, out LEDColorMask unlockedColor))
                        door.UnlockedNotificationColorMask = unlockedColor;
                    break;
                case "UnlockedNotificationDelaySeconds":
                    if (int.TryParse(setting.Value, out int unlockedDelay))
                        door.UnlockedNotificationDelaySeconds = unlockedDelay;
                    break;
                case "UnlockedNotificationOnTimeMS":
                    if (int.TryParse(setting.Value, out int unlockedOnTime))
                        door.UnlockedNotificationOnTimeMS = unlockedOnTime;
                    break;
                case "LockedNotificationColorMask":
                    if (System.Enum.TryParse<LEDColorMask>(setting.Value, out LEDColorMask lockedColor))
                        door.LockedNotificationColorMask = lockedColor;
                    break;
                case "LockedNotificationDelaySeconds":
                    if (int.TryParse(setting.Value, out int lockedDelay))
                        door.LockedNotificationDelaySeconds = lockedDelay;
                    break;
                case "LockedNotificationOnTimeMS":
                    if (int.TryParse(setting.Value, out int lockedOnTime))
                        door.LockedNotificationOnTimeMS = lockedOnTime;
                    break;
                case "EgressCancelsLockdown":
                    // Nullable settings use an empty string to mean null; any other value must
                    // parse as a boolean.
                    if (setting.Value == "")
                    {
                        door.EgressDisableLockdownLocal = null;
                    }
                    else
                    {
                        door.EgressDisableLockdownLocal = bool.Parse(setting.Value);
                    }
                    break;
                case "LockdownGestureTimer":
                    if (setting.Value == "")
                    {
                        door.LockdownGestureTimerLocal = null;
                    }
                    else
                    {
                        // An empty value sets null, but a non-empty value that fails to parse
                        // leaves the previous value in place rather than clearing it.
                        if (int.TryParse(setting.Value, out int lockdownGesture)) door.LockdownGestureTimerLocal = lockdownGesture;
                    }
                    break;
                case "EnableInteriorLockdownLEDNotification":
                    if (setting.Value == "") door.EnableInteriorLockdownLEDNotificationLocal = null; else door.EnableInteriorLockdownLEDNotificationLocal = bool.Parse(setting.Value);
                    break;
                case "EnableExteriorLockdownLEDNotification":
                    if (setting.Value == "") door.EnableExteriorLockdownLEDNotificationLocal = null; else door.EnableExteriorLockdownLEDNotificationLocal = bool.Parse(setting.Value);
                    break;
                case "LockdownNotificationColorMask":
                    if (setting.Value == "")
                    {
                        door.LockdownNotificationColorMaskLocal = null;
                    }
                    else
                    {
                        // An empty value sets LockdownNotificationColorMaskLocal to null, while a
                        // parsed color is written to LockdownNotificationColorMask.LocalValue.
                        if (System.Enum.TryParse<LEDColorMask>(setting.Value, out LEDColorMask color)) door.LockdownNotificationColorMask.LocalValue = color;
                    }
                    break;
                case "LockdownNotificationDelayMS":
                    if (setting.Value == "")
                    {
                        // This setting name is stored in the interior LED lockdown time-off
                        // property, and the on-time setting below goes to the matching time-on
                        // property.
                        door.InteriorLEDLockdownTimeOffLocal = null;
                    }
                    else
                    {
                        if (int.TryParse(setting.Value, out int lockdownNotificationDelayMS)) door.InteriorLEDLockdownTimeOffLocal = lockdownNotificationDelayMS;
                    }
                    break;
                case "LockdownNotificationOnTimeMS":
                    if (setting.Value == "")
                    {
                        door.InteriorLEDLockdownTimeOnLocal = null;
                    }
                    else
                    {
                        if (int.TryParse(setting.Value, out int ledpulse)) door.InteriorLEDLockdownTimeOnLocal = ledpulse;
                    }
                    break;
               
                default:
                    // Unknown names are logged as warnings instead of throwing, so templates with
                    // extra keys still apply.
                    this.Log(new LogEntry(LoggingEventType.Warning,$"Unknown shared property '{setting.Name}' with value '{setting.Value}'"));
                    break;
            }
        }

        private void ApplyCXPropertyToDoor(Door door, PropertySetting setting)
        {
            // CX settings follow the nullable boolean pattern: an empty string sets null, and any
            // other value goes through bool.Parse.
            switch (setting.Name)
            {
                case "ButtonToggleEnabled":
                    if (setting.Value == "")
                    {
                        door.ButtonToggleEnabledLocal = null;
                    }
                    else
                    {
                        door.ButtonToggleEnabledLocal = bool.Parse(setting.Value);
                    }
                    break;
                case "ButtonLockdownEnabled":
                    if (setting.Value == "")
                    {
                        door.ButtonLockdownEnabledLocal = null;
                    }
                    else
                    {
                        door.ButtonLockdownEnabledLocal = bool.Parse(setting.Value);
                    }
                    break;
                case "ButtonCancelsLockdownEnabled":
                    if (setting.Value == "")
                    {
                        door.ButtonCancelsLockdownEnabledLocal = null;
                    }
                    else
                    {
                        door.ButtonCancelsLockdownEnabledLocal = bool.Parse(setting.Value);
                    }
                    break;

                default:
                    this.Log(new LogEntry(LoggingEventType.Warning,$"Unknown CX property '{setting.Name}' with value '{setting.Value}'"));
                    break;
            }
        }

        private void ApplyMXDeadboltPropertyToDoor(Door door, PropertySetting setting)
        {
            // MX deadbolt settings use the same nullable boolean pattern as the CX handler.
            switch (setting.Name)
            {
                case "DeadboltEnablesLockdown":
                    if (setting.Value == "")
                    {
                        door.DeadboltEnablesLockdownLocal = null;
                    }
                    else
                    {
                        door.DeadboltEnablesLockdownLocal = bool.Parse(setting.Value);
                    }

                    break;
                case "DeadboltCancelsLockdown":
                    if (setting.Value == "")
                    {
                        door.DeadboltCancelsLockdownLocal = null;
                    }
                    else
                    {
                        door.DeadboltCancelsLockdownLocal = bool.Parse(setting.Value);
                    }
                    break;

                default:
                    this.Log(new LogEntry(LoggingEventType.Warning,$"Unknown MX Deadbolt property '{setting.Name}' with value '{setting.Value}'"));
                    break;
            }
        }

        /// <summary>
        /// Matches the name case-insensitively and falls back to 1. For example, "Never" lowercases
        /// to "never" and gives 2, "ALWAYS" gives 1, and "weekdays" or "" also give 1.
        /// </summary>
        private int GetTimeScheduleId(string scheduleName)
        {
            if (scheduleName.ToLower() == "always")
                return 1; // Default ID for "Always" schedule
            else if (scheduleName.ToLower() == "never")
                return 2; // Default ID for "Never" schedule
            return 1;
        }
    }
}
