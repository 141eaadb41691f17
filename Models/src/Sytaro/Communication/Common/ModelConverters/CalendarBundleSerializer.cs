/*
 * Encodes a calendar bundle into a fixed LENGTH-byte frame and decodes it back. The frame holds a
 * one-byte event count, up to 52 events of CALENDAR_EVENT_LENGTH bytes each, zero filler, and a
 * trailing CRC16 over everything before it. Each event is laid out as type (1 byte), year (2), day
 * type (1), a 3-byte day array, start time (2) and duration (2). Deserialize verifies the CRC
 * before parsing anything. It then walks events until the count is reached or the data runs out.
 */
using Models.OfflineLock;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Common.ModelConverters.Exceptions;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class CalendarBundleSerializer : BaseProtobufSerializer<CalendarBundle>
    {
        public static readonly int LENGTH = 1024;

        /// <summary>
        /// 1 + 2 + 1 + 3 + 2 + 2 bytes per event; SerializeCalendarEvent and
        /// DeserializeCalendarEvent must keep that layout.
        /// </summary>
        public static readonly int CALENDAR_EVENT_LENGTH = 11;

        /// <summary>
        /// Width of the day array. Start time follows this many bytes after the day array begins.
        /// </summary>
        private static readonly int CALENDER_DAY_LENGTH = 3;

        public override byte[] Serialize(CalendarBundle cb)
        {
            List<byte> bytes = new List<byte>();

            // count of events
            var eventCount = (ushort)Math.Min(cb.CalendarEvents.Count, 52);
            bytes.Add(UInt8Type.GetByte(eventCount));
            for (int i = 0; i < eventCount; i++)
            {
                var ev = cb.CalendarEvents[i];
                bytes.AddRange(SerializeCalendarEvent(ev));
            }

            // Pads to LENGTH minus the two CRC bytes; with 3 events the content is 1 + 33 = 34
            // bytes, so 988 zero bytes follow and the CRC brings the total to 1024. The maximum of
            // 52 events uses 573 bytes, so the filler length stays positive.
            bytes.AddRange(new byte[LENGTH - 2 - bytes.Count]); // Event Filler
            // The CRC covers the count, events and filler, and is appended after them.
            bytes.AddRange(CRC.GetCrcBytes(CRC.CalculateCrc16(bytes.ToArray())));

            return bytes.ToArray();
        }

        public override CalendarBundle Deserialize(byte[] bytes)
        {
            // The last two bytes are taken as the CRC and the rest are rechecked with the same
            // CRC16. Any mismatch throws CRCException and nothing is parsed.
            var crc = bytes.Skip(bytes.Length - 2).Take(2);
            var newBytes = bytes.Take(bytes.Length - 2).ToArray();
            var crc2 = CRC.GetCrcBytes(CRC.CalculateCrc16(newBytes));

            if (!(crc.SequenceEqual(crc2)))
            {
                throw new CRCException();
            }

            CalendarBundle cb = new CalendarBundle();

            int index = 0;

            // Event Count
            var eventCount = UInt8Type.GetValue(bytes[index]);
            index++;

            for (int i = 0; i < eventCount; i++)
            {
                // If it can't fit any more lets return as no more events will fit
                if (index + CALENDAR_EVENT_LENGTH > bytes.Count())
                {
                    return cb;
                }

                var ce = DeserializeCalendarEvent(bytes.Skip(index).Take(CALENDAR_EVENT_LENGTH).ToArray());
                index += CALENDAR_EVENT_LENGTH;
                if (ce != null)
                    cb.CalendarEvents.Add(ce);
            }

            return cb;
        }

        /// <summary>
        /// Always emits 11 bytes. If the day type is neither Date nor Relative, or its matching
        /// sub-event is null, the event type and day type are still written, but year, day array,
        /// start time and duration stay zero.
        /// </summary>
        private byte[] SerializeCalendarEvent(CalendarEvent ce)
        {
            List<byte> bytes = new List<byte>();

            //Event Type
            bytes.Add(UInt8Type.GetByte((ushort)ce.EventType));

            uint year = 0;
            byte[] dateData = new byte[3];
            ushort eventStartTime = 0;
            ushort eventLength = 0;

            if (ce.DayType == CalendarEvent.Types.DayType.Date && ce.DateEvent != null)
            {
                // An annual event is stored with year 0. That is also how DeserializeCalendarEvent
                // recognises Annual, so a real year of 0 cannot be sent as a one-off.
                year = ce.Annual ? 0 : ce.DateEvent.Year;
                dateData[0] = UInt8Type.GetByte((ushort)ce.DateEvent.StartMonth);
                dateData[1] = UInt8Type.GetByte((ushort)ce.DateEvent.StartCalendarDay);
                // Date events use only month and day; the third day-array byte stays zero so the
                // event keeps its fixed width.
                dateData[2] = 0; // Filler

                eventStartTime = (ushort)ce.DateEvent.StartTime;
                eventLength = (ushort)ce.DateEvent.Duration;
            }
            else if (ce.DayType == CalendarEvent.Types.DayType.Relative && ce.RelativeEvent != null)
            {
                year = ce.Annual ? 0 : ce.RelativeEvent.Year;
                dateData[0] = UInt8Type.GetByte((ushort)ce.RelativeEvent.StartMonth);
                // Relative events use all three day-array bytes: month, which occurrence, and
                // which day.
                dateData[1] = UInt8Type.GetByte((ushort)ce.RelativeEvent.StartDayOccurence);
                dateData[2] = UInt8Type.GetByte((ushort)ce.RelativeEvent.StartDay);

                eventStartTime = (ushort)ce.RelativeEvent.StartTime;
                eventLength = (ushort)ce.RelativeEvent.Duration;
            }

            // Event Year
            bytes.AddRange(UInt16Type.GetBytes((ushort)year));

            //Day Type
            bytes.Add(UInt8Type.GetByte((ushort)ce.DayType));

            //DayArray
            bytes.AddRange(dateData);

            // Event Start Time
            bytes.AddRange(UInt16Type.GetBytes(eventStartTime));
            // End Events Start Time

            // Event Duration
            bytes.AddRange(UInt16Type.GetBytes(eventLength));
            // End Events Duration

            return bytes.ToArray();
        }

        /// <summary>
        /// Reads an 11-byte slice starting at index 0. Year 0 both sets Annual and is copied into
        /// the sub-event's Year. Day types other than Date or Relative leave both sub-events unset.
        /// </summary>
        private CalendarEvent DeserializeCalendarEvent(byte[] bytes)
        {
            CalendarEvent ce = new CalendarEvent();

            int index = 0;

            //Event Type
            ce.EventType = (CalendarEvent.Types.EventType)UInt8Type.GetValue(bytes[index]);
            index++;

            //Event Year
            ushort year = UInt16Type.GetValue(bytes.Skip(index).Take(2).ToArray());
            if (year == 0) ce.Annual = true;
            index += 2;

            // Day Type
            ce.DayType = (CalendarEvent.Types.DayType)UInt8Type.GetValue(bytes[index]);
            index++;

            // Events

            if (ce.DayType == CalendarEvent.Types.DayType.Date)
            {
                ce.DateEvent = new DateEvent()
                {
                    Year = year,
                    StartMonth = UInt8Type.GetValue(bytes[index]),
                    StartCalendarDay = UInt8Type.GetValue(bytes[index + 1]),
                    StartTime = UInt16Type.GetValue(bytes.Skip(index + CALENDER_DAY_LENGTH).Take(2).ToArray()),
                    Duration = UInt16Type.GetValue(bytes.Skip(index + CALENDER_DAY_LENGTH + 2).Take(2).ToArray()),
                };
            }
            else if (ce.DayType == CalendarEvent.Types.DayType.Relative)
            {
                ce.RelativeEvent = new RelativeEvent()
                {
                    Year = year,
                    StartMonth = UInt8Type.GetValue(bytes[index]),
                    StartDayOccurence = UInt8Type.GetValue(bytes[index + 1]),
                    StartDay = UInt8Type.GetValue(bytes[index + 2]),
                    StartTime = UInt16Type.GetValue(bytes.Skip(index + CALENDER_DAY_LENGTH).Take(2).ToArray()),
                    Duration = UInt16Type.GetValue(bytes.Skip(index + CALENDER_DAY_LENGTH + 2).Take(2).ToArray()),
                };
            }

            return ce;
        }
    }
}
