/*
 * Builds, validates and caches the catalog of event codes declared as public static EventCode
 * fields of EventCodes, then answers lookups against it. GenerateList reflects over those fields
 * and throws if any Id, any name, or any combination of source type, code type and number repeats.
 * AllEventCodes runs GenerateList on first access and reuses the list afterward. Every lookup goes
 * through that property, so the first lookup also triggers validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sytaro.Core.Enums
{
    public static class EventCodeHelper
    {
        /// <summary>
        /// Null until AllEventCodes first builds the list; it is never reset afterward.
        /// </summary>
        private static List<EventCode> _allEventCodes;

        public static List<EventCode> GenerateList()
        {
            // EventCodes
            var eventCodeInfos = new List<EventCode>();
            // FlattenHierarchy also includes public static fields inherited from base types;
            // fields of any other type are filtered out below.
            var fields = typeof(EventCodes).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            foreach (var fi in fields)
            {
                if (fi.FieldType == typeof(EventCode))
                {
                    eventCodeInfos.Add((EventCode)fi.GetValue(null));
                }
            }

            // -----------------------------
            // Duplicate ID Validation
            // - Check for duplicate EventCodeId values (shouldn't happen)
            var duplicateIds = eventCodeInfos
            .GroupBy(x => x.EventCodeId)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key)
            .ToList();

            // A failed check throws, so a broken catalog fails on the first access to
            // AllEventCodes instead of producing ambiguous lookups.
            if (duplicateIds.Any())
            {
                throw new Exception("Duplicate EventCodeId values found: " + string.Join(", ", duplicateIds));
            }

            // - Check for duplicate EventCodeName values (shouldn't happen)
            var duplicateNames = eventCodeInfos
                .GroupBy(x => x.EventCodeName)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key)
                .ToList();

            if (duplicateNames.Any())
            {
                throw new Exception("Duplicate EventCodeName values found: " + string.Join(", ", duplicateNames));
            }

            // - Check for duplicate combinations of EventSourceType, EventCodeType, and EventCodeNumber
            var duplicateCombinations = eventCodeInfos
                .GroupBy(x => new { x.EventSourceType, x.EventCodeType, x.EventCodeNumber })
                .Where(g => g.Count() > 1)
                .Select(g => new { g.Key.EventSourceType, g.Key.EventCodeType, g.Key.EventCodeNumber })
                .ToList();

            if (duplicateCombinations.Any())
            {
                throw new Exception("Duplicate EventCodeNumber values found for the same EventSourceType and EventCodeType: " + string.Join(", ", duplicateCombinations.Select(x => $"EventSourceType: {x.EventSourceType}, EventCodeType: {x.EventCodeType}, EventCodeNumber: {x.EventCodeNumber}")));
            }

            return eventCodeInfos;
        }

        public static IEnumerable<EventCode> AllEventCodes 
        { 
            get
            {
                // If GenerateList throws, the field stays null, and the next access rebuilds the
                // list and throws again.
                if(_allEventCodes == null)
                {
                    _allEventCodes = GenerateList();
                }
                
                return _allEventCodes;
            } 
        }


        public static EventCode EventCodeLookup(EventSourceType eventSourceType, EventCodeType eventCodeType)
        {
            // Takes the first code in catalog order that matches the source and code type,
            // ignoring the number; an unmatched pair gives default, which is replaced by
            // UNKNOWN_EVENT.
            var eventCode = AllEventCodes.FirstOrDefault(x => x.EventSourceType == eventSourceType && x.EventCodeType == eventCodeType);
            if (eventCode.Equals(default(EventCode))) // EventCode not found
            {
                return EventCodes.UNKNOWN_EVENT;
            }
            return eventCode;
        }

        public static IEnumerable<EventCode> EventCodesForEventCodeType(EventCodeType type)
        {
            return AllEventCodes.Where(x => x.EventCodeType == type);
        }

        public static EventCode EventCodeLookup(EventSourceType sourceType, EventCodeType type, int eventCodeNumber)
        {
            // The uniqueness checks in GenerateList allow at most one match, so SingleOrDefault
            // does not throw here; a miss returns default(EventCode), not UNKNOWN_EVENT.
            return AllEventCodes.SingleOrDefault(x => x.EventSourceType == sourceType && x.EventCodeType == type && x.EventCodeNumber == eventCodeNumber);  
        }

        public static EventCode EventCodeLookup(string eventCodeName)
        {
            // Names are unique and compared case-sensitively; a miss also returns default.
            return AllEventCodes.SingleOrDefault(x => x.EventCodeName == eventCodeName);
        }

        public static EventCode EventCodeLookup(int eventCodeId)
        {
            return AllEventCodes.SingleOrDefault(x => x.EventCodeId == eventCodeId);
        }
    }

}
