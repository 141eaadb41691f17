/*
 * Converts lock status reports for an MPD lock. Serialize writes system id, door number,
 * installation date, battery level, firmware version and bundle version. Deserialize reads a
 * longer report with two leading bytes, a serial number, clock values, states, position and handle
 * flags. The report may also carry antenna, lock type, temperature and exterior firmware fields,
 * each read only while bytes remain. The two methods use different layouts, so one's output is not
 * input for the other. Door numbers go through DoorZoneUnionSerializer in both directions.
 */
using Google.Protobuf;
using Models.OfflineLock;
using Models.Shared;
using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class MPDLockInfoSerializer : BaseProtobufSerializer<MpdLockInfo>, ILoggable
    {
        #region  Static variables

        const int SYSTEM_ID_LENGTH = 16;

        const int FIRMWARE_VERSION_LENGTH = 3;
        
        const int SERIAL_NUMBER_LENGTH = 16;

        const int DATE_TIME_LENGTH = 8;

        #endregion

        public override byte[] Serialize(MpdLockInfo lb)
        {
            List<byte> bytes = new List<byte>();

            // Add System Id
            this.Log(new LogEntry(LoggingEventType.Debug, $"Add {nameof(MpdLockInfo.SystemId)} - start {bytes.Count}"));
            var systemIdBytes = lb.SystemId.ToByteArray();
            // The system id is padded or truncated to 16 bytes, so the fields after it stay at
            // fixed offsets.
            bytes.AddRange(GetBytesExactly(systemIdBytes, SYSTEM_ID_LENGTH));

            // Add Door Number
            bytes.AddRange(new DoorZoneUnionSerializer().Serialize(lb.DoorNumber));

            // Add date 
            bytes.AddRange(LandeVex.SytaroDateConverter.UnixToDateTime(lb.InstallationDate.UnixDateTime));

            // Add Battery level
            var batteryLevel = PrimConverters.UInt32Type.GetBytes(lb.BatteryLevel);
            bytes.Add(batteryLevel[0]); // only 7 bits are needed, no need to send all 32. The [0] byte holds the required value

            // Add Firmware Version
            bytes.AddRange(GetBytesExactly(lb.FirmwareVersion.ToByteArray(), FIRMWARE_VERSION_LENGTH));

            // Add Lock Bundle
            bytes.AddRange(PrimConverters.UInt32Type.GetBytes(lb.LockBundleVersion));

            return bytes.ToArray();
        }

        /// <summary>
        /// Offsets up to and including the position fields are fixed and unconditionally read, so a
        /// report shorter than that throws. The remaining fields are optional and depend only on
        /// how many bytes are left.
        /// </summary>
        public override MpdLockInfo Deserialize(byte[] bytes)
        {
            MpdLockInfo mpdLockInfo = new MpdLockInfo();
            int index = 0;

            //Filler
            index = 2;

            // System Id
            mpdLockInfo.SystemId = ByteString.CopyFrom(bytes.Skip(index).Take(SYSTEM_ID_LENGTH).ToArray());
            index += SYSTEM_ID_LENGTH;

            // Door Number
            mpdLockInfo.DoorNumber = new DoorZoneUnionSerializer().Deserialize(bytes.Skip(index).Take(DoorZoneUnionSerializer.LENGTH).ToArray());
            index += DoorZoneUnionSerializer.LENGTH;

            // Installation Date
            mpdLockInfo.InstallationDate = new global::Models.Shared.DateTime()
            {
                UnixDateTime = LandeVex.SytaroDateConverter.DateTimeToUnix(bytes.Skip(index).Take(DATE_TIME_LENGTH).ToArray())
            };
            index += DATE_TIME_LENGTH;

            // Battery level
            mpdLockInfo.BatteryLevel = PrimConverters.UInt8Type.GetValue(bytes[index]);
            index++;

            // Firmware Version
            var firmware = bytes.Skip(index).Take(FIRMWARE_VERSION_LENGTH).ToArray();
            mpdLockInfo.FirmwareVersion = ByteString.CopyFrom(firmware);
            index += FIRMWARE_VERSION_LENGTH;

            // Lock Bundle
            mpdLockInfo.LockBundleVersion = PrimConverters.UInt32Type.GetValue(bytes.Skip(index).Take(4).ToArray());
            index += 4;

            // Lock Serial Number
            mpdLockInfo.LockSerialNumber = ByteString.CopyFrom(bytes.Skip(index).Take(SERIAL_NUMBER_LENGTH).ToArray());
            index += SERIAL_NUMBER_LENGTH;

            // Current Door Time
            mpdLockInfo.CurrentDateTime = new global::Models.Shared.DateTime()
            {
                UnixDateTime = LandeVex.SytaroDateConverter.DateTimeToUnix(bytes.Skip(index).Take(DATE_TIME_LENGTH).ToArray())
            };
            index += DATE_TIME_LENGTH;

            // Current UTC Time
            mpdLockInfo.CurrentDateTimeUTC = new global::Models.Shared.DateTime()
            {
                UnixDateTime = LandeVex.SytaroDateConverter.DateTimeToUnix(bytes.Skip(index).Take(DATE_TIME_LENGTH).ToArray())
            };
            index += DATE_TIME_LENGTH;
            
            // Lock State
            mpdLockInfo.LockState = PrimConverters.UInt8Type.GetValue(bytes[index]);
            index++;

            // Door State
            mpdLockInfo.DoorState = PrimConverters.UInt8Type.GetValue(bytes[index]);
            index++;

            // PositionX
            mpdLockInfo.PositionX = PrimConverters.UInt16Type.GetValue(bytes.Skip(index).Take(2).ToArray());
            index += 2;
            
            // PositionY
            mpdLockInfo.PositionY = PrimConverters.UInt16Type.GetValue(bytes.Skip(index).Take(2).ToArray());
            index += 2;

            // PositionZ
            mpdLockInfo.PositionZ = PrimConverters.UInt16Type.GetValue(bytes.Skip(index).Take(2).ToArray());
            index += 2;

            // Handle State
            mpdLockInfo.HandleState = new HandleState()
            {
                IsBothActive = bytes.Length > index && (bytes[index] & 0b00000001) == 0b00000001,
                WasBothActive = bytes.Length > index && (bytes[index] & 0b00000010) == 0b00000010,
                IsLatchActive = bytes.Length > index && (bytes[index] & 0b00000100) == 0b00000100,
                IsSwitchActive = bytes.Length > index && (bytes[index] & 0b00001000) == 0b00001000,
                Switch0State = bytes.Length > index && (bytes[index] & 0b00010000) == 0b00010000,
                Switch1State = bytes.Length > index && (bytes[index] & 0b00100000) == 0b00100000,
                LastSwitchPosition = bytes.Length > index && (bytes[index] & 0b01000000) == 0b01000000,
                SwitchDirectionChanged = bytes.Length > index && (bytes[index] & 0b10000000) == 0b10000000
            };
            // The index advances even when the handle byte was missing, which only makes the later
            // length checks fail sooner.
            index++;

            // antenna results
            if (bytes.Length > index)
            {
                // Needs four bytes once any are present; BitConverter throws if fewer remain. Byte
                // order follows the host's endianness.
                mpdLockInfo.AntennaResults = BitConverter.ToInt32(bytes.Skip(index).Take(4).ToArray(), 0);
                this.Log(new LogEntry(LoggingEventType.Debug, $"Door Number {mpdLockInfo.DoorNumber} - Raw Antenna Stats: {mpdLockInfo.AntennaResults}"));
                index += 4;
            }

            // door type
            if (bytes.Length > index)
            {
                mpdLockInfo.LockType = bytes[index];
                index++;
            }

            // temperature
            if (bytes.Length > index)
            {
                // The raw value is in quarter degrees. 100 displays as 25, and the int cast
                // truncates toward zero, so -5 displays as -1.
                mpdLockInfo.Temperature = BitConverter.ToInt32(bytes.Skip(index).Take(4).ToArray(), 0);

                // temp is 1/4 over serial. calculating to the decimal value
                int displayTemp = (int)(mpdLockInfo.Temperature * 0.25);

                this.Log(new LogEntry(LoggingEventType.Debug, $"Door Number {mpdLockInfo.DoorNumber} - Reported Temperature: {displayTemp}c)"));
                index += 4;
            }
            
            // exterior firmware
            if (bytes.Length > index)
            {
                // The log line reads four indices, so four bytes must be present once this field
                // starts. Fewer would make the ByteString indexer throw.
                mpdLockInfo.ExteriorFirmwareVersion = ByteString.CopyFrom(bytes.Skip(index).Take(4).ToArray());
                this.Log(new LogEntry(LoggingEventType.Debug, $"Exterior Firmware: {mpdLockInfo.ExteriorFirmwareVersion[0]}.{mpdLockInfo.ExteriorFirmwareVersion[1]}.{ mpdLockInfo.ExteriorFirmwareVersion[2]}({mpdLockInfo.ExteriorFirmwareVersion[3]})"));
                index += 4;
            }
            
            return mpdLockInfo;
        }
    }
}
