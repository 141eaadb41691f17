/*
 * Defines CsvHelper mappings that turn rows of a door import file and a door group import file
 * into ImportDoorDTO and ImportDoorGroupDTO objects. Each fixed column gets a fallback value that
 * is used when its cell is empty. Any extra column names passed to the constructor are gathered,
 * row by row, into the CustomFields dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CsvHelper.Configuration;
using CsvHelper;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.LandeLin.ViewModels.CsvImport
{
    public class ImportDoorDTOClassMap : ClassMap<ImportDoorDTO>
    {
        /// <summary>
        /// dynamicHeaders lists the extra column names to collect into CustomFields. It must not be
        /// null, because the converter enumerates it for every row, and an empty array gives each
        /// row an empty dictionary.
        /// </summary>
        public ImportDoorDTOClassMap(string[] dynamicHeaders)
        {
            Map(m => m.ExternalId).Default("");
            Map(m => m.Name).Default("");
            Map(m => m.Notes).Default("");
            // An empty lock type cell falls back to "Cylindrical" rather than to an empty string.
            Map(m => m.LockType).Default("Cylindrical");

            // Only this member is marked Optional, so a file with no HardwareVariant column can
            // still be read, and an absent or empty value gives null.
            Map(m => m.HardwareVariant).Optional().Default((HardwareVariant?)null);

            Map(m => m.LocationName).Default("");
            Map(m => m.CalendarName).Default("");

            Map(m => m.UnlockTimeScheduleName).Default("");

            // These nullable booleans default to null, so an empty cell stays distinct from an
            // explicit false, unlike ShareWithChildrenOrgs and ForceUpdate below, which fall back
            // to false.
            Map(m => m.EnableButtonToggle).Default((bool?)null);
            Map(m => m.EnableButtonLockdown).Default((bool?)null);
            Map(m => m.LockdownRequiresHandle).Default((bool?)null);

            Map(m => m.EgressCancelsLockdown).Default((bool?)null);
            Map(m => m.DeadboltEnablesLockdown).Default((bool?)null);

            Map(m => m.BatteryReplacedDate).Default("");

            Map(m => m.DoorGroupList).Default("");
            Map(m => m.AccessProfileList).Default("");

            Map(m => m.AccessProfileTimeScheduleName).Default("");

            Map(m => m.AssignedControllerExternalId).Default("");

            Map(m => m.OrganizationGuid).Default(Guid.Empty);
            Map(m => m.ShareWithChildrenOrgs).Default(false);
            Map(m => m.ForceUpdate).Default(false);

            Map(m => m.DoorTemplate).Default("");

            // CustomFields has no column of its own, so the converter builds it from the current
            // row instead of reading a single field.
            Map(m => m.CustomFields)
                .Convert(args =>
                {
                    var customFields = new Dictionary<string, string>();
                    foreach (var header in dynamicHeaders)
                    {
                        // TryGetField returns false when the row has no such header, so a listed
                        // name that the file lacks is skipped rather than throwing. A name
                        // repeated in dynamicHeaders just writes the same key again.
                        if (args.Row.TryGetField<string>(header, out var fieldValue))
                        {
                            customFields[header] = fieldValue;
                        }
                    }
                    return customFields;
                });
        }
    }
    
    public class ImportDoorGroupDTOClassMap : ClassMap<ImportDoorGroupDTO>
    {
        public ImportDoorGroupDTOClassMap(string[] dynamicHeaders)
        {
            Map(m => m.ExternalId).Default("");
            Map(m => m.DoorGroupName).Default("");
            Map(m => m.Notes).Default("");

            Map(m => m.DoorList).Default("");
            Map(m => m.AccessProfileList).Default("");
            Map(m => m.AccessProfileTimeScheduleName).Default("");

            Map(m => m.AssignedControllerExternalId).Default("");

            Map(m => m.EnableAutoEnroll).Default(false);

            Map(m => m.OrganizationGuid).Default(Guid.Empty);
            Map(m => m.ShareWithChildrenOrgs).Default(false);
            Map(m => m.ForceUpdate).Default(false);

            // This works the same way as for doors: with dynamicHeaders {"Floor"} and a row whose
            // Floor cell is "3", CustomFields becomes {"Floor": "3"}.
            Map(m => m.CustomFields)
                .Convert(args =>
                {
                    var customFields = new Dictionary<string, string>();
                    foreach (var header in dynamicHeaders)
                    {
                        if (args.Row.TryGetField<string>(header, out var fieldValue))
                        {
                            customFields[header] = fieldValue;
                        }
                    }
                    return customFields;
                });
        }
    }
}
