/*
 * Converts between the fixed byte layouts of card files and the protobuf Card model, in both
 * directions. Reading goes through StructToCard. User and privilege files are optionally
 * decrypted, checked against a trailing two-byte CRC16 stored low byte first, stripped of it, and
 * sliced at fixed offsets into User and Privileges. Audit and crypto files are parsed as given.
 * Writing mirrors this: CreateUserFile and CreatePrivilegeFile serialize a message, append the CRC
 * over the plain bytes and then optionally encrypt, while CreateAuditFile only zero-pads. Integers
 * handled here are stored little-endian, and audit events are packed as a group byte plus a 24-bit
 * detail field.
 */
using Google.Protobuf;
using Models.Shared;
using Models.Card;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LandeVex
{
    /// <summary>
    /// Holds no mutable state: every member is static and the only fields are fixed lengths, so the
    /// readers and writers can be called in any order and from any caller without setup.
    /// </summary>
    public class ProtoBufCaster
    {
        /// <summary>
        /// Width of the system ID that follows the format byte in the user file. CreateUserFile
        /// pads or cuts to this length, but SetCardUserFile hard-codes the offsets that come after
        /// it (17, 25, 26). Changing this value therefore also means moving those literals.
        /// </summary>
        private static readonly int SYSTEM_ID_LENGTH = 16;
        /// <summary>
        /// Width of the encoded ID at user-file offset 17. AddAuditToFile also uses it as the
        /// length of each audit Id, while ParseAuditFile reads that Id with a literal 8. Both sides
        /// must agree for audits to round-trip.
        /// </summary>
        private static readonly int ENCODED_ID_LENGTH = 8;
        /// <summary>
        /// Width of the OID at user-file offset 26, so the OID ends at byte 41 and the activation
        /// date starts at the literal offset 42.
        /// </summary>
        private static readonly int OID_LENGTH = 16;
        /// <summary>
        /// Width of the PIN, the last user field, at offset 58. The user content therefore ends at
        /// byte 61, and the reader needs at least 62 bytes after the CRC is removed.
        /// </summary>
        private static readonly int PIN_LENGTH = 4;

        /// <summary>
        /// Fills a new Card from up to four raw files, and a null argument leaves the matching Card
        /// property unset. The key, when given, is applied only to the user and privilege files.
        /// Those two are checked against their CRC before parsing. A mismatch throws a plain
        /// Exception, so the caller gets no Card even if the other files were valid.
        /// </summary>
        public static Card StructToCard(byte[] userFile, byte[] privilegeFile, byte[] auditFile, byte[] cryptoFile, byte[] encryptionKey = null)
        {
            Card card = new Card();

            if (userFile != null)
            {
                // Decryption must come before the CRC check because CreateUserFile computes the
                // CRC over the plain bytes and encrypts afterwards. Checking the ciphertext would
                // fail for every encrypted file.
                userFile = encryptionKey != null ? CardCryptography.Decrypt(userFile, encryptionKey) : userFile;
                // The stored CRC is the last two bytes. For input shorter than two bytes GetCRC
                // returns fewer than two bytes, so the comparison below fails and the method
                // throws "Bad Crc" instead of reading out of range.
                byte[] fileCrc = GetCRC(userFile);
                userFile = RemoveCRC(userFile);
                // The CRC is recomputed over the content without its last two bytes and turned
                // into the same low-byte-first order, so the two arrays can be compared byte for
                // byte.
                byte[] calculatedCrc = GetCrcBytes(TalraRexCRC.CalculateCrc16(userFile));

                // SequenceEqual also compares lengths, which is what makes one-byte or empty input
                // fall into the error branch.
                if (fileCrc.SequenceEqual(calculatedCrc))
                {
                    // The list passed on has the CRC removed. SetCardUserFile reads up to index 61
                    // and ignores anything beyond.
                    SetCardUserFile(userFile.ToList(), ref card);
                }
                else // File crc is bad
                {
                    throw new Exception("Bad Crc for user file");
                }
            }

            if (privilegeFile != null)
            {
                // Ignore everything past position 560 since there are zeros after offset 560
                privilegeFile = privilegeFile.Take(560).ToArray();
                // The cut to 560 bytes happens before decryption, so it applies to the stored form
                // of the file. Input shorter than 560 bytes passes through Take whole.
                privilegeFile = encryptionKey != null ? CardCryptography.Decrypt(privilegeFile, encryptionKey) : privilegeFile;
                // After the cut, the CRC sits at bytes 558 and 559, which is where
                // CreatePrivilegeFile places it in a 560-byte file.
                byte[] fileCrc = GetCRC(privilegeFile);
                privilegeFile = RemoveCRC(privilegeFile);
                byte[] calculatedCrc = GetCrcBytes(TalraRexCRC.CalculateCrc16(privilegeFile));

                if (fileCrc.SequenceEqual(calculatedCrc))
                {
                    // SetCardPrivilegeFile receives the 558 bytes left after the CRC is removed.
                    // It reads the revalidation date, the entry count at 556 and 557, and the
                    // entries in between.
                    SetCardPrivilegeFile(privilegeFile.ToList(), ref card);
                }
                else // File crc is bad
                {
                    throw new Exception("Bad Crc for privilege file");
                }
            }

            if (auditFile != null)
            {
                // Unlike the user and privilege files, the audit file is neither decrypted nor
                // CRC-checked here; its bytes are parsed as they arrive.
                SetCardAuditFile(auditFile.ToList(), ref card);
            }

            if (cryptoFile != null)
            {
                // The crypto file is likewise parsed as given, without the key and without a CRC.
                // ParseCardCryptoId needs at least 65 bytes.
                SetCardCryptoFile(cryptoFile.ToList(), ref card);
            }

            return card;
        }

        /// <summary>
        /// Parses a standalone audit file with the same rules as StructToCard, without key or CRC.
        /// A null array throws from ToList before parsing starts.
        /// </summary>
        public static Audits StructToAudits(byte[] auditFile)
        {
            return ParseAuditFile(auditFile.ToList());
        }

        /// <summary>
        /// Parses a standalone crypto ID file. Like the audit path, there is no decryption or CRC,
        /// and a null array throws from ToList.
        /// </summary>
        public static CryptoId StructToCryptoId(byte[] cryptoIdFile)
        {
            return ParseCardCryptoId(cryptoIdFile.ToList());
        }

        /// <summary>
        /// Splits a CRC16 into the low-byte-first order used in the files. For example, 0xA1B2
        /// gives {0xB2, 0xA1}, the same bytes the Create methods append.
        /// </summary>
        private static byte[] GetCrcBytes(UInt16 crc)
        {
            byte[] bytes = new byte[2];

            bytes[0] = (byte)((crc & 0x00FF));
            bytes[1] = (byte)((crc & 0xFF00) >> 8);

            return bytes;
        }

        /// <summary>
        /// Decrypts and then drops the last two bytes without comparing them to a computed CRC, so
        /// corrupted content passes through.
        /// </summary>
        private static byte[] DecryptAndRemoveCRC(byte[] file, byte[] encryptionKey)
        {
            return RemoveCRC(CardCryptography.Decrypt(file, encryptionKey));
        }

        /// <summary>
        /// Keeps every byte except the last two. When the length is below two, Take gets a count of
        /// zero or less and returns an empty array.
        /// </summary>
        private static byte[] RemoveCRC(byte[] file)
        {
            return file.Take(file.Length - 2).ToArray();
        }

        /// <summary>
        /// Returns the last two bytes. For a one-byte file the Skip count is negative, nothing is
        /// skipped, and the single byte is returned.
        /// </summary>
        private static byte[] GetCRC(byte[] file)
        {
            return file.Skip(file.Length - 2).Take(2).ToArray();
        }

        /// <summary>
        /// Reads the user layout at fixed offsets: format byte 0, system ID 1 to 16, encoded ID 17
        /// to 24, OID bit count 25, OID 26 to 41, two dates at 42 and 50, and PIN 58 to 61. The
        /// Card's User is replaced with a fresh message each call.
        /// </summary>
        private static void SetCardUserFile(List<byte> userFile, ref Card card)
        {

            card.User = new User();
            card.User.FormatVersion = userFile.ElementAt(0);
            // ByteString.CopyFrom copies the slice, so later changes to the list do not reach the
            // Card.
            card.User.SystemId = ByteString.CopyFrom(userFile.GetRange(1, SYSTEM_ID_LENGTH).ToArray());
            card.User.EncodedId = ByteString.CopyFrom(userFile.GetRange(17, ENCODED_ID_LENGTH).ToArray());
            // Byte 25 sits between the encoded ID and the OID and is read as a single unsigned
            // byte.
            card.User.OidBitCount = userFile.ElementAt(25);
            card.User.Oid = ByteString.CopyFrom(userFile.GetRange(26, OID_LENGTH).ToArray());
            card.User.ActivationDate = new Models.Shared.DateTime();
            // Offsets 42, 50 and 58 are literals eight bytes apart, while each slice length comes
            // from SytaroDateConverter.LENGTH. The literals and that length must agree for the
            // read to line up with what CreateUserFile writes.
            card.User.ActivationDate.UnixDateTime = SytaroDateConverter.DateTimeToUnix(userFile.GetRange(42, SytaroDateConverter.LENGTH).ToArray());
            card.User.ExpirationDate = new Models.Shared.DateTime();
            card.User.ExpirationDate.UnixDateTime = SytaroDateConverter.DateTimeToUnix(userFile.GetRange(50, SytaroDateConverter.LENGTH).ToArray());
            // GetRange throws ArgumentException if the list holds fewer than 62 bytes. Any bytes
            // after the PIN are ignored.
            card.User.Pin = ByteString.CopyFrom(userFile.GetRange(58, PIN_LENGTH).ToArray());
        }

        /// <summary>
        /// Expects the privilege content with the CRC already removed. It holds an 8-byte
        /// revalidation date, then 22-byte entries from offset 8, then a little-endian entry count
        /// at 556. Because the method is public, callers that bypass StructToCard must strip the
        /// CRC themselves.
        /// </summary>
        public static void SetCardPrivilegeFile(List<byte> privilegeFile, ref Card card)
        {

            card.Privileges = new Privileges();
            card.Privileges.RevalidationDate = new Models.Shared.DateTime();
            // The first eight bytes are always read as the date, whatever
            // SytaroDateConverter.LENGTH is.
            card.Privileges.RevalidationDate.UnixDateTime = SytaroDateConverter.DateTimeToUnix(privilegeFile.GetRange(0, 8).ToArray());

            // The count field follows the zero padding that CreatePrivilegeFile writes up to
            // offset 556.
            byte[] numOfPrivileges = privilegeFile.GetRange(556, 2).ToArray();
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(numOfPrivileges);
            // Read as little-endian. For example, {0x03, 0x00} gives 3 entries, and {0x00, 0x01}
            // would give 256.
            var numOfPrivs = BitConverter.ToUInt16(numOfPrivileges, 0);

            // The count is the only loop bound. The 24 entries the writer allows end at byte 536,
            // well inside the 556 bytes before the count field.
            for (int i = 0; i < numOfPrivs; i++)
            {
                // Entry i starts at 8 + 22·i. For example, the third entry (i = 2) occupies bytes
                // 52 to 73.
                var offset = (i * 22) + 8;
                var accessPrivilege = privilegeFile.GetRange(offset, 22).ToArray();
                card.Privileges.AccessPrivileges.Add(ParseAccessPrivilege(accessPrivilege));
            }
        }

        /// <summary>
        /// Decodes one 22-byte entry: door or zone word in bytes 0 to 3, attribute flags in 4 and
        /// 5, and four 4-byte access intervals in 6 to 21, all little-endian.
        /// </summary>
        private static AccessPrivilege ParseAccessPrivilege(byte[] privilegeBytes)
        {
            AccessPrivilege accessPrivilege = new AccessPrivilege();
            accessPrivilege.DoorOrZone = new DoorZoneUnion();

            // The four bytes are copied into a new array so the endian reversal below cannot
            // disturb privilegeBytes.
            byte[] doorZoneBytes = new byte[] { privilegeBytes[0], privilegeBytes[1], privilegeBytes[2], privilegeBytes[3] };
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(doorZoneBytes);
            UInt32 doorZoneInt32 = BitConverter.ToUInt32(doorZoneBytes, 0);

            // Bit 0 marks a zone when set and a door when clear. For example, the word 0x0B has
            // bit 0 set and decodes as zone 5.
            if ((doorZoneInt32 & 0x00000001) != 0)
                accessPrivilege.DoorOrZone.Type = DoorZoneUnion.Types.DZType.Zone;
            else
                accessPrivilege.DoorOrZone.Type = DoorZoneUnion.Types.DZType.Door;

            // Shifting right drops the flag bit, so door and zone numbers range over 31 bits,
            // matching the left shift in AddPrivilegeToFile.
            accessPrivilege.DoorOrZone.Number = doorZoneInt32 >> 1;

            accessPrivilege.Attributes = new Models.Card.Attributes();

            // Bits 0 to 6 map to the seven flags in the order below. Higher bits are ignored, and
            // a clear bit leaves the field at its default rather than writing false.
            byte[] attributesBytes = new byte[] { privilegeBytes[4], privilegeBytes[5] };
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(attributesBytes);
            UInt16 attributes = BitConverter.ToUInt16(attributesBytes, 0);

            if ((attributes & 0x01) > 0)
                accessPrivilege.Attributes.LockDownEnable = true;
            if ((attributes & 0x02) > 0)
                accessPrivilege.Attributes.LockDownCancel = true;
            if ((attributes & 0x04) > 0)
                accessPrivilege.Attributes.Normal = true;
            if ((attributes & 0x08) > 0)
                accessPrivilege.Attributes.PassThrough = true;
            if ((attributes & 0x10) > 0)
                accessPrivilege.Attributes.Toggle = true;
            if ((attributes & 0x20) > 0)
                accessPrivilege.Attributes.Extended = true;
            if ((attributes & 0x40) > 0)
                accessPrivilege.Attributes.FirstIn = true;

            // Exactly four intervals are always read. Slots the writer zero-filled decode to
            // intervals with start 0, duration 0 and no days set, so the list length does not show
            // how many were meant.
            for (int i = 0; i < 4; i++)
            {
                var offset = (i * 4) + 6;
                var arr = new byte[4];
                Array.ConstrainedCopy(privilegeBytes, offset, arr, 0, 4);
                if (!BitConverter.IsLittleEndian)
                    Array.Reverse(arr);
                var accIntvl32 = BitConverter.ToUInt32(arr, 0);
                accessPrivilege.AccessIntervals.Add(ParseAccessInterval(accIntvl32));
            }

            return accessPrivilege;
        }

        /// <summary>
        /// Unpacks one little-endian interval word: start in bits 0 to 10, duration in bits 11 to
        /// 21, Sunday to Saturday in bits 22 to 28, holiday in bit 29, and bits 30 and 31 ignored.
        /// For example, 0x0081E1E0 gives start 480, duration 60 and Monday only.
        /// </summary>
        private static AccessInterval ParseAccessInterval(UInt32 accIntvl32)
        {
            AccessInterval accIntvl = new AccessInterval();
            // Eleven bits give a start range of 0 to 2047.
            accIntvl.StartTime = accIntvl32 & 0x000007FF;
            // Duration is also 11 bits. For example, (0x0081E1E0 & 0x3FF800) >> 11 = 0x3C = 60.
            accIntvl.Duration = (accIntvl32 & 0x003FF800) >> 11;

            if ((accIntvl32 & 0x00400000) != 0)
                accIntvl.Sunday     = true;
            if ((accIntvl32 & 0x00800000) != 0)
                accIntvl.Monday     = true;
            if ((accIntvl32 & 0x01000000) != 0)
                accIntvl.Tuesday    = true;
            if ((accIntvl32 & 0x02000000) != 0)
                accIntvl.Wednesday  = true;
            if ((accIntvl32 & 0x04000000) != 0)
                accIntvl.Thursday   = true;
            if ((accIntvl32 & 0x08000000) != 0)
                accIntvl.Friday     = true;
            if ((accIntvl32 & 0x10000000) != 0)
                accIntvl.Saturday   = true;
            if ((accIntvl32 & 0x20000000) != 0)
                accIntvl.Holiday    = true;

            return accIntvl;
        }

        /// <summary>
        /// Replaces any previous Audits on the Card with a freshly parsed list.
        /// </summary>
        private static void SetCardAuditFile(List<byte> auditFile, ref Card card)
        {
            card.Audits = ParseAuditFile(auditFile);
        }

        /// <summary>
        /// Reads a count byte followed by 22-byte records. Each record holds an 8-byte date, an
        /// 8-byte Id, a 4-byte event and a 2-byte little-endian detail. An empty list throws on the
        /// read of index 0.
        /// </summary>
        private static Audits ParseAuditFile(List<byte> auditFile)
        {
            int numOfAudits = auditFile[0];

            // Capacity is how many whole records follow the count byte. For a 960-byte file it is
            // (960 − 1) / 22 = 43.
            int maxAudits = (auditFile.Count - 1) / 22;
            // If the count claims more records than fit, the whole file is treated as holding
            // none, rather than parsing the records that are present.
            if (numOfAudits > maxAudits)
                numOfAudits = 0;

            Audits audits = new Audits();

            for (int i = 0; i < numOfAudits; i++)
            {
                Audit currAudit = new Audit();
                // Record i starts after the count byte. For example, record 0 starts at offset 1
                // and record 2 at offset 45.
                var offset = (i * 22) + 1;
                var thisAudit = auditFile.GetRange(offset, 22).ToArray();

                var dateTimeArray = new byte[8];
                // Array.Copy without offsets takes the first eight bytes of the record, which is
                // the date.
                Array.Copy(thisAudit, dateTimeArray, 8);
                currAudit.DateTime = new Models.Shared.DateTime();
                currAudit.DateTime.UnixDateTime = SytaroDateConverter.DateTimeToUnix(dateTimeArray);


                var idArray = new byte[8];
                // Bytes 8 to 15 become the Id, copied into a ByteString of fixed length 8.
                Array.ConstrainedCopy(thisAudit, 8, idArray, 0, 8);
                currAudit.Id = ByteString.CopyFrom(idArray);

                var eventArray = new byte[4];
                // Bytes 16 to 19 hold the group byte and the 24-bit detail, decoded by
                // ParseEventUnion.
                Array.ConstrainedCopy(thisAudit, 16, eventArray, 0, 4);
                currAudit.Event = ParseEventUnion(eventArray);

                var eventDetailsBytes = new byte[2];
                // The final two bytes are read little-endian. They are reversed only on big-endian
                // hosts so BitConverter reads them in the same order.
                Array.ConstrainedCopy(thisAudit, 20, eventDetailsBytes, 0, 2);
                if (!BitConverter.IsLittleEndian)
                    Array.Reverse(eventDetailsBytes);
                currAudit.EventDetails = BitConverter.ToUInt16(eventDetailsBytes, 0);

                audits.Audits_.Add(currAudit);
            }

            return audits;
        }

        /*
         * Parse event int given Event Type/SytaroEvent constants
         */
        public static EventUnion ParseEventUnion(byte[] eventBytes)
        {
            // Group bits in byte 0 are tested in a fixed order and the first match wins. Inside a
            // group, the first matching detail bit picks the enum value. If no detail bit matches,
            // the group is set but its value stays at its default. If no group matches, an empty
            // EventUnion is returned. The input must hold at least four bytes.
            EventUnion eventUnion = new EventUnion();

            // Pull Type and Details from event byte array
            uint eventType = eventBytes[0];
            // The fourth byte stays zero, so the three copied bytes form a 24-bit value. For
            // example, {group, 0x04, 0x00, 0x00} gives 4.
            byte[] eventDetails = new byte[4];
            Array.ConstrainedCopy(eventBytes, 1, eventDetails, 0, 3);
            // All four bytes, including the zero padding, are reversed so that BitConverter reads
            // the three detail bytes little-endian on either host order.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventDetails);
            UInt32 eventDetailsInt = BitConverter.ToUInt32(eventDetails, 0);

            // Given event type parse the details
            if ((eventType & SytaroEvent.EVENT_GROUP_VALID_ACCESS_ATTEMPTS) > 0)
            {
                // Because this is an if/else chain, a detail word with several bits set yields
                // only the earliest match in this list, and the others are lost.
                eventUnion.Group = EventUnion.Types.EventType.ValidAccess;
                if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ACCESS) > 0)
                    eventUnion.ValidAccess = ValidAccess.Access;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ENTRY) > 0)
                    eventUnion.ValidAccess = ValidAccess.Entry;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_EXIT) > 0)
                    eventUnion.ValidAccess = ValidAccess.Exit;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ACCESS_UNDER_DURESS) > 0)
                    eventUnion.ValidAccess = ValidAccess.AccessUnderDuress;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ENTRY_UNDER_DURESS) > 0)
                    eventUnion.ValidAccess = ValidAccess.EntryUnderDuress;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_EXIT_UNDER_DURESS) > 0)
                    eventUnion.ValidAccess = ValidAccess.ExitUnderDuress;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ACCESS_UNDER_LOCKDOWN) > 0)
                    eventUnion.ValidAccess = ValidAccess.AccessUnderLockdown;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ENTRY_UNDER_LOCKDOWN) > 0)
                    eventUnion.ValidAccess = ValidAccess.EntryUnderLockdown;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_EXIT_UNDER_LOCKDOWN) > 0)
                    eventUnion.ValidAccess = ValidAccess.ExitUnderLockdown;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ACCESS_UNDER_DURESS_DURING_LOCKDOWN) > 0)
                    eventUnion.ValidAccess = ValidAccess.AccessUnderDuressDuringLockdown;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_ENTRY_UNDER_DURESS_DURING_LOCKDOWN) > 0)
                    eventUnion.ValidAccess = ValidAccess.EntryUnderDuressDuringLockdown;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALID_EXIT_UNDER_DURESS_DURING_LOCKDOWN) > 0)
                    eventUnion.ValidAccess = ValidAccess.ExitUnderDuressDuringLockdown;
                else if ((eventDetailsInt & SytaroEvent.EVENT_TOGGLE_UNLOCK) > 0)
                    eventUnion.ValidAccess = ValidAccess.ToggleUnlocked;
                else if ((eventDetailsInt & SytaroEvent.EVENT_TOGGLE_LOCKED) > 0)
                    eventUnion.ValidAccess = ValidAccess.ToggleLocked;
                else if ((eventDetailsInt & SytaroEvent.EVENT_MECHANICAL_KEY_ACCESS) > 0)
                    eventUnion.ValidAccess = ValidAccess.MechanicalKeyAccess;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCKDOWN_INITIATED) > 0)
                    eventUnion.ValidAccess = ValidAccess.LockdownInitiated;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCKDOWN_CANCELED) > 0)
                    eventUnion.ValidAccess = ValidAccess.LockdownCanceled;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALIDACCESS_RFU_B17) > 0)
                    eventUnion.ValidAccess = ValidAccess.UnknownValidAccessB17;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALIDACCESS_RFU_B18) > 0)
                    eventUnion.ValidAccess = ValidAccess.UnknownValidAccessB18;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALIDACCESS_RFU_B19) > 0)
                    eventUnion.ValidAccess = ValidAccess.UnknownValidAccessB19;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALIDACCESS_RFU_B20) > 0)
                    eventUnion.ValidAccess = ValidAccess.UnknownValidAccessB20;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALIDACCESS_RFU_B21) > 0)
                    eventUnion.ValidAccess = ValidAccess.UnknownValidAccessB21;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALIDACCESS_RFU_B22) > 0)
                    eventUnion.ValidAccess = ValidAccess.UnknownValidAccessB22;
                else if ((eventDetailsInt & SytaroEvent.EVENT_VALIDACCESS_RFU_B23) > 0)
                    eventUnion.ValidAccess = ValidAccess.UnknownValidAccessB23;
            }
            else if ((eventType & SytaroEvent.EVENT_GROUP_INVALID_ACCESS_ATTEMPTS) > 0)
            {
                // Same pattern for the invalid-access group. The known reasons are tested before
                // the bits numbered 10 to 23.
                eventUnion.Group = EventUnion.Types.EventType.InvalidAccess;
                if ((eventDetailsInt & SytaroEvent.EVENT_CARD_FORMAT_NOT_SUPPORTED) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.CardFormatNotSupported;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALID_SYSTEM_ID) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.InvalidSystemId;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CREDENTIAL_NOT_ON_LOCK_PERMISSIONS_TABLE) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.CredentialNotOnLockPermissionsTable;
                else if ((eventDetailsInt & SytaroEvent.EVENT_ANTIPASSBACK_VIOLATION) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.AntipassbackViolation;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CREDENTIAL_NOT_YET_ACTIVATED) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.CredentialNotYetActivated;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CREDENTIAL_HAS_EXPIRED) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.CredentialHasExpired;
                else if ((eventDetailsInt & SytaroEvent.EVENT_REVALIDATION_PERIOD_HAS_EXPIRED) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.RevalidationPeriodHasExpired;
                else if ((eventDetailsInt & SytaroEvent.EVENT_NO_ACCESS_GRANTED_TO_THIS_DOOR) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.NoAccessGrantedToThisDoor;
                else if ((eventDetailsInt & SytaroEvent.EVENT_ACCESS_NOT_PERMITTED_AT_TIME_OF_PRESENTATION) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.AccessNotPermittedAtTimeOfPresentation;
                else if ((eventDetailsInt & SytaroEvent.EVENT_REPEATED_INVALID_ATTEMPTS) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.RepeatedInvalidAttempts;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B10) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB10;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B11) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB11;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B12) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB12;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B13) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB13;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B14) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB14;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B15) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB15;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B16) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB16;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B17) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB17;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B18) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB18;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B19) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB19;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B20) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB20;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B21) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB21;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B22) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB22;
                else if ((eventDetailsInt & SytaroEvent.EVENT_INVALIDACCESS_RFU_B23) > 0)
                    eventUnion.InvalidAccess = InvalidAccess.UnknownInvalidAccessB23;
            }
            else if ((eventType & SytaroEvent.EVENT_GROUP_CONTACT_POINTS) > 0)
            {
                // In the contact point group, detail bit 10 maps to EgressDetected. Bits 11 to 23
                // map to the Unknown values.
                eventUnion.Group = EventUnion.Types.EventType.ContactPoint;
                // The tamper tests come after the four REX and four DOD tests, and bit 10 precedes
                // the Unknown values, as the earlier comment describes.
                if ((eventDetailsInt & SytaroEvent.EVENT_REX_ACTIVE) > 0)
                    eventUnion.ContactPoint = ContactPoint.RexActive;
                else if ((eventDetailsInt & SytaroEvent.EVENT_REX_SECURE) > 0)
                    eventUnion.ContactPoint = ContactPoint.RexSecure;
                else if ((eventDetailsInt & SytaroEvent.EVENT_REX_FAULT_SHORT) > 0)
                    eventUnion.ContactPoint = ContactPoint.RexFaultShort;
                else if ((eventDetailsInt & SytaroEvent.EVENT_REX_FAULT_OPEN) > 0)
                    eventUnion.ContactPoint = ContactPoint.RexFaultOpen;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOD_ACTIVE) > 0)
                    eventUnion.ContactPoint = ContactPoint.DodActive;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOD_SECURE) > 0)
                    eventUnion.ContactPoint = ContactPoint.DodSecure;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOD_FAULT_SHORT) > 0)
                    eventUnion.ContactPoint = ContactPoint.DodFaultShort;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOD_FAULT_OPEN) > 0)
                    eventUnion.ContactPoint = ContactPoint.DodFaultOpen;
                else if ((eventDetailsInt & SytaroEvent.EVENT_TAMPER_ACTIVE) > 0)
                    eventUnion.ContactPoint = ContactPoint.TamperActive;
                else if ((eventDetailsInt & SytaroEvent.EVENT_TAMPER_SECURE) > 0)
                    eventUnion.ContactPoint = ContactPoint.TamperSecure;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B10) > 0)
                    eventUnion.ContactPoint = ContactPoint.EgressDetected;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B11) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB11;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B12) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB12;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B13) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB13;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B14) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB14;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B15) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB15;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B16) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB16;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B17) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB17;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B18) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB18;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B19) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB19;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B20) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB20;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B21) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB21;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B22) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB22;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CONTACT_RFU_B23) > 0)
                    eventUnion.ContactPoint = ContactPoint.UnknownContactPointB23;
            }
            else if ((eventType & SytaroEvent.EVENT_GROUP_COMMUNICATIONS) > 0)
            {
                // Communications details: the four lost and restored cases are tested first, then
                // the bits numbered 4 to 23.
                eventUnion.Group = EventUnion.Types.EventType.Communications;
                if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_LOST_TO_SYTARO_HOST) > 0)
                    eventUnion.Communications = Communications.CommunicationLostToSytaroHost;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RESTORED_TO_SYTARO_HOST) > 0)
                    eventUnion.Communications = Communications.CommunicationRestoredToSytaroHost;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_LOST_TO_READER) > 0)
                    eventUnion.Communications = Communications.CommunicationLostToReader;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RESTORED_TO_READER) > 0)
                    eventUnion.Communications = Communications.CommunicationRestoredToReader;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B4) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB4;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B5) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB5;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B6) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB6;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B7) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB7;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B8) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB8;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B9) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB9;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B10) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB10;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B11) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB11;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B12) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB12;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B13) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB13;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B14) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB14;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B15) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB15;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B16) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB16;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B17) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB17;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B18) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB18;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B19) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB19;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B20) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB20;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B21) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB21;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B22) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB22;
                else if ((eventDetailsInt & SytaroEvent.EVENT_COMMUNICATION_RFU_B23) > 0)
                    eventUnion.Communications = Communications.UnknownCommunicationB23;
            }
            else if ((eventType & SytaroEvent.EVENT_GROUP_LOCK_EVENTS) > 0)
            {
                // This is the only group whose chain ends in an else. An unmatched detail is
                // written to the console and the LockEvent value stays at its default.
                eventUnion.Group = EventUnion.Types.EventType.LockEvent;

                // The tests run in the same order as the cases in GetLockEvent, except that no
                // test here covers EVENT_READER_COMM_TIMEOUT.
                if ((eventDetailsInt & SytaroEvent.EVENT_POWER_ON_RESET) > 0)
                    eventUnion.LockEvent = LockEvent.PowerOnReset;
                else if ((eventDetailsInt & SytaroEvent.EVENT_FACTORY_DEFAULT_RESET) > 0)
                    eventUnion.LockEvent = LockEvent.FactoryDefaultReset;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_PARAMETERS_PROGRAMMABLE_VIA_BLE) > 0)
                    eventUnion.LockEvent = LockEvent.LockParametersProgrammableViaBle;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_DATABASE_PROGRAMMABLE_VIA_BLE) > 0)
                    eventUnion.LockEvent = LockEvent.LockDatabaseProgrammableViaBle;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_PROGRAM_CODE_FLASHED) > 0)
                    eventUnion.LockEvent = LockEvent.LockProgramCodeFlashed;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOW_BATTERY_WARNING) > 0)
                    eventUnion.LockEvent = LockEvent.LowBatteryWarning;
                else if ((eventDetailsInt & SytaroEvent.EVENT_CRITICAL_BATTERY_WARNING) > 0)
                    eventUnion.LockEvent = LockEvent.CriticalBatteryWarning;
                else if ((eventDetailsInt & SytaroEvent.EVENT_BATTERY_FAILURE_FAIL_AS_IS) > 0)
                    eventUnion.LockEvent = LockEvent.BatteryFailureFailAsIs;
                else if ((eventDetailsInt & SytaroEvent.EVENT_BATTERY_FAILURE_FAIL_SECURE) > 0)
                    eventUnion.LockEvent = LockEvent.BatteryFailureFailSecure;
                else if ((eventDetailsInt & SytaroEvent.EVENT_BATTERY_FAILURE_FAIL_SAFE) > 0)
                    eventUnion.LockEvent = LockEvent.BatteryFailureFailSafe;
                else if ((eventDetailsInt & SytaroEvent.EVENT_BATTERIES_REPLACED) > 0)
                    eventUnion.LockEvent = LockEvent.BatteriesReplaced;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_DEADBOLT_LOCKED_DOOR) > 0)
                    eventUnion.LockEvent = LockEvent.DeadboltLockedDoor;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_DEADBOLT_UNLOCKED_DOOR) > 0)
                    eventUnion.LockEvent = LockEvent.DeadboltUnlockedDoor;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B14) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB14;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B15) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB15;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B16) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB16;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B17) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB17;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B18) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB18;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B19) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB19;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B20) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB20;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B21) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB21;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B22) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB22;
                else if ((eventDetailsInt & SytaroEvent.EVENT_LOCK_RFU_B23) > 0)
                    eventUnion.LockEvent = LockEvent.UnknownLockEventB23;
                else
                    Console.WriteLine("Unknown LockEvent Type under EVENT_GROUP_LOCK_EVENTS");
            }
            else if ((eventType & SytaroEvent.EVENT_GROUP_DOOR_ALERT) > 0)
            {
                // Door alerts are the last group tested, so a type byte that also has an earlier
                // group's bit set is decoded as that earlier group.
                eventUnion.Group = EventUnion.Types.EventType.DoorAlert;
                if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_HELD_OPEN) > 0)
                    eventUnion.DoorAlert = DoorAlert.DoorHeldOpen;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_HELD_OPEN_CANCEL) > 0)
                    eventUnion.DoorAlert = DoorAlert.DoorHeldOpenCancel;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_FORCED_OPEN) > 0)
                    eventUnion.DoorAlert = DoorAlert.DoorForcedOpen;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_FORCED_OPEN_CANCEL) > 0)
                    eventUnion.DoorAlert = DoorAlert.DoorForcedOpenCancel;
                else if ((eventDetailsInt & SytaroEvent.EVENT_ENCLOSURE_TAMPER_OPEN) > 0)
                    eventUnion.DoorAlert = DoorAlert.EnclosureTamperOpen;
                else if ((eventDetailsInt & SytaroEvent.EVENT_ENCLOSURE_TAMPER_CLOSED) > 0)
                    eventUnion.DoorAlert = DoorAlert.EnclosureTamperClosed;
                else if ((eventDetailsInt & SytaroEvent.EVENT_REX_DURING_LOCKDOWN) > 0)
                    eventUnion.DoorAlert = DoorAlert.RexDuringLockdown;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B7) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB7;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B8) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB8;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B9) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB9;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B10) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB10;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B11) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB11;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B12) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB12;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B13) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB13;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B14) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB14;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B15) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB15;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B16) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB16;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B17) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB17;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B18) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB18;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B19) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB19;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B20) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB20;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B21) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB21;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B22) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB22;
                else if ((eventDetailsInt & SytaroEvent.EVENT_DOOR_ALERT_RFU_B23) > 0)
                    eventUnion.DoorAlert = DoorAlert.UnknownDoorAlertB23;
            }

            // The returned union may carry only a Group, or nothing at all, depending on which
            // tests above matched.
            return eventUnion;
        }

        /// <summary>
        /// Replaces the Card's CryptoId with one parsed from the raw bytes, which are not decrypted
        /// or CRC-checked.
        /// </summary>
        private static void SetCardCryptoFile(List<byte> file, ref Card card)
        {
            card.CryptoId = ParseCardCryptoId(file);
        }

        /// <summary>
        /// Reads fixed fields up to index 64 and skips byte 0. Any array shorter than 65 bytes
        /// makes an index read or ConstrainedCopy throw, and bytes past 64 are ignored.
        /// </summary>
        private static CryptoId ParseCardCryptoId(List<byte> crytoIdfile)
        {
            CryptoId cryptoId = new CryptoId();
            // Converting once to an array lets the fields below be copied with
            // Array.ConstrainedCopy by offset.
            var cryptoIdArray = crytoIdfile.ToArray();
            // Bytes 1 and 2 are the major and minor version, each a single unsigned byte.
            cryptoId.VersionMajor = cryptoIdArray[1];
            cryptoId.VersionMinor = cryptoIdArray[2];

            var siteCode = new byte[5];
            // Bytes 3 to 7 form the five-byte site code.
            Array.ConstrainedCopy(cryptoIdArray, 3, siteCode, 0, 5);
            cryptoId.SiteCode = ByteString.CopyFrom(siteCode);

            var credId = new byte[8];
            // Bytes 8 to 15 hold the credential ID.
            Array.ConstrainedCopy(cryptoIdArray, 8, credId, 0, 8);
            cryptoId.CredentialId = ByteString.CopyFrom(credId);

            // Bytes 16 and 17 are single-byte fields that describe the access data which follows.
            cryptoId.AccessDataFormat = cryptoIdArray[16];
            cryptoId.AccessDataBitLen = cryptoIdArray[17];

            var accessData = new byte[16];
            // Bytes 18 to 33 hold the access data. All 16 bytes are copied whatever the bit length
            // at byte 17 says.
            Array.ConstrainedCopy(cryptoIdArray, 18, accessData, 0, 16);
            cryptoId.AccessData = ByteString.CopyFrom(accessData);

            var extPrintedNum = new byte[8];
            // Bytes 34 to 41 hold the printed number, and 42 to 46 the order data below.
            Array.ConstrainedCopy(cryptoIdArray, 34, extPrintedNum, 0, 8);
            cryptoId.ExternallyPrintedNumber = ByteString.CopyFrom(extPrintedNum);

            var orderData = new byte[5];
            Array.ConstrainedCopy(cryptoIdArray, 42, orderData, 0, 5);
            cryptoId.OrderData = ByteString.CopyFrom(orderData);

            var rfu = new byte[10];
            // Bytes 47 to 56 are kept as raw bytes in Rfu, so they survive unchanged in the model.
            Array.ConstrainedCopy(cryptoIdArray, 47, rfu, 0, 10);
            cryptoId.Rfu = ByteString.CopyFrom(rfu);

            var digitalSig = new byte[8];
            Array.ConstrainedCopy(cryptoIdArray, 57, digitalSig, 0, 8);
            // The signature spans bytes 57 to 64. It is copied as raw bytes, and nothing here
            // checks it.
            cryptoId.DigitalSignature = ByteString.CopyFrom(digitalSig);
            return cryptoId;
        }

        /// <summary>
        /// This takes a byte array from a protobuff that has an array that doesn't match the needed byte count, if needed
        /// then it resizes it.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="count">Byte count needed</param>
        /// <returns></returns>
        private static byte[] getExactBytes(ByteString bytes, int count)
        {
            // The result is always exactly count bytes and starts zero-filled. A null input
            // therefore yields all zeros, a short input is padded and a long one is cut. For
            // example, a 3-byte PIN {1, 2, 3} with count 4 gives {1, 2, 3, 0}.
            byte[] ret = new byte[count];
            if (bytes != null)
            {
                // Copying Math.Min bytes keeps BlockCopy inside both arrays, so oversized protobuf
                // values are cut instead of throwing.
                int amount = Math.Min(count, bytes.Length);
                Buffer.BlockCopy(bytes.ToByteArray(), 0, ret, 0, amount);
            }
            
            return ret;    
        }

        /// <summary>
        /// Encodes a User object into a byte array.
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static byte[] CreateUserFile(User user, byte[] encryptionKey = null)
        {
            // Builds the same layout SetCardUserFile reads. ActivationDate and ExpirationDate must
            // be set, because reading UnixDateTime from a null message throws
            // NullReferenceException. Bytes-typed fields may be null or any length, because
            // getExactBytes fixes them.
            List<byte> finalBytes = new List<byte>();

            // Create a file with the user data
            finalBytes.Add((byte)(user.FormatVersion & 0xFF));
            // The system ID is forced to 16 bytes, so the encoded ID always starts at offset 17 as
            // the reader expects.
            byte[] systemIdBytes = getExactBytes(user.SystemId, SYSTEM_ID_LENGTH);
            foreach (byte b in systemIdBytes)
            {
                finalBytes.Add(b);
            }
            byte[] encodedIdBytes= getExactBytes(user.EncodedId, ENCODED_ID_LENGTH);
            foreach (byte b in encodedIdBytes)
            {
                finalBytes.Add(b);
            }
            // Only the low byte of the bit count is written. For example, 300 would be stored as
            // 44.
            finalBytes.Add((byte)(user.OidBitCount & 0xFF));
            byte[] oidBytes = getExactBytes(user.Oid, OID_LENGTH);
            foreach ( byte b in oidBytes )
            {
                finalBytes.Add(b);
            }
            // The activation date lands at offset 42 only because the fixed-length fields before
            // it total 42 bytes.
            byte[] activationDateBytes = SytaroDateConverter.UnixToDateTime(user.ActivationDate.UnixDateTime);
            foreach (byte b in activationDateBytes)
            {
                finalBytes.Add(b);
            }
            // The expiration date follows the activation date directly. Its position matches the
            // reader's offset 50 only if the activation bytes are eight long.
            byte[] expirationDateBytes = SytaroDateConverter.UnixToDateTime(user.ExpirationDate.UnixDateTime);
            foreach (byte b in expirationDateBytes)
            {
                finalBytes.Add(b);
            }
            // With eight-byte dates, the PIN fills bytes 58 to 61 and the content is 62 bytes
            // before the CRC.
            byte[] pinBytes = getExactBytes(user.Pin, PIN_LENGTH);
            foreach (byte b in pinBytes)
            {
                finalBytes.Add(b);
            }

            // The array is still plain at this point. The CRC is computed over the unencrypted
            // content, which is why StructToCard decrypts before checking.
            byte[] encryptedUserFileContent = finalBytes.ToArray();
            UInt16 crc = TalraRexCRC.CalculateCrc16(encryptedUserFileContent);
            finalBytes = new List<byte>(encryptedUserFileContent);
            // The CRC is appended low byte first, the order GetCrcBytes produces when reading, so
            // the comparison in StructToCard matches.
            finalBytes.Add((byte)(crc & 0x00FF));
            finalBytes.Add((byte)((crc & 0xFF00) >> 8));

            encryptedUserFileContent = finalBytes.ToArray();
            // Encryption covers the content and the CRC together. Without a key, the plain file
            // with its CRC is returned.
            encryptedUserFileContent = encryptionKey == null ? encryptedUserFileContent : CardCryptography.Encrypt(encryptedUserFileContent, encryptionKey);
            return encryptedUserFileContent;
        }

        /// <summary>
        /// Encodes a Privileges object into a byte array.
        /// </summary>
        /// <param name="privileges"></param>
        /// <returns></returns>
        public static byte[] CreatePrivilegeFile(Privileges privileges, byte[] encryptionKey = null)
        {
            // Produces a 560-byte plain file: date, up to 24 entries, zero padding to offset 556,
            // a two-byte count, then the CRC. This is the length StructToCard cuts to before
            // reading. RevalidationDate must be set, or the read below throws
            // NullReferenceException.
            List<byte> finalBytes = new List<byte>();

            // The reader always takes eight bytes here, so the converter output must be eight
            // bytes long for the entries to start at offset 8.
            byte[] revalidationBytes = SytaroDateConverter.UnixToDateTime(privileges.RevalidationDate.UnixDateTime);
            foreach (byte b in revalidationBytes)
            {
                finalBytes.Add(b);
            }

            // At most 24 entries are kept, which is 8 + 24·22 = 536 bytes and leaves room for
            // padding before offset 556. Any further entries are dropped.
            IEnumerable<AccessPrivilege> privs = privileges.AccessPrivileges.Take(Math.Min(privileges.AccessPrivileges.Count, 24));
            foreach (AccessPrivilege privilege in privs)
            {
                AddPrivilegeToFile(privilege, ref finalBytes);
            }


            // Example: three entries make 8 + 66 = 74 bytes, so 482 zero bytes are added to reach
            // 556.
            while (finalBytes.Count < 556) // Fill in space with zeroes since unused space is filled with zeroes not 0xFF
            {
                finalBytes.Add(0x00);
            }

            // The count written is the number actually serialized after the cap, little-endian.
            // For example, 3 gives {0x03, 0x00} at 556 and 557.
            int privCount = privs.Count();
            finalBytes.Add((byte)(privCount & 0x00FF));
            finalBytes.Add((byte)((privCount & 0xFF00) >> 8));


            byte[] encryptedPrivFileContent = finalBytes.ToArray();
            // The CRC covers all 558 content bytes, count included, and brings the file to 560
            // bytes.
            UInt16 crc = TalraRexCRC.CalculateCrc16(encryptedPrivFileContent);
            finalBytes = new List<byte>(encryptedPrivFileContent);
            finalBytes.Add((byte)(crc & 0x00FF));
            finalBytes.Add((byte)((crc & 0xFF00) >> 8));

            encryptedPrivFileContent = finalBytes.ToArray();
            // As with the user file, encryption comes last and wraps the CRC, so readers must
            // decrypt before verifying.
            encryptedPrivFileContent = encryptionKey == null ? encryptedPrivFileContent : CardCryptography.Encrypt(encryptedPrivFileContent, encryptionKey);

            return encryptedPrivFileContent;
        }

        /// <summary>
        /// Appends an access privilege structure to the end of the privilegeFile byte list.
        /// </summary>
        /// <param name="privilege"></param>
        /// <param name="file"></param>
        private static void AddPrivilegeToFile(AccessPrivilege privilege, ref List<byte> file)
        {
            // Appends exactly 22 bytes: a 4-byte door or zone word, 2 attribute bytes and four
            // 4-byte intervals. This is the stride ParseAccessPrivilege and SetCardPrivilegeFile
            // read.
            byte[] doorZoneNum = new byte[4];
            // The number moves up one bit to free bit 0 for the zone flag, so the highest bit of a
            // 32-bit number is shifted out. For example, zone 5 becomes 10, and then 11 after the
            // flag is set.
            UInt32 doorZoneNumInt = privilege.DoorOrZone.Number << 1;

            // The bytes are extracted by shifting, so they come out little-endian regardless of
            // host byte order.
            doorZoneNum[0] = (byte)((doorZoneNumInt & 0x000000FF) >> 0);
            doorZoneNum[1] = (byte)((doorZoneNumInt & 0x0000FF00) >> 8);
            doorZoneNum[2] = (byte)((doorZoneNumInt & 0x00FF0000) >> 16);
            doorZoneNum[3] = (byte)((doorZoneNumInt & 0xFF000000) >> 24);

            // Doors leave bit 0 clear. Only the zone case sets it, matching the test in
            // ParseAccessPrivilege.
            if (privilege.DoorOrZone.Type == DoorZoneUnion.Types.DZType.Zone)
                doorZoneNum[0] |= 0x01; //Zone designator, clear for door

            foreach (byte b in doorZoneNum)
            {
                file.Add(b);
            }

            // The flags are built in byte 1 and the array is then reversed. This puts them in byte
            // 0, the low byte of the little-endian word the reader decodes. For example,
            // LockDownEnable plus Normal gives {0x05, 0x00}.
            byte[] attributes = new byte[2];
            if (privilege.Attributes.LockDownEnable)
                attributes[1] |= 0x01;
            if (privilege.Attributes.LockDownCancel)
                attributes[1] |= 0x02;
            if (privilege.Attributes.Normal)
                attributes[1] |= 0x04;
            if (privilege.Attributes.PassThrough)
                attributes[1] |= 0x08;
            if (privilege.Attributes.Toggle)
                attributes[1] |= 0x10;
            if (privilege.Attributes.Extended)
                attributes[1] |= 0x20;
            if (privilege.Attributes.FirstIn)
                attributes[1] |= 0x40;

            // Unlike the reads, this reversal is unconditional, because the array was built high
            // byte first by hand rather than by BitConverter.
            Array.Reverse(attributes);
            foreach (byte b in attributes)
            {
                file.Add(b);
            }

            // At most four intervals are written, matching the four slots the reader always
            // decodes.
            foreach (AccessInterval accessInterval in privilege.AccessIntervals.Take(4))
            {
                AddAccessIntervalToFile(accessInterval, ref file);
            }

            // Missing slots are zero-filled. One interval adds (4 − 1)·4 = 12 zero bytes. More
            // than four makes the value negative, the loop does nothing, and the entry stays 22
            // bytes.
            int intervalCount = (4 - privilege.AccessIntervals.Count) * 4;

            while (intervalCount > 0)
            {
                file.Add(0x00);
                intervalCount--;
            }
        }

        /// <summary>
        /// Appends an access interval structure to the end of the privilegeFile byte list
        /// </summary>
        /// <param name="interval"></param>
        /// <param name="file"></param>
        private static void AddAccessIntervalToFile(AccessInterval interval, ref List<byte> file)
        {
            // Packs start (11 bits), duration (11 bits) and seven day flags into a word, building
            // the bytes most significant first and then reversing them. For example, start 480,
            // duration 60 and Monday give {0xE0, 0xE1, 0x81, 0x00}, which ParseAccessInterval
            // reads back as the same values.
            byte[] accessInterval = new byte[4];

            // Byte 3 becomes the low byte after the reversal, so it holds start bits 0 to 7. For
            // 480 (0x1E0) that is 0xE0.
            accessInterval[3] |= (byte)((interval.StartTime & 0x00FF) >> 0);
            // Start bits 8 to 10 go in the low three bits of byte 2. Higher start bits are masked
            // away, capping the start at 2047.
            accessInterval[2] |= (byte)((interval.StartTime & 0x0700) >> 8);
            // The low five duration bits fill bits 3 to 7 of byte 2, which become word bits 11 to
            // 15. For duration 60 that is 28 << 3 = 0xE0.
            accessInterval[2] |= (byte)((interval.Duration & 0x1F) << 3);
            // Duration bits 5 to 10 fill the low six bits of byte 1, which become word bits 16 to
            // 21. For 60 this is (60 & 0x7E0) >> 5 = 1.
            accessInterval[1] |= (byte)((interval.Duration & 0x7E0) >> 5);

            // Sunday and Monday use the top two bits of byte 1, which become word bits 22 and 23
            // as ParseAccessInterval expects.
            if (interval.Sunday)
                accessInterval[1] |= 0x40;
            if (interval.Monday)
                accessInterval[1] |= 0x80;
            // Tuesday through Holiday occupy bits 0 to 5 of byte 0, which become word bits 24 to
            // 29. The top two bits stay zero.
            if (interval.Tuesday)
                accessInterval[0] |= 0x01;
            if (interval.Wednesday)
                accessInterval[0] |= 0x02;
            if (interval.Thursday)
                accessInterval[0] |= 0x04;
            if (interval.Friday)
                accessInterval[0] |= 0x08;
            if (interval.Saturday)
                accessInterval[0] |= 0x10;
            if (interval.Holiday)
                accessInterval[0] |= 0x20;

            // The reversal turns the high-first array into the little-endian order the reader
            // decodes, on any host.
            Array.Reverse(accessInterval);

            foreach (byte b in accessInterval)
            {
                file.Add(b);
            }
        }

        /// <summary>
        /// Encodes an Audits object into a byte array.
        /// </summary>
        /// <param name="audits"></param>
        /// <returns></returns>
        public static byte[] CreateAuditFile(Audits audits)
        {
            // Writes a count byte, then each audit as a record, then zeros up to 960 bytes. No CRC
            // or encryption is added, matching how StructToCard reads audit files.
            List<byte> finalBytes = new List<byte>();

            // The count is cast to a byte, so only its low eight bits are stored. ParseAuditFile
            // also treats a count larger than the file can hold as zero audits.
            finalBytes.Add((byte)audits.Audits_.Count);

            foreach (Audit audit in audits.Audits_)
            {
                AddAuditToFile(audit, ref finalBytes);
            }

            // Padding only adds bytes. With more than 43 records the output is longer than 960
            // bytes, because 1 + 44·22 = 969.
            while (finalBytes.Count < 960)
            {
                finalBytes.Add(0x00);
            }

            // The result is returned plain. Unlike the user and privilege writers, this method
            // takes no key.
            return finalBytes.ToArray();
        }

        /// <summary>
        /// Appends an audit structure to the end of the auditFile byte list.
        /// </summary>
        /// <param name="audit"></param>
        /// <param name="file"></param>
        public static void AddAuditToFile(Audit audit, ref List<byte> file)
        {
            // Record layout mirrors ParseAuditFile: date, an Id of 8 bytes, a 4-byte event, and 2
            // little-endian detail bytes. DateTime and Event must be set, or the reads throw
            // NullReferenceException.
            foreach (byte b in SytaroDateConverter.UnixToDateTime(audit.DateTime.UnixDateTime))
            {
                file.Add(b);
            }
            // The Id is padded or cut to ENCODED_ID_LENGTH, which the reader assumes is eight.
            foreach (byte b in getExactBytes(audit.Id, ENCODED_ID_LENGTH))
            {
                file.Add(b);
            }

            byte[] eventArray;
            // The group chooses which helper encodes the event. Each helper returns four bytes:
            // the group byte followed by three detail bytes.
            switch (audit.Event.Group)
            {
                case Models.Shared.EventUnion.Types.EventType.ValidAccess:
                    eventArray = GetValidAccessEvent(audit);
                    break;
                case Models.Shared.EventUnion.Types.EventType.InvalidAccess:
                    eventArray = GetInvalidAccessEvent(audit);
                    break;
                case Models.Shared.EventUnion.Types.EventType.ContactPoint:
                    eventArray = GetContactPointEvent(audit);
                    break;
                case Models.Shared.EventUnion.Types.EventType.LockEvent:
                    eventArray = GetLockEvent(audit);
                    break;
                case Models.Shared.EventUnion.Types.EventType.Communications:
                    eventArray = GetCommunicationsEvent(audit);
                    break;
                case Models.Shared.EventUnion.Types.EventType.DoorAlert:
                    eventArray = GetDoorAlertEvent(audit);
                    break;
                default:
                    // An unrecognized group writes no event bytes, so this record is only 18 bytes
                    // long and every later record in the file shifts by four.
                    eventArray = new byte[0];
                    break;
            }

            foreach (byte b in eventArray)
            {
                file.Add(b);
            }

            // EventDetails is narrowed to 16 bits, so higher bits are dropped. GetBytes returns
            // host order, and the reversal makes it little-endian on big-endian hosts.
            byte[] eventDetailBytes = BitConverter.GetBytes((UInt16)audit.EventDetails);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventDetailBytes);
            foreach (byte b in eventDetailBytes)
            {
                file.Add(b);
            }
        }

        private static byte[] GetValidAccessEvent(Audit audit)
        {
            // Maps the ValidAccess value to its detail constant, keeps its low 24 bits, and
            // returns {group byte, three little-endian detail bytes}. An enum value with no case
            // leaves the detail at 0, and ParseEventUnion then sets the group with no specific
            // value.
            byte[] eventTypeB4toB0 = new byte[4];
            UInt32 eventTypeB4toB0Int = 0;
            ValidAccess validAccessType = audit.Event.ValidAccess;

            switch (validAccessType)
            {
                case ValidAccess.Access:
                    // The 0xFFFFFF mask keeps the constant within the three bytes that fit after
                    // the group byte, so the copy below drops nothing.
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ACCESS & 0XFFFFFF;
                    break;
                case ValidAccess.Entry:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ENTRY & 0XFFFFFF;
                    break;
                case ValidAccess.Exit:                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_EXIT & 0XFFFFFF;
                    break;
                case ValidAccess.AccessUnderDuress:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ACCESS_UNDER_DURESS & 0XFFFFFF;
                    break;
                case ValidAccess.EntryUnderDuress:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ENTRY_UNDER_DURESS & 0XFFFFFF;
                    break;
                case ValidAccess.ExitUnderDuress:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_EXIT_UNDER_DURESS & 0XFFFFFF;
                    break;
                case ValidAccess.AccessUnderLockdown:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ACCESS_UNDER_LOCKDOWN & 0XFFFFFF;
                    break;
                case ValidAccess.EntryUnderLockdown:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ENTRY_UNDER_LOCKDOWN & 0XFFFFFF;
                    break;
                case ValidAccess.ExitUnderLockdown:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_EXIT_UNDER_LOCKDOWN & 0XFFFFFF;
                    break;
                case ValidAccess.AccessUnderDuressDuringLockdown:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ACCESS_UNDER_DURESS_DURING_LOCKDOWN & 0XFFFFFF;
                    break;
                case ValidAccess.EntryUnderDuressDuringLockdown:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_ENTRY_UNDER_DURESS_DURING_LOCKDOWN & 0XFFFFFF;
                    break;
                case ValidAccess.ExitUnderDuressDuringLockdown:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALID_EXIT_UNDER_DURESS_DURING_LOCKDOWN & 0XFFFFFF;
                    break;
                case ValidAccess.ToggleUnlocked:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_TOGGLE_UNLOCK & 0XFFFFFF;
                    break;
                case ValidAccess.ToggleLocked:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_TOGGLE_LOCKED & 0XFFFFFF;
                    break;
                case ValidAccess.MechanicalKeyAccess:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_MECHANICAL_KEY_ACCESS & 0XFFFFFF;
                    break;
                case ValidAccess.LockdownInitiated:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCKDOWN_INITIATED & 0XFFFFFF;
                    break;
                case ValidAccess.LockdownCanceled:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCKDOWN_CANCELED & 0XFFFFFF;
                    break;
                case ValidAccess.UnknownValidAccessB17:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALIDACCESS_RFU_B17 & 0XFFFFFF;
                    break;
                case ValidAccess.UnknownValidAccessB18:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALIDACCESS_RFU_B18 & 0XFFFFFF;
                    break;
                case ValidAccess.UnknownValidAccessB19:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALIDACCESS_RFU_B19 & 0XFFFFFF;
                    break;
                case ValidAccess.UnknownValidAccessB20:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALIDACCESS_RFU_B20 & 0XFFFFFF;
                    break;
                case ValidAccess.UnknownValidAccessB21:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALIDACCESS_RFU_B21 & 0XFFFFFF;
                    break;
                case ValidAccess.UnknownValidAccessB22:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALIDACCESS_RFU_B22 & 0XFFFFFF;
                    break;
                case ValidAccess.UnknownValidAccessB23:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_VALIDACCESS_RFU_B23 & 0XFFFFFF;
                    break;
            }

            // This replaces the empty array allocated above. GetBytes yields host order, which the
            // next step turns into little-endian.
            eventTypeB4toB0 = BitConverter.GetBytes(eventTypeB4toB0Int);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventTypeB4toB0);
            var returnValue = new byte[4];
            // Byte 0 carries the group constant, cast to a byte, which ParseEventUnion tests
            // first.
            returnValue[0] = (byte)SytaroEvent.EVENT_GROUP_VALID_ACCESS_ATTEMPTS;
            // Only bytes 0 to 2 of the little-endian detail are copied. The fourth byte is zero
            // after the mask.
            Array.ConstrainedCopy(eventTypeB4toB0, 0, returnValue, 1, 3);
            return returnValue;
        }

        private static byte[] GetInvalidAccessEvent(Audit audit)
        {
            // Same encoding as GetValidAccessEvent, using the invalid-access constants and group
            // byte. An unlisted value encodes as detail 0.
            byte[] eventTypeB4toB0 = new byte[4];
            UInt32 eventTypeB4toB0Int = 0;
            InvalidAccess invalidAccessType = audit.Event.InvalidAccess;

            switch (invalidAccessType)
            {
                case InvalidAccess.CardFormatNotSupported:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CARD_FORMAT_NOT_SUPPORTED & 0XFFFFFF;
                    break;
                case InvalidAccess.InvalidSystemId:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALID_SYSTEM_ID & 0XFFFFFF;
                    break;
                case InvalidAccess.CredentialNotOnLockPermissionsTable:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CREDENTIAL_NOT_ON_LOCK_PERMISSIONS_TABLE & 0XFFFFFF;
                    break;
                case InvalidAccess.AntipassbackViolation:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_ANTIPASSBACK_VIOLATION & 0XFFFFFF;
                    break;
                case InvalidAccess.CredentialNotYetActivated:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CREDENTIAL_NOT_YET_ACTIVATED & 0XFFFFFF;
                    break;
                case InvalidAccess.CredentialHasExpired:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CREDENTIAL_HAS_EXPIRED & 0XFFFFFF;
                    break;
                case InvalidAccess.RevalidationPeriodHasExpired:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_REVALIDATION_PERIOD_HAS_EXPIRED & 0XFFFFFF;
                    break;
                case InvalidAccess.NoAccessGrantedToThisDoor:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_NO_ACCESS_GRANTED_TO_THIS_DOOR & 0XFFFFFF;
                    break;
                case InvalidAccess.AccessNotPermittedAtTimeOfPresentation:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_ACCESS_NOT_PERMITTED_AT_TIME_OF_PRESENTATION & 0XFFFFFF;
                    break;
                case InvalidAccess.RepeatedInvalidAttempts:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_REPEATED_INVALID_ATTEMPTS & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB10:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B10 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB11:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B11 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB12:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B12 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB13:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B13 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB14:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B14 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB15:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B15 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB16:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B16 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB17:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B17 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB18:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B18 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB19:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B19 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB20:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B20 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB21:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B21 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB22:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B22 & 0XFFFFFF;
                    break;
                case InvalidAccess.UnknownInvalidAccessB23:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_INVALIDACCESS_RFU_B23 & 0XFFFFFF;
                    break;
            }

            eventTypeB4toB0 = BitConverter.GetBytes(eventTypeB4toB0Int);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventTypeB4toB0);
            var returnValue = new byte[4];
            // Writing the invalid-access group byte makes ParseEventUnion take its second branch
            // on the way back, provided the byte does not also match the valid-access group.
            returnValue[0] = (byte)SytaroEvent.EVENT_GROUP_INVALID_ACCESS_ATTEMPTS;
            Array.ConstrainedCopy(eventTypeB4toB0, 0, returnValue, 1, 3);
            return returnValue;
        }

        private static byte[] GetContactPointEvent(Audit audit)
        {
            // Same pattern for contact points. TamperSecure appears before TamperActive here, but
            // case order does not matter in a switch, unlike the ordered tests when parsing.
            byte[] eventTypeB4toB0 = new byte[4];
            UInt32 eventTypeB4toB0Int = 0;
            ContactPoint contactPointType = audit.Event.ContactPoint;

            switch (contactPointType)
            {
                case ContactPoint.RexActive:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_REX_ACTIVE & 0XFFFFFF;
                    break;
                case ContactPoint.RexSecure:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_REX_SECURE & 0XFFFFFF;
                    break;
                case ContactPoint.RexFaultShort:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_REX_FAULT_SHORT & 0XFFFFFF;
                    break;
                case ContactPoint.RexFaultOpen:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_REX_FAULT_OPEN & 0XFFFFFF;
                    break;
                case ContactPoint.DodActive:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOD_ACTIVE & 0XFFFFFF;
                    break;
                case ContactPoint.DodSecure:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOD_SECURE & 0XFFFFFF;
                    break;
                case ContactPoint.DodFaultShort:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOD_FAULT_SHORT & 0XFFFFFF;
                    break;
                case ContactPoint.DodFaultOpen:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOD_FAULT_OPEN & 0XFFFFFF;
                    break;
                case ContactPoint.TamperSecure:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_TAMPER_SECURE & 0XFFFFFF;
                    break;
                case ContactPoint.TamperActive:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_TAMPER_ACTIVE & 0XFFFFFF;
                    break;
                // EgressDetected is written using the bit-10 constant, which ParseEventUnion maps
                // back to EgressDetected.
                case ContactPoint.EgressDetected:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B10 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB11:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B11 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB12:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B12 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB13:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B13 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB14:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B14 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB15:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B15 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB16:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B16 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB17:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B17 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB18:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B18 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB19:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B19 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB20:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B20 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB21:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B21 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB22:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B22 & 0XFFFFFF;
                    break;
                case ContactPoint.UnknownContactPointB23:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CONTACT_RFU_B23 & 0XFFFFFF;
                    break;
            }

            eventTypeB4toB0 = BitConverter.GetBytes(eventTypeB4toB0Int);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventTypeB4toB0);
            var returnValue = new byte[4];
            // The contact-point group byte directs ParseEventUnion to the branch where bit 10
            // decodes as EgressDetected.
            returnValue[0] = (byte)SytaroEvent.EVENT_GROUP_CONTACT_POINTS;
            Array.ConstrainedCopy(eventTypeB4toB0, 0, returnValue, 1, 3);
            return returnValue;
        }

        private static byte[] GetLockEvent(Audit audit)
        {
            // Same pattern for lock events. An enum value without a case leaves detail 0, which
            // ParseEventUnion reports on the console when reading it back.
            byte[] eventTypeB4toB0 = new byte[4];
            UInt32 eventTypeB4toB0Int = 0;
            LockEvent lockEventType = audit.Event.LockEvent;

            switch (lockEventType)
            {
                case LockEvent.PowerOnReset:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_POWER_ON_RESET & 0XFFFFFF;
                    break;
                case LockEvent.FactoryDefaultReset:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_FACTORY_DEFAULT_RESET & 0XFFFFFF;
                    break;
                case LockEvent.LockParametersProgrammableViaBle:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_PARAMETERS_PROGRAMMABLE_VIA_BLE & 0XFFFFFF;
                    break;
                case LockEvent.LockDatabaseProgrammableViaBle:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_DATABASE_PROGRAMMABLE_VIA_BLE & 0XFFFFFF;
                    break;
                case LockEvent.LockProgramCodeFlashed:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_PROGRAM_CODE_FLASHED & 0XFFFFFF;
                    break;
                case LockEvent.LowBatteryWarning:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOW_BATTERY_WARNING & 0XFFFFFF;
                    break;
                case LockEvent.CriticalBatteryWarning:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_CRITICAL_BATTERY_WARNING & 0XFFFFFF;
                    break;
                case LockEvent.BatteryFailureFailAsIs:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_BATTERY_FAILURE_FAIL_AS_IS & 0XFFFFFF;
                    break;
                case LockEvent.BatteryFailureFailSecure:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_BATTERY_FAILURE_FAIL_SECURE & 0XFFFFFF;
                    break;
                case LockEvent.BatteryFailureFailSafe:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_BATTERY_FAILURE_FAIL_SAFE & 0XFFFFFF;
                    break;
                case LockEvent.BatteriesReplaced:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_BATTERIES_REPLACED & 0XFFFFFF;
                    break;
                case LockEvent.EventReaderCommTimeout:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_READER_COMM_TIMEOUT & 0XFFFFFF;
                    break;
                case LockEvent.DeadboltLockedDoor:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_DEADBOLT_LOCKED_DOOR & 0XFFFFFF;
                    break;
                case LockEvent.DeadboltUnlockedDoor:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_DEADBOLT_UNLOCKED_DOOR & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB14:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B14 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB15:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B15 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB16:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B16 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB17:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B17 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB18:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B18 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB19:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B19 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB20:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B20 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB21:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B21 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB22:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B22 & 0XFFFFFF;
                    break;
                case LockEvent.UnknownLockEventB23:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_LOCK_RFU_B23 & 0XFFFFFF;
                    break;
            }

            eventTypeB4toB0 = BitConverter.GetBytes(eventTypeB4toB0Int);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventTypeB4toB0);
            var returnValue = new byte[4];
            // The lock group byte is the fifth group tested by ParseEventUnion, so its value must
            // not share bits with the four groups tested before it.
            returnValue[0] = (byte)SytaroEvent.EVENT_GROUP_LOCK_EVENTS;
            Array.ConstrainedCopy(eventTypeB4toB0, 0, returnValue, 1, 3);
            return returnValue;
        }

        private static byte[] GetCommunicationsEvent(Audit audit)
        {
            // Same pattern for communications events. The host and reader cases come first,
            // followed by the bits numbered 4 to 23.
            byte[] eventTypeB4toB0 = new byte[4];
            UInt32 eventTypeB4toB0Int = 0;
            Communications commType = audit.Event.Communications;

            switch (commType)
            {
                case Communications.CommunicationLostToSytaroHost:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_LOST_TO_SYTARO_HOST & 0XFFFFFF;
                    break;
                case Communications.CommunicationRestoredToSytaroHost:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RESTORED_TO_SYTARO_HOST & 0XFFFFFF;
                    break;
                case Communications.CommunicationLostToReader:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_LOST_TO_READER & 0XFFFFFF;
                    break;
                case Communications.CommunicationRestoredToReader:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RESTORED_TO_READER & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB4:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B4 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB5:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B5 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB6:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B6 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB7:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B7 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB8:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B8 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB9:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B9 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB10:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B10 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB11:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B11 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB12:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B12 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB13:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B13 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB14:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B14 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB15:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B15 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB16:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B16 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB17:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B17 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB18:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B18 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB19:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B19 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB20:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B20 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB21:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B21 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB22:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B22 & 0XFFFFFF;
                    break;
                case Communications.UnknownCommunicationB23:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_COMMUNICATION_RFU_B23 & 0XFFFFFF;
                    break;
            }

            eventTypeB4toB0 = BitConverter.GetBytes(eventTypeB4toB0Int);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventTypeB4toB0);
            var returnValue = new byte[4];
            // Byte 0 carries the communications group, and bytes 1 to 3 carry the selected detail
            // bit in little-endian order.
            returnValue[0] = (byte)SytaroEvent.EVENT_GROUP_COMMUNICATIONS;
            Array.ConstrainedCopy(eventTypeB4toB0, 0, returnValue, 1, 3);
            return returnValue;
        }

        private static byte[] GetDoorAlertEvent(Audit audit)
        {
            // Same pattern for door alerts, the last group ParseEventUnion tests. An unlisted
            // value encodes as detail 0.
            byte[] eventTypeB4toB0 = new byte[4];
            UInt32 eventTypeB4toB0Int = 0;
            DoorAlert doorAlert = audit.Event.DoorAlert;

            switch (doorAlert)
            {
                case DoorAlert.DoorHeldOpen:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_HELD_OPEN & 0XFFFFFF;
                    break;
                case DoorAlert.DoorHeldOpenCancel:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_HELD_OPEN_CANCEL & 0XFFFFFF;
                    break;
                case DoorAlert.DoorForcedOpen:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_FORCED_OPEN & 0XFFFFFF;
                    break;
                case DoorAlert.DoorForcedOpenCancel:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_FORCED_OPEN_CANCEL & 0XFFFFFF;
                    break;
                case DoorAlert.EnclosureTamperOpen:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_ENCLOSURE_TAMPER_OPEN & 0XFFFFFF;
                    break;
                case DoorAlert.EnclosureTamperClosed:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_ENCLOSURE_TAMPER_CLOSED & 0XFFFFFF;
                    break;
                case DoorAlert.RexDuringLockdown:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_REX_DURING_LOCKDOWN & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB7:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B7 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB8:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B8 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB9:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B9 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB10:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B10 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB11:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B11 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB12:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B12 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB13:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B13 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB14:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B14 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB15:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B15 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB16:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B16 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB17:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B17 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB18:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B18 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB19:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B19 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB20:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B20 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB21:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B21 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB22:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B22 & 0XFFFFFF;
                    break;
                case DoorAlert.UnknownDoorAlertB23:
                    eventTypeB4toB0Int = SytaroEvent.EVENT_DOOR_ALERT_RFU_B23 & 0XFFFFFF;
                    break;
            }

            eventTypeB4toB0 = BitConverter.GetBytes(eventTypeB4toB0Int);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(eventTypeB4toB0);
            var returnValue = new byte[4];
            // The door-alert group byte is followed by three little-endian detail bytes, giving
            // the same 4-byte shape every helper returns to AddAuditToFile.
            returnValue[0] = (byte)SytaroEvent.EVENT_GROUP_DOOR_ALERT;
            Array.ConstrainedCopy(eventTypeB4toB0, 0, returnValue, 1, 3);
            return returnValue;
        }
    }
}
