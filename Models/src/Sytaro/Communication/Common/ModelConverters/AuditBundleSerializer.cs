/*
 * Packs up to MAX_LOGS audit records behind a one-byte count, and unpacks them again. Serialize
 * delegates each record's encoding to ProtoBufCaster.AddAuditToFile. Deserialize reads fixed
 * AUDIT_LENGTH slices and decodes each with DeserializeAudit. DeserializeAudit reads a 22-byte
 * record laid out as 8 date bytes, 8 id bytes, 4 event bytes and 2 detail bytes.
 */
using Google.Protobuf;
using Models.OfflineLock;
using Models.Shared;
using Sytaro.Communication.Common.ModelConverters.PrimConverters;
using LandeVex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.Communication.Common.ModelConverters
{
    public class AuditBundleSerializer : BaseProtobufSerializer<AuditBundle>
    {
        private static readonly int MAX_LOGS = 20;

        private static readonly int AUDIT_LENGTH = 22;

        public override byte[] Serialize(AuditBundle ab)
        {
            List<byte> bytes = new List<byte>();

            // The count is capped before being written, so a log of 35 audits sends a count of 20
            // and only the first 20 records.
            var auditCount = (ushort)Math.Min(ab.AuditLog.Count, MAX_LOGS);
            bytes.Add(UInt8Type.GetByte(auditCount));
            for(int i = 0; i < auditCount; i++)
            {
                var audit = ab.AuditLog[i];
                if (audit != null)
                    bytes.AddRange(SerializeAudit(audit));
            }

            return bytes.ToArray();
        }

        public override AuditBundle Deserialize(byte[] bytes)
        {
            AuditBundle ab = new AuditBundle();

            int index = 0;

            if (bytes == null || bytes.Length == 0)
            {
                return ab;
            }

            // The count byte is trusted only as an upper bound. The loop below stops as soon as a
            // full record no longer fits.
            ushort auditCount = UInt8Type.GetValue(bytes[index]);
            index++;

            for (int i = 0; i < auditCount; i++)
            {
                // If it can't fit any more lets return as no more audits will fit
                if (index + AUDIT_LENGTH > bytes.Length)
                {
                    return ab;
                }

                // Each slice is exactly AUDIT_LENGTH bytes, which meets the 22-byte precondition
                // of DeserializeAudit.
                var audit = DeserializeAudit(bytes.Skip(index).Take(AUDIT_LENGTH).ToArray());
                index += AUDIT_LENGTH;
                if (audit != null)
                    ab.AuditLog.Add(audit);
            }

            return ab;
        }

        public byte[] SerializeAudit(Audit a)
        {
            List<byte> fileBytes = new List<byte>();

            ProtoBufCaster.AddAuditToFile(a, ref fileBytes);

            return fileBytes.ToArray();
        }

        /// <summary>
        /// Expects at least 22 bytes. Array.Copy and ConstrainedCopy throw on a shorter array. Any
        /// bytes after offset 21 are ignored.
        /// </summary>
        public Audit DeserializeAudit(byte[] bytes)
        {
            Audit a = new Audit();

            int index = 0;

            // Date Time
            byte[] dataTime = new byte[8];
            System.Array.Copy(bytes, dataTime, 8);
            a.DateTime = new global::Models.Shared.DateTime();
            a.DateTime.UnixDateTime = SytaroDateConverter.DateTimeToUnix(dataTime);

            // ID
            byte[] idBytes = new byte[8];
            System.Array.ConstrainedCopy(bytes, 8, idBytes, 0, 8);
            a.Id = ByteString.CopyFrom(idBytes);

            // Event
            byte[] eventBundling = new byte[4];
            System.Array.ConstrainedCopy(bytes, 16, eventBundling, 0, 4);
            // The four event bytes are interpreted entirely by ProtoBufCaster.ParseEventUnion.
            a.Event = ProtoBufCaster.ParseEventUnion(eventBundling);

            // Event Details
            byte[] eventDetails = new byte[2];
            System.Array.ConstrainedCopy(bytes, 20, eventDetails, 0, 2);

            // Reversing on big-endian hosts makes the detail field always read as little-endian;
            // bytes 34 12 give 0x1234, which is 4660.
            if (!BitConverter.IsLittleEndian)
                System.Array.Reverse(eventDetails);
            a.EventDetails = (uint)BitConverter.ToUInt16(eventDetails, 0);

            return a;
        }
    }
}
