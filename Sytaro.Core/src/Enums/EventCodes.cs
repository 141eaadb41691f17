/*
 * Holds a fixed catalogue of EventCode objects, each a public static readonly field. Each one ties
 * a symbolic name to a category (EventCodeType), a small per-category number (EventCodeNumber), a
 * numeric EventCodeId and a source (EventSourceType). Entries with the LockAudit sources fill
 * numbered slots within their category, and their EventCodeId is a category base plus that number
 * written in decimal. Every administrative item group except AuditLog pairs each successful
 * create, update and remove code with a failure code on the next even number. The class has no
 * methods, so any lookup by number, id or name must happen in other code. No initializer reads
 * another field, so the order of declarations has no effect on the values.
 */
namespace Sytaro.Core.Enums
{
    /// <summary>
    /// Static class, so it can't be instantiated, and its fields are created once, when the type is
    /// initialized before first use. Each field holds one EventCode object that every reader
    /// shares. readonly stops the field from being reassigned, but it does not stop the object's
    /// properties from changing if EventCode lets them be set; such a change would be seen by every
    /// reader. All EventCodeId values in this class are distinct. EventCodeNumber repeats across
    /// categories and singles out an entry only together with EventCodeType and EventSourceType.
    /// </summary>
    public static class EventCodes
    {
        #region Valid Access (VALID_ACCESS)

        /// <summary>
        /// Opens the VALID_ACCESS slots, numbered 0x00 to 0x17, with EventCodeId equal to 10000
        /// plus EventCodeNumber in decimal, so 0x00 gives 10000. The first twelve entries form four
        /// runs of ACCESS, ENTRY and EXIT, each three slots wide: plain at 0x00–0x02, under duress
        /// at 0x03–0x05, under lockdown at 0x06–0x08, and under duress during lockdown at
        /// 0x09–0x0B.
        /// </summary>
        public static readonly EventCode
            ACCESS = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ACCESS",
                EventCodeNumber = 0x00,
                EventCodeId = 10000,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Second slot of the plain run: 0x01 maps to 10001. In every run of this category, ENTRY
        /// sits one slot above its ACCESS partner.
        /// </summary>
        public static readonly EventCode
            ENTRY = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ENTRY",
                EventCodeNumber = 0x01,
                EventCodeId = 10001,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Closes the plain run at 0x02, so EventCodeId is 10002. In every run, EXIT sits two slots
        /// above its ACCESS partner.
        /// </summary>
        public static readonly EventCode
            EXIT = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "EXIT",
                EventCodeNumber = 0x02,
                EventCodeId = 10002,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// The duress run starts three slots above ACCESS: 0x00 + 3 = 0x03, and 10000 + 3 = 10003.
        /// </summary>
        public static readonly EventCode
            ACCESS_UNDER_DURESS = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ACCESS_UNDER_DURESS",
                EventCodeNumber = 0x03,
                EventCodeId = 10003,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// ENTRY at 0x01 plus the duress offset of 3 gives 0x04, so EventCodeId is 10004.
        /// </summary>
        public static readonly EventCode
            ENTRY_UNDER_DURESS = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ENTRY_UNDER_DURESS",
                EventCodeNumber = 0x04,
                EventCodeId = 10004,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// EXIT at 0x02 plus 3 gives 0x05 and EventCodeId 10005, closing the duress run.
        /// </summary>
        public static readonly EventCode
            EXIT_UNDER_DURESS = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "EXIT_UNDER_DURESS",
                EventCodeNumber = 0x05,
                EventCodeId = 10005,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// The lockdown run uses offset 6, so ACCESS lands at 0x06 and EventCodeId at 10006.
        /// </summary>
        public static readonly EventCode
            ACCESS_UNDER_LOCKDOWN = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ACCESS_UNDER_LOCKDOWN",
                EventCodeNumber = 0x06,
                EventCodeId = 10006,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// ENTRY 0x01 plus the lockdown offset 6 gives 0x07 and EventCodeId 10007.
        /// </summary>
        public static readonly EventCode
            ENTRY_UNDER_LOCKDOWN = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ENTRY_UNDER_LOCKDOWN",
                EventCodeNumber = 0x07,
                EventCodeId = 10007,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// EXIT 0x02 plus 6 gives 0x08 and EventCodeId 10008, closing the lockdown run.
        /// </summary>
        public static readonly EventCode
            EXIT_UNDER_LOCKDOWN = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "EXIT_UNDER_LOCKDOWN",
                EventCodeNumber = 0x08,
                EventCodeId = 10008,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// The combined run uses offset 9, the duress offset 3 plus the lockdown offset 6. ACCESS
        /// lands at 0x09, so EventCodeId is 10009.
        /// </summary>
        public static readonly EventCode
            ACCESS_UNDER_DURESS_DURING_LOCKDOWN = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ACCESS_UNDER_DURESS_DURING_LOCKDOWN",
                EventCodeNumber = 0x09,
                EventCodeId = 10009,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Hex and decimal part ways here. EventCodeNumber 0x0A is 10, so EventCodeId is 10000 + 10
        /// = 10010; reading the hex digits literally would give a wrong id.
        /// </summary>
        public static readonly EventCode
            ENTRY_UNDER_DURESS_DURING_LOCKDOWN = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "ENTRY_UNDER_DURESS_DURING_LOCKDOWN",
                EventCodeNumber = 0x0A,
                EventCodeId = 10010,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0B is 11 in decimal, so EventCodeId is 10011. This slot is 0x09 + 2 and closes the
        /// last ACCESS, ENTRY, EXIT run.
        /// </summary>
        public static readonly EventCode
            EXIT_UNDER_DURESS_DURING_LOCKDOWN = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "EXIT_UNDER_DURESS_DURING_LOCKDOWN",
                EventCodeNumber = 0x0B,
                EventCodeId = 10011,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// After the four runs, the two toggle entries take 0x0C and 0x0D. 0x0C is 12, so
        /// EventCodeId is 10012.
        /// </summary>
        public static readonly EventCode
            TOGGLE_UNLOCK = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "TOGGLE_UNLOCK",
                EventCodeNumber = 0x0C,
                EventCodeId = 10012,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Sits one slot above TOGGLE_UNLOCK: 0x0D is 13, so EventCodeId is 10013.
        /// </summary>
        public static readonly EventCode
            TOGGLE_LOCKED = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "TOGGLE_LOCKED",
                EventCodeNumber = 0x0D,
                EventCodeId = 10013,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0E is 14, so EventCodeId is 10014. This entry stands alone between the toggle pair and
        /// the lockdown pair.
        /// </summary>
        public static readonly EventCode
            MECHANICAL_KEY_ACCESS = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "MECHANICAL_KEY_ACCESS",
                EventCodeNumber = 0x0E,
                EventCodeId = 10014,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// The lockdown start and cancel entries take the adjacent slots 0x0F and 0x10. 0x0F is 15,
        /// so EventCodeId is 10015. REMOTE_ADMIN_ACTION further down has entries with similar
        /// names, but they have their own category and ids, so they never share a value with these.
        /// </summary>
        public static readonly EventCode
            LOCKDOWN_INITIATED = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "LOCKDOWN_INITIATED",
                EventCodeNumber = 0x0F,
                EventCodeId = 10015,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x10 is 16 in decimal, so EventCodeId is 10016, not 10010. This is the last named
        /// VALID_ACCESS entry.
        /// </summary>
        public static readonly EventCode
            LOCKDOWN_CANCELED = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "LOCKDOWN_CANCELED",
                EventCodeNumber = 0x10,
                EventCodeId = 10016,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// First filler entry of this category. The suffix B17 equals EventCodeNumber 0x11 in
        /// decimal, and EventCodeId is 10017. Filler entries continue to 0x17, so every number from
        /// 0x00 to 0x17 in VALID_ACCESS has an EventCode: 24 entries in all.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_VALID_ACCESS_B17 = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "UNKNOWN_VALID_ACCESS_B17",
                EventCodeNumber = 0x11,
                EventCodeId = 10017,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x12 is 18, which matches the B18 suffix and EventCodeId 10018.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_VALID_ACCESS_B18 = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "UNKNOWN_VALID_ACCESS_B18",
                EventCodeNumber = 0x12,
                EventCodeId = 10018,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x13 is 19, so the suffix and the last two digits of EventCodeId 10019 agree.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_VALID_ACCESS_B19 = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "UNKNOWN_VALID_ACCESS_B19",
                EventCodeNumber = 0x13,
                EventCodeId = 10019,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x14 is 20, giving EventCodeId 10020. The rule that the suffix equals the decimal
        /// EventCodeNumber holds for every filler entry in this class.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_VALID_ACCESS_B20 = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "UNKNOWN_VALID_ACCESS_B20",
                EventCodeNumber = 0x14,
                EventCodeId = 10020,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x15 is 21, so EventCodeId is 10021.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_VALID_ACCESS_B21 = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "UNKNOWN_VALID_ACCESS_B21",
                EventCodeNumber = 0x15,
                EventCodeId = 10021,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x16 is 22, so EventCodeId is 10022.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_VALID_ACCESS_B22 = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "UNKNOWN_VALID_ACCESS_B22",
                EventCodeNumber = 0x16,
                EventCodeId = 10022,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Highest slot of the category: 0x17, or 23, gives EventCodeId 10023. A new VALID_ACCESS
        /// entry would need a number above 0x17, and an id above 10023, to avoid reusing a slot
        /// here.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_VALID_ACCESS_B23 = new EventCode
            {
                EventCodeType = EventCodeType.VALID_ACCESS,
                EventCodeName = "UNKNOWN_VALID_ACCESS_B23",
                EventCodeNumber = 0x17,
                EventCodeId = 10023,
                EventSourceType = EventSourceType.LockAudit
            };

        #endregion

        #region Invalid Access (INVALID_ACCESS)

        /// <summary>
        /// Starts INVALID_ACCESS at 0x00 with base 10100, so EventCodeId is 10100 plus the number.
        /// Numbering restarts at zero here, so 0x00 also belongs to ACCESS in VALID_ACCESS. Only
        /// EventCodeType, or the distinct EventCodeId, tells the two apart.
        /// </summary>
        public static readonly EventCode
            CARD_FORMAT_NOT_SUPPORTED = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "CARD_FORMAT_NOT_SUPPORTED",
                EventCodeNumber = 0x00,
                EventCodeId = 10100,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x01 with base 10100 gives 10101. ENTRY in VALID_ACCESS also has EventCodeNumber 0x01,
        /// so a lookup by number alone can't tell them apart.
        /// </summary>
        public static readonly EventCode
            INVALID_SYSTEM_ID = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "INVALID_SYSTEM_ID",
                EventCodeNumber = 0x01,
                EventCodeId = 10101,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x02 gives 10102. The named entries of this category take 0x00 to 0x09, ten in all,
        /// before the filler starts at 0x0A.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_NOT_ON_LOCK_PERMISSIONS_TABLE = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "CREDENTIAL_NOT_ON_LOCK_PERMISSIONS_TABLE",
                EventCodeNumber = 0x02,
                EventCodeId = 10102,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x03 gives 10103. Like every entry in this category, its source is LockAudit.
        /// </summary>
        public static readonly EventCode
            ANTIPASSBACK_VIOLATION = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "ANTIPASSBACK_VIOLATION",
                EventCodeNumber = 0x03,
                EventCodeId = 10103,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x04 gives 10104. This entry and the next one sit in adjacent slots.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_NOT_YET_ACTIVATED = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "CREDENTIAL_NOT_YET_ACTIVATED",
                EventCodeNumber = 0x04,
                EventCodeId = 10104,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x05 gives 10105.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_HAS_EXPIRED = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "CREDENTIAL_HAS_EXPIRED",
                EventCodeNumber = 0x05,
                EventCodeId = 10105,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x06 gives 10106.
        /// </summary>
        public static readonly EventCode
            REVALIDATION_PERIOD_HAS_EXPIRED = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "REVALIDATION_PERIOD_HAS_EXPIRED",
                EventCodeNumber = 0x06,
                EventCodeId = 10106,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x07 gives 10107.
        /// </summary>
        public static readonly EventCode
            NO_ACCESS_GRANTED_TO_THIS_DOOR = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "NO_ACCESS_GRANTED_TO_THIS_DOOR",
                EventCodeNumber = 0x07,
                EventCodeId = 10107,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x08 gives 10108.
        /// </summary>
        public static readonly EventCode
            ACCESS_NOT_PERMITTED_AT_TIME_OF_PRESENTATION = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "ACCESS_NOT_PERMITTED_AT_TIME_OF_PRESENTATION",
                EventCodeNumber = 0x08,
                EventCodeId = 10108,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Last named entry in INVALID_ACCESS: 0x09 is 9, so EventCodeId is 10109.
        /// </summary>
        public static readonly EventCode
            REPEATED_INVALID_ATTEMPTS = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "REPEATED_INVALID_ATTEMPTS",
                EventCodeNumber = 0x09,
                EventCodeId = 10109,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Filler starts here at 0x0A, earlier than in VALID_ACCESS, because the named entries stop
        /// at 0x09. 0x0A is 10, which matches suffix B10 and EventCodeId 10110.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B10 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B10",
                EventCodeNumber = 0x0A,
                EventCodeId = 10110,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0B is 11, giving EventCodeId 10111.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B11 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B11",
                EventCodeNumber = 0x0B,
                EventCodeId = 10111,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0C is 12, giving EventCodeId 10112.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B12 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B12",
                EventCodeNumber = 0x0C,
                EventCodeId = 10112,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0D is 13, giving EventCodeId 10113.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B13 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B13",
                EventCodeNumber = 0x0D,
                EventCodeId = 10113,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0E is 14, giving EventCodeId 10114.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B14 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B14",
                EventCodeNumber = 0x0E,
                EventCodeId = 10114,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0F is 15, giving EventCodeId 10115.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B15 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B15",
                EventCodeNumber = 0x0F,
                EventCodeId = 10115,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x10 is 16 in decimal, so EventCodeId is 10116, not 10110.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B16 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B16",
                EventCodeNumber = 0x10,
                EventCodeId = 10116,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x11 is 17, giving EventCodeId 10117.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B17 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B17",
                EventCodeNumber = 0x11,
                EventCodeId = 10117,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x12 is 18, giving EventCodeId 10118.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B18 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B18",
                EventCodeNumber = 0x12,
                EventCodeId = 10118,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x13 is 19, giving EventCodeId 10119.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B19 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B19",
                EventCodeNumber = 0x13,
                EventCodeId = 10119,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x14 is 20, giving EventCodeId 10120.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B20 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B20",
                EventCodeNumber = 0x14,
                EventCodeId = 10120,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x15 is 21, giving EventCodeId 10121.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B21 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B21",
                EventCodeNumber = 0x15,
                EventCodeId = 10121,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x16 is 22, giving EventCodeId 10122.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B22 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B22",
                EventCodeNumber = 0x16,
                EventCodeId = 10122,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x17 is 23, giving EventCodeId 10123. This is the last of the 24 INVALID_ACCESS slots.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_INVALID_ACCESS_B23 = new EventCode
            {
                EventCodeType = EventCodeType.INVALID_ACCESS,
                EventCodeName = "UNKNOWN_INVALID_ACCESS_B23",
                EventCodeNumber = 0x17,
                EventCodeId = 10123,
                EventSourceType = EventSourceType.LockAudit
            };

        #endregion

        #region Contact Point (CONTACT_POINT)

        /// <summary>
        /// CONTACT_POINT uses base 10200, so 0x00 gives 10200. Its first eight entries form two
        /// blocks of four in the same order, ACTIVE, SECURE, FAULT_SHORT, FAULT_OPEN: REX at
        /// 0x00–0x03 and DOD at 0x04–0x07. Each DOD entry is its REX counterpart plus 4.
        /// </summary>
        public static readonly EventCode
            REX_ACTIVE = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "REX_ACTIVE",
                EventCodeNumber = 0x00,
                EventCodeId = 10200,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x01 gives EventCodeId 10201. In both blocks, SECURE follows ACTIVE.
        /// </summary>
        public static readonly EventCode
            REX_SECURE = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "REX_SECURE",
                EventCodeNumber = 0x01,
                EventCodeId = 10201,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x02 gives 10202. The two fault entries follow the ACTIVE/SECURE pair in each block.
        /// </summary>
        public static readonly EventCode
            REX_FAULT_SHORT = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "REX_FAULT_SHORT",
                EventCodeNumber = 0x02,
                EventCodeId = 10202,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x03 gives 10203 and ends the REX block.
        /// </summary>
        public static readonly EventCode
            REX_FAULT_OPEN = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "REX_FAULT_OPEN",
                EventCodeNumber = 0x03,
                EventCodeId = 10203,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// REX_ACTIVE at 0x00 plus 4 gives 0x04 and EventCodeId 10204.
        /// </summary>
        public static readonly EventCode
            DOD_ACTIVE = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "DOD_ACTIVE",
                EventCodeNumber = 0x04,
                EventCodeId = 10204,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// REX_SECURE plus 4 gives 0x05 and EventCodeId 10205.
        /// </summary>
        public static readonly EventCode
            DOD_SECURE = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "DOD_SECURE",
                EventCodeNumber = 0x05,
                EventCodeId = 10205,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// REX_FAULT_SHORT plus 4 gives 0x06 and EventCodeId 10206.
        /// </summary>
        public static readonly EventCode
            DOD_FAULT_SHORT = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "DOD_FAULT_SHORT",
                EventCodeNumber = 0x06,
                EventCodeId = 10206,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// REX_FAULT_OPEN plus 4 gives 0x07 and EventCodeId 10207, ending the DOD block.
        /// </summary>
        public static readonly EventCode
            DOD_FAULT_OPEN = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "DOD_FAULT_OPEN",
                EventCodeNumber = 0x07,
                EventCodeId = 10207,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// TAMPER has only the ACTIVE/SECURE pair, at 0x08 and 0x09, with no fault entries. 0x08
        /// gives 10208.
        /// </summary>
        public static readonly EventCode
            TAMPER_ACTIVE = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "TAMPER_ACTIVE",
                EventCodeNumber = 0x08,
                EventCodeId = 10208,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x09 gives 10209 and closes the TAMPER pair.
        /// </summary>
        public static readonly EventCode
            TAMPER_SECURE = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "TAMPER_SECURE",
                EventCodeNumber = 0x09,
                EventCodeId = 10209,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Last named contact entry: 0x0A is 10, so EventCodeId is 10210.
        /// </summary>
        public static readonly EventCode
            EGRESS_DETECTED = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "EGRESS_DETECTED",
                EventCodeNumber = 0x0A,
                EventCodeId = 10210,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Filler runs from 0x0B (11, suffix B11, EventCodeId 10211) through 0x17, which completes
        /// the 24 slots of CONTACT_POINT.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B11 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B11",
                EventCodeNumber = 0x0B,
                EventCodeId = 10211,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0C is 12, giving EventCodeId 10212.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B12 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B12",
                EventCodeNumber = 0x0C,
                EventCodeId = 10212,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0D is 13, giving EventCodeId 10213.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B13 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B13",
                EventCodeNumber = 0x0D,
                EventCodeId = 10213,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0E is 14, giving EventCodeId 10214.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B14 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B14",
                EventCodeNumber = 0x0E,
                EventCodeId = 10214,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0F is 15, giving EventCodeId 10215.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B15 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B15",
                EventCodeNumber = 0x0F,
                EventCodeId = 10215,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x10 is 16, giving EventCodeId 10216.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B16 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B16",
                EventCodeNumber = 0x10,
                EventCodeId = 10216,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x11 is 17, giving EventCodeId 10217.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B17 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B17",
                EventCodeNumber = 0x11,
                EventCodeId = 10217,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x12 is 18, giving EventCodeId 10218.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B18 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B18",
                EventCodeNumber = 0x12,
                EventCodeId = 10218,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x13 is 19, giving EventCodeId 10219.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B19 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B19",
                EventCodeNumber = 0x13,
                EventCodeId = 10219,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x14 is 20, giving EventCodeId 10220.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B20 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B20",
                EventCodeNumber = 0x14,
                EventCodeId = 10220,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x15 is 21, giving EventCodeId 10221.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B21 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B21",
                EventCodeNumber = 0x15,
                EventCodeId = 10221,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x16 is 22, giving EventCodeId 10222.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B22 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B22",
                EventCodeNumber = 0x16,
                EventCodeId = 10222,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x17 is 23, giving EventCodeId 10223, the top slot of CONTACT_POINT.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_CONTACT_POINT_B23 = new EventCode
            {
                EventCodeType = EventCodeType.CONTACT_POINT,
                EventCodeName = "UNKNOWN_CONTACT_POINT_B23",
                EventCodeNumber = 0x17,
                EventCodeId = 10223,
                EventSourceType = EventSourceType.LockAudit
            };

        #endregion

        #region Lock Event (LOCK_EVENT)

        /// <summary>
        /// LOCK_EVENT uses base 10300, so 0x00 gives 10300. Named entries take 0x00 to 0x0D, and
        /// filler follows from 0x0E to 0x17.
        /// </summary>
        public static readonly EventCode
            POWER_ON_RESET = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "POWER_ON_RESET",
                EventCodeNumber = 0x00,
                EventCodeId = 10300,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x01 gives 10301.
        /// </summary>
        public static readonly EventCode
            FACTORY_DEFAULT_RESET = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "FACTORY_DEFAULT_RESET",
                EventCodeNumber = 0x01,
                EventCodeId = 10301,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x02 gives 10302. This entry and the next are the BLE pair, at 0x02 and 0x03.
        /// </summary>
        public static readonly EventCode
            LOCK_PARAMETERS_PROGRAMMABLE_VIA_BLE = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "LOCK_PARAMETERS_PROGRAMMABLE_VIA_BLE",
                EventCodeNumber = 0x02,
                EventCodeId = 10302,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x03 gives EventCodeId 10303.
        /// </summary>
        public static readonly EventCode
            LOCK_DATABASE_PROGRAMMABLE_VIA_BLE = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "LOCK_DATABASE_PROGRAMMABLE_VIA_BLE",
                EventCodeNumber = 0x03,
                EventCodeId = 10303,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x04 gives EventCodeId 10304, the last slot before the battery entries.
        /// </summary>
        public static readonly EventCode
            LOCK_PROGRAM_CODE_FLASHED = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "LOCK_PROGRAM_CODE_FLASHED",
                EventCodeNumber = 0x04,
                EventCodeId = 10304,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Battery entries run from 0x05 to 0x0A: two warning levels, three failure variants and a
        /// replacement entry. 0x05 gives 10305.
        /// </summary>
        public static readonly EventCode
            LOW_BATTERY_WARNING = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "LOW_BATTERY_WARNING",
                EventCodeNumber = 0x05,
                EventCodeId = 10305,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x06 gives EventCodeId 10306, one slot above the first warning level.
        /// </summary>
        public static readonly EventCode
            CRITICAL_BATTERY_WARNING = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "CRITICAL_BATTERY_WARNING",
                EventCodeNumber = 0x06,
                EventCodeId = 10306,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// The three failure variants take 0x07, 0x08 and 0x09 and differ only in their suffix.
        /// 0x07 gives 10307.
        /// </summary>
        public static readonly EventCode
            BATTERY_FAILURE_FAIL_AS_IS = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "BATTERY_FAILURE_FAIL_AS_IS",
                EventCodeNumber = 0x07,
                EventCodeId = 10307,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x08 gives 10308.
        /// </summary>
        public static readonly EventCode
            BATTERY_FAILURE_FAIL_SECURE = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "BATTERY_FAILURE_FAIL_SECURE",
                EventCodeNumber = 0x08,
                EventCodeId = 10308,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x09 gives 10309, the last failure variant.
        /// </summary>
        public static readonly EventCode
            BATTERY_FAILURE_FAIL_SAFE = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "BATTERY_FAILURE_FAIL_SAFE",
                EventCodeNumber = 0x09,
                EventCodeId = 10309,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0A is 10, so EventCodeId is 10310. This closes the battery run.
        /// </summary>
        public static readonly EventCode
            BATTERIES_REPLACED = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "BATTERIES_REPLACED",
                EventCodeNumber = 0x0A,
                EventCodeId = 10310,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0B is 11, so EventCodeId is 10311. COMMUNICATIONS has its own reader entries; this one
        /// is told apart from them by EventCodeType LOCK_EVENT.
        /// </summary>
        public static readonly EventCode
            READER_COMM_TIMEOUT = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "READER_COMM_TIMEOUT",
                EventCodeNumber = 0x0B,
                EventCodeId = 10311,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// The two deadbolt entries take 0x0C and 0x0D. 0x0C is 12, so EventCodeId is 10312.
        /// </summary>
        public static readonly EventCode
            DEADBOLT_LOCKED_DOOR = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "DEADBOLT_LOCKED_DOOR",
                EventCodeNumber = 0x0C,
                EventCodeId = 10312,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0D is 13, so EventCodeId is 10313. This is the last named LOCK_EVENT entry.
        /// </summary>
        public static readonly EventCode
            DEADBOLT_UNLOCKED_DOOR = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "LOCK_DEADBOLT_UNLOCKED_DOOR",
                EventCodeNumber = 0x0D,
                EventCodeId = 10313,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Filler starts at 0x0E. 14 in decimal matches suffix B14 and EventCodeId 10314.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B14 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B14",
                EventCodeNumber = 0x0E,
                EventCodeId = 10314,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0F is 15, giving EventCodeId 10315.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B15 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B15",
                EventCodeNumber = 0x0F,
                EventCodeId = 10315,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x10 is 16, giving EventCodeId 10316.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B16 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B16",
                EventCodeNumber = 0x10,
                EventCodeId = 10316,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x11 is 17, giving EventCodeId 10317.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B17 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B17",
                EventCodeNumber = 0x11,
                EventCodeId = 10317,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x12 is 18, giving EventCodeId 10318.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B18 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B18",
                EventCodeNumber = 0x12,
                EventCodeId = 10318,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x13 is 19, giving EventCodeId 10319.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B19 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B19",
                EventCodeNumber = 0x13,
                EventCodeId = 10319,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x14 is 20, giving EventCodeId 10320.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B20 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B20",
                EventCodeNumber = 0x14,
                EventCodeId = 10320,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x15 is 21, giving EventCodeId 10321.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B21 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B21",
                EventCodeNumber = 0x15,
                EventCodeId = 10321,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x16 is 22, giving EventCodeId 10322.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B22 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B22",
                EventCodeNumber = 0x16,
                EventCodeId = 10322,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x17 is 23, giving EventCodeId 10323, the last of 24 LOCK_EVENT slots.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_LOCK_EVENT_B23 = new EventCode
            {
                EventCodeType = EventCodeType.LOCK_EVENT,
                EventCodeName = "UNKNOWN_LOCK_EVENT_B23",
                EventCodeNumber = 0x17,
                EventCodeId = 10323,
                EventSourceType = EventSourceType.LockAudit
            };
        #endregion

        #region EVENT_GROUP_DOOR_ALERTS

        /// <summary>
        /// EVENT_GROUP_DOOR_ALERTS uses base 10500, so 0x00 gives 10500. The first six entries come
        /// in pairs: an alert on the even number and its cancel or closed state on the next odd
        /// one. In the seven named entries, EventCodeName starts with EVENT_ where the field name
        /// starts with ALERT_, so code that matches on EventCodeName needs the EVENT_ form. This
        /// group is declared before COMMUNICATIONS although its ids are higher, so declaration
        /// order does not follow EventCodeId.
        /// </summary>
        public static readonly EventCode
            ALERT_DOOR_HELD_OPEN = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "EVENT_DOOR_HELD_OPEN",
                EventCodeNumber = 0x00,
                EventCodeId = 10500,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Cancel partner of the held-open alert: 0x01, EventCodeId 10501.
        /// </summary>
        public static readonly EventCode
            ALERT_DOOR_HELD_OPEN_CANCEL = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "EVENT_DOOR_HELD_OPEN_CANCEL",
                EventCodeNumber = 0x01,
                EventCodeId = 10501,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x02 gives 10502 and starts the second pair.
        /// </summary>
        public static readonly EventCode
            ALERT_DOOR_FORCED_OPEN = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "EVENT_DOOR_FORCED_OPEN",
                EventCodeNumber = 0x02,
                EventCodeId = 10502,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x03 gives 10503, the cancel partner of 0x02.
        /// </summary>
        public static readonly EventCode
            ALERT_DOOR_FORCED_OPEN_CANCEL = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "EVENT_DOOR_FORCED_OPEN_CANCEL",
                EventCodeNumber = 0x03,
                EventCodeId = 10503,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Third pair: open at 0x04, giving 10504, and closed at 0x05.
        /// </summary>
        public static readonly EventCode
            ALERT_ENCLOSURE_TAMPER_OPEN = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "EVENT_ENCLOSURE_TAMPER_OPEN",
                EventCodeNumber = 0x04,
                EventCodeId = 10504,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x05 gives 10505, closing the third pair.
        /// </summary>
        public static readonly EventCode
            ALERT_ENCLOSURE_TAMPER_CLOSED = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "EVENT_ENCLOSURE_TAMPER_CLOSED",
                EventCodeNumber = 0x05,
                EventCodeId = 10505,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Unpaired entry at 0x06, EventCodeId 10506, and the last named one. Filler begins at
        /// 0x07.
        /// </summary>
        public static readonly EventCode
            ALERT_REX_DURING_LOCKDOWN = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "EVENT_REX_DURING_LOCKDOWN",
                EventCodeNumber = 0x06,
                EventCodeId = 10506,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Filler starts here at 0x07, earlier than in any other 24-slot category in this class
        /// except COMMUNICATIONS. Suffix B7 matches 0x07, and EventCodeId is 10507.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B7 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B7",
                EventCodeNumber = 0x07,
                EventCodeId = 10507,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x08 gives 10508.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B8 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B8",
                EventCodeNumber = 0x08,
                EventCodeId = 10508,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x09 gives 10509.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B9 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B9",
                EventCodeNumber = 0x09,
                EventCodeId = 10509,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0A is 10, giving EventCodeId 10510.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B10 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B10",
                EventCodeNumber = 0x0A,
                EventCodeId = 10510,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0B is 11, giving EventCodeId 10511.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B11 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B11",
                EventCodeNumber = 0x0B,
                EventCodeId = 10511,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0C is 12, giving EventCodeId 10512.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B12 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B12",
                EventCodeNumber = 0x0C,
                EventCodeId = 10512,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0D is 13, giving EventCodeId 10513.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B13 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B13",
                EventCodeNumber = 0x0D,
                EventCodeId = 10513,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0E is 14, giving EventCodeId 10514.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B14 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B14",
                EventCodeNumber = 0x0E,
                EventCodeId = 10514,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0F is 15, giving EventCodeId 10515.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B15 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B15",
                EventCodeNumber = 0x0F,
                EventCodeId = 10515,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x10 is 16, giving EventCodeId 10516.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B16 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B16",
                EventCodeNumber = 0x10,
                EventCodeId = 10516,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x11 is 17, giving EventCodeId 10517.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B17 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B17",
                EventCodeNumber = 0x11,
                EventCodeId = 10517,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x12 is 18, giving EventCodeId 10518.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B18 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B18",
                EventCodeNumber = 0x12,
                EventCodeId = 10518,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x13 is 19, giving EventCodeId 10519.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B19 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B19",
                EventCodeNumber = 0x13,
                EventCodeId = 10519,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x14 is 20, giving EventCodeId 10520.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B20 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B20",
                EventCodeNumber = 0x14,
                EventCodeId = 10520,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x15 is 21, giving EventCodeId 10521.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B21 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B21",
                EventCodeNumber = 0x15,
                EventCodeId = 10521,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x16 is 22, giving EventCodeId 10522.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B22 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B22",
                EventCodeNumber = 0x16,
                EventCodeId = 10522,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x17 is 23, giving EventCodeId 10523, the top slot of the door alert group.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_DOOR_ALERT_B23 = new EventCode
            {
                EventCodeType = EventCodeType.EVENT_GROUP_DOOR_ALERTS,
                EventCodeName = "UNKNOWN_DOOR_ALERT_B23",
                EventCodeNumber = 0x17,
                EventCodeId = 10523,
                EventSourceType = EventSourceType.LockAudit
            };

        #endregion

        #region Communications (COMMUNICATIONS)

        /// <summary>
        /// COMMUNICATIONS uses base 10400, below the door alert group declared above it, so 0x00
        /// gives 10400. The four named entries pair a lost state on the even number with a restored
        /// state on the next odd one, first for the host and then for the reader.
        /// </summary>
        public static readonly EventCode
            COMMUNICATION_LOST_TO_SYTARO_HOST = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "COMMUNICATION_LOST_TO_SYTARO_HOST",
                EventCodeNumber = 0x00,
                EventCodeId = 10400,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x01 gives EventCodeId 10401. This is the restored partner of 0x00.
        /// </summary>
        public static readonly EventCode
            COMMUNICATION_RESTORED_TO_SYTARO_HOST = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "COMMUNICATION_RESTORED_TO_SYTARO_HOST",
                EventCodeNumber = 0x01,
                EventCodeId = 10401,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x02 gives 10402 and starts the reader pair.
        /// </summary>
        public static readonly EventCode
            COMMUNICATION_LOST_TO_READER = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "COMMUNICATION_LOST_TO_READER",
                EventCodeNumber = 0x02,
                EventCodeId = 10402,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x03 gives 10403. It is the restored partner of 0x02 and the last named entry.
        /// </summary>
        public static readonly EventCode
            COMMUNICATION_RESTORED_TO_READER = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "COMMUNICATION_RESTORED_TO_READER",
                EventCodeNumber = 0x03,
                EventCodeId = 10403,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Filler starts at 0x04 (suffix B4, EventCodeId 10404) and runs for 20 entries to 0x17.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B4 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B4",
                EventCodeNumber = 0x04,
                EventCodeId = 10404,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x05 gives EventCodeId 10405.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B5 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B5",
                EventCodeNumber = 0x05,
                EventCodeId = 10405,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x06 gives EventCodeId 10406.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B6 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B6",
                EventCodeNumber = 0x06,
                EventCodeId = 10406,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x07 gives EventCodeId 10407.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B7 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B7",
                EventCodeNumber = 0x07,
                EventCodeId = 10407,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x08 gives EventCodeId 10408.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B8 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B8",
                EventCodeNumber = 0x08,
                EventCodeId = 10408,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x09 gives EventCodeId 10409.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B9 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B9",
                EventCodeNumber = 0x09,
                EventCodeId = 10409,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0A is 10, giving EventCodeId 10410.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B10 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B10",
                EventCodeNumber = 0x0A,
                EventCodeId = 10410,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0B is 11, giving EventCodeId 10411.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B11 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B11",
                EventCodeNumber = 0x0B,
                EventCodeId = 10411,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0C is 12, giving EventCodeId 10412.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B12 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B12",
                EventCodeNumber = 0x0C,
                EventCodeId = 10412,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0D is 13, giving EventCodeId 10413.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B13 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B13",
                EventCodeNumber = 0x0D,
                EventCodeId = 10413,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0E is 14, giving EventCodeId 10414.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B14 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B14",
                EventCodeNumber = 0x0E,
                EventCodeId = 10414,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x0F is 15, giving EventCodeId 10415.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B15 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B15",
                EventCodeNumber = 0x0F,
                EventCodeId = 10415,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x10 is 16, giving EventCodeId 10416.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B16 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B16",
                EventCodeNumber = 0x10,
                EventCodeId = 10416,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x11 is 17, giving EventCodeId 10417.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B17 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B17",
                EventCodeNumber = 0x11,
                EventCodeId = 10417,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x12 is 18, giving EventCodeId 10418.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B18 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B18",
                EventCodeNumber = 0x12,
                EventCodeId = 10418,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x13 is 19, giving EventCodeId 10419.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B19 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B19",
                EventCodeNumber = 0x13,
                EventCodeId = 10419,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x14 is 20, giving EventCodeId 10420.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B20 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B20",
                EventCodeNumber = 0x14,
                EventCodeId = 10420,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x15 is 21, giving EventCodeId 10421.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B21 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B21",
                EventCodeNumber = 0x15,
                EventCodeId = 10421,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x16 is 22, giving EventCodeId 10422.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B22 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B22",
                EventCodeNumber = 0x16,
                EventCodeId = 10422,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x17 is 23, giving EventCodeId 10423, the last COMMUNICATIONS slot.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_COMMUNICATION_B23 = new EventCode
            {
                EventCodeType = EventCodeType.COMMUNICATIONS,
                EventCodeName = "UNKNOWN_COMMUNICATION_B23",
                EventCodeNumber = 0x17,
                EventCodeId = 10423,
                EventSourceType = EventSourceType.LockAudit
            };
        #endregion

        #region REMOTE_ADMIN_ACTION

        /// <summary>
        /// REMOTE_ADMIN_ACTION uses base 10700 and, unlike the 24-slot categories above, has no
        /// filler entries. It defines 0x00–0x03 and then 0x0B–0x0C, so 0x04 to 0x0A have no
        /// EventCode in this class. 0x00 gives 10700.
        /// </summary>
        public static readonly EventCode
            REMOTE_ADMIN_QUICK_UNLOCK = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_ADMIN_ACTION,
                EventCodeName = "REMOTE_ADMIN_QUICK_UNLOCK",
                EventCodeNumber = 0x00,
                EventCodeId = 10700,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x01 gives 10701.
        /// </summary>
        public static readonly EventCode
            REMOTE_ADMIN_TOGGLE = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_ADMIN_ACTION,
                EventCodeName = "REMOTE_ADMIN_TOGGLE",
                EventCodeNumber = 0x01,
                EventCodeId = 10701,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x02 gives 10702. This lockdown pair has names like LOCKDOWN_INITIATED and
        /// LOCKDOWN_CANCELED in VALID_ACCESS, but it has its own category and ids.
        /// </summary>
        public static readonly EventCode
            REMOTE_ADMIN_LOCKDOWN_INITIATED = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_ADMIN_ACTION,
                EventCodeName = "REMOTE_ADMIN_LOCKDOWN_INITIATED",
                EventCodeNumber = 0x02,
                EventCodeId = 10702,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x03 gives 10703, the last entry with source LockAudit in this category.
        /// </summary>
        public static readonly EventCode
            REMOTE_ADMIN_LOCKDOWN_CANCELED = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_ADMIN_ACTION,
                EventCodeName = "REMOTE_ADMIN_LOCKDOWN_CANCELED",
                EventCodeNumber = 0x03,
                EventCodeId = 10703,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// First entry with source LockAuditBatch instead of LockAudit. The category is still
        /// REMOTE_ADMIN_ACTION, so filtering by EventCodeType alone returns single and batch
        /// entries together. 0x0B is 11, so EventCodeId is 10711.
        /// </summary>
        public static readonly EventCode
            REMOTE_ADMIN_BATCH_LOCKDOWN_INITIATED = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_ADMIN_ACTION,
                EventCodeName = "REMOTE_ADMIN_BATCH_LOCKDOWN_INITIATED",
                EventCodeNumber = 0x0B,
                EventCodeId = 10711,
                EventSourceType = EventSourceType.LockAuditBatch
            };

        /// <summary>
        /// 0x0C is 12, giving 10712. This is the second and last LockAuditBatch entry in the class.
        /// </summary>
        public static readonly EventCode
            REMOTE_ADMIN_BATCH_LOCKDOWN_CANCELED = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_ADMIN_ACTION,
                EventCodeName = "REMOTE_ADMIN_BATCH_LOCKDOWN_CANCELED",
                EventCodeNumber = 0x0C,
                EventCodeId = 10712,
                EventSourceType = EventSourceType.LockAuditBatch
            };

        #endregion

        #region REMOTE_LOCK_STATUS

        /// <summary>
        /// REMOTE_LOCK_STATUS uses base 10800 and has seven entries, 0x00 to 0x06, with no filler.
        /// 0x00 gives 10800.
        /// </summary>
        public static readonly EventCode
            REMOTE_LOCKSTATUS_BLE_BUSY = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_LOCK_STATUS,
                EventCodeName = "REMOTE_LOCKSTATUS_BLE_BUSY",
                EventCodeNumber = 0x00,
                EventCodeId = 10800,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x01 gives 10801.
        /// </summary>
        public static readonly EventCode
            REMOTE_LOCKSTATUS_BLE_CANCELED = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_LOCK_STATUS,
                EventCodeName = "REMOTE_LOCKSTATUS_BLE_CANCELED",
                EventCodeNumber = 0x01,
                EventCodeId = 10801,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// The three FAILURE entries take 0x02 to 0x04. 0x02 gives 10802.
        /// </summary>
        public static readonly EventCode
            REMOTE_LOCKSTATUS_FAILURE_INVALID_KEYS = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_LOCK_STATUS,
                EventCodeName = "REMOTE_LOCKSTATUS_FAILURE_INVALID_KEYS",
                EventCodeNumber = 0x02,
                EventCodeId = 10802,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x03 gives 10803.
        /// </summary>
        public static readonly EventCode
            REMOTE_LOCKSTATUS_FAILURE_TRYAGAIN = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_LOCK_STATUS,
                EventCodeName = "REMOTE_LOCKSTATUS_FAILURE_TRYAGAIN",
                EventCodeNumber = 0x03,
                EventCodeId = 10803,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x04 gives 10804, the last FAILURE entry.
        /// </summary>
        public static readonly EventCode
            REMOTE_LOCKSTATUS_FAILURE_STOP = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_LOCK_STATUS,
                EventCodeName = "REMOTE_LOCKSTATUS_FAILURE_STOP",
                EventCodeNumber = 0x04,
                EventCodeId = 10804,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// 0x05 gives 10805.
        /// </summary>
        public static readonly EventCode
            REMOTE_LOCKSTATUS_FAILURE_NOT_IN_RANGE = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_LOCK_STATUS,
                EventCodeName = "REMOTE_LOCKSTATUS_FAILURE_NOT_IN_RANGE",
                EventCodeNumber = 0x05,
                EventCodeId = 10805,
                EventSourceType = EventSourceType.LockAudit
            };

        /// <summary>
        /// Last entry of this category: 0x06 gives 10806. Ids from 10807 upward are unused in this
        /// class.
        /// </summary>
        public static readonly EventCode
            REMOTE_LOCKSTATUS_COMM_ERROR = new EventCode
            {
                EventCodeType = EventCodeType.REMOTE_LOCK_STATUS,
                EventCodeName = "REMOTE_LOCKSTATUS_COMM_ERROR",
                EventCodeNumber = 0x06,
                EventCodeId = 10806,
                EventSourceType = EventSourceType.LockAudit
            };

        #endregion

        #region Door

        /// <summary>
        /// From here on, entries no longer use the LockAudit sources. EventSourceType names the
        /// item, and EventCodeType names the action, with shared types such as ITEM_CREATED and
        /// FAILED reused across items. For Door, EventCodeId is 20200 plus EventCodeNumber for the
        /// six create, update and remove entries, so 01 gives 20201. C# has no octal literals, so
        /// the leading zero in 01 still means decimal 1.
        /// </summary>
        public static readonly EventCode
            DOOR_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "DOOR_CREATE",
                EventCodeNumber = 01,
                EventCodeId = 20201,
                EventSourceType = EventSourceType.Door
            };

        /// <summary>
        /// Each failure code sits on the even number right after its success code: create is 1 and
        /// its failure is 2, giving 20202. Every failure entry uses EventCodeType FAILED, so the
        /// failed action can be told only from the number, id or name.
        /// </summary>
        public static readonly EventCode
            DOOR_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "DOOR_CREATE_FAIL",
                EventCodeNumber = 02,
                EventCodeId = 20202,
                EventSourceType = EventSourceType.Door
            };

        /// <summary>
        /// 03 gives 20203. Update is the second success code in the 1, 3, 5 series.
        /// </summary>
        public static readonly EventCode
            DOOR_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "DOOR_UPDATE",
                EventCodeNumber = 03,
                EventCodeId = 20203,
                EventSourceType = EventSourceType.Door
            };

        /// <summary>
        /// 04 gives 20204, the failure partner of DOOR_UPDATE.
        /// </summary>
        public static readonly EventCode
            DOOR_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "DOOR_UPDATE_FAIL",
                EventCodeNumber = 04,
                EventCodeId = 20204,
                EventSourceType = EventSourceType.Door
            };

        /// <summary>
        /// 05 gives 20205. Remove closes the success series.
        /// </summary>
        public static readonly EventCode
            DOOR_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "DOOR_REMOVE",
                EventCodeNumber = 05,
                EventCodeId = 20205,
                EventSourceType = EventSourceType.Door
            };

        /// <summary>
        /// 06 gives 20206, the failure partner of DOOR_REMOVE.
        /// </summary>
        public static readonly EventCode
            DOOR_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "DOOR_REMOVE_FAIL",
                EventCodeNumber = 06,
                EventCodeId = 20206,
                EventSourceType = EventSourceType.Door
            };

        /// <summary>
        /// Delete uses EventCodeType ITEM_DELETED, separate from the ITEM_REMOVED used by
        /// DOOR_REMOVE, and takes EventCodeId 20207.
        /// </summary>
        public static readonly EventCode
            DOOR_DELETE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_DELETED,
                EventCodeName = "DOOR_DELETE",
                EventCodeNumber = 05,
                EventCodeId = 20207,
                EventSourceType = EventSourceType.Door
            };
        #endregion

        #region Door Group

        /// <summary>
        /// DoorGroup ids are in the 21210s, and its numbers are hexadecimal starting at 0x09, so
        /// Door's 1-to-6 numbering does not carry over. 0x09 is 9, and the id is 21210. Lowercase
        /// hex digits, as in 0x0a, mean the same as uppercase ones.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "DOOR_GROUP_CREATE",
                EventCodeNumber = 0x09,
                EventCodeId = 21210,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// 0x0a is 10. This is the failure partner of create, with id 21211.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "DOOR_GROUP_CREATE_FAIL",
                EventCodeNumber = 0x0a,
                EventCodeId = 21211,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// 0x0b is 11, with id 21212.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "DOOR_GROUP_UPDATE",
                EventCodeNumber = 0x0b,
                EventCodeId = 21212,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// 0x0c is 12, with id 21213. This is the failure partner of update.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "DOOR_GROUP_UPDATE_FAIL",
                EventCodeNumber = 0x0c,
                EventCodeId = 21213,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// 0x0d is 13, with id 21214.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "DOOR_GROUP_REMOVE",
                EventCodeNumber = 0x0d,
                EventCodeId = 21214,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// 0x0e is 14, with id 21215. This is the failure partner of remove.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "DOOR_GROUP_REMOVE_FAIL",
                EventCodeNumber = 0x0e,
                EventCodeId = 21215,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// ITEM_DELETED entry with id 21216. As with Door, delete and remove use different
        /// EventCodeType values.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_DELETE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_DELETED,
                EventCodeName = "DOOR_GROUP_DELETE",
                EventCodeNumber = 0x0d,
                EventCodeId = 21216,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// Assignment entries use the relationship types ITEM_RELATIONSHIP_ADDED and
        /// ITEM_RELATIONSHIP_REMOVED instead of the item types. This one has number 0x07 and id
        /// 21218.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_ASSIGNMENT_ADD = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_RELATIONSHIP_ADDED,
                EventCodeName = "DOOR_GROUP_ASSIGNMENT_ADD",
                EventCodeNumber = 0x07,
                EventCodeId = 21218,
                EventSourceType = EventSourceType.DoorGroup
            };

        /// <summary>
        /// 0x08 with id 21219, the removal counterpart of the assignment add above.
        /// </summary>
        public static readonly EventCode
            DOOR_GROUP_ASSIGNMENT_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_RELATIONSHIP_REMOVED,
                EventCodeName = "DOOR_GROUP_ASSIGNMENT_REMOVE",
                EventCodeNumber = 0x08,
                EventCodeId = 21219,
                EventSourceType = EventSourceType.DoorGroup
            };
        #endregion

        #region User

        /// <summary>
        /// User follows the Door scheme with base 20300: successes at 1, 3 and 5, failures at 2, 4
        /// and 6. So 0x01 gives 20301. User has no delete or assignment entry in this class.
        /// </summary>
        public static readonly EventCode
            USER_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "USER_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 20301,
                EventSourceType = EventSourceType.User
            };

        /// <summary>
        /// 0x02 gives 20302, the failure partner of create.
        /// </summary>
        public static readonly EventCode
            USER_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "USER_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 20302,
                EventSourceType = EventSourceType.User
            };

        /// <summary>
        /// 0x03 gives 20303.
        /// </summary>
        public static readonly EventCode
            USER_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "USER_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 20303,
                EventSourceType = EventSourceType.User
            };

        /// <summary>
        /// 0x04 gives 20304, the failure partner of update.
        /// </summary>
        public static readonly EventCode
            USER_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "USER_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 20304,
                EventSourceType = EventSourceType.User
            };

        /// <summary>
        /// 0x05 gives 20305.
        /// </summary>
        public static readonly EventCode
            USER_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "USER_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 20305,
                EventSourceType = EventSourceType.User
            };

        /// <summary>
        /// 0x06 gives 20306. This is the failure partner of remove and the last User entry.
        /// </summary>
        public static readonly EventCode
            USER_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "USER_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 20306,
                EventSourceType = EventSourceType.User
            };

        #endregion

        #region User Group

        /// <summary>
        /// UserGroup uses base 21500 for its first seven entries, so 0x01 gives 21501. Unlike User,
        /// it also has delete and assignment entries.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "USER_GROUP_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 21501,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// 0x02 gives 21502, the failure partner of create.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "USER_GROUP_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 21502,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// 0x03 gives 21503.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "USER_GROUP_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 21503,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// 0x04 gives 21504, the failure partner of update.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "USER_GROUP_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 21504,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// 0x05 gives 21505.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "USER_GROUP_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 21505,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// 0x06 gives 21506, the failure partner of remove.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "USER_GROUP_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 21506,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// ITEM_DELETED entry with id 21507. It is kept apart from USER_GROUP_REMOVE by its
        /// EventCodeType.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_DELETE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_DELETED,
                EventCodeName = "USER_GROUP_DELETE",
                EventCodeNumber = 0x07,
                EventCodeId = 21507,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// As in DoorGroup, assignment uses a relationship type instead of an item type. Its id is
        /// 21508.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_ASSIGNMENT_ADD = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_RELATIONSHIP_ADDED,
                EventCodeName = "USER_GROUP_ASSIGNMENT_ADD",
                EventCodeNumber = 0x07,
                EventCodeId = 21508,
                EventSourceType = EventSourceType.UserGroup
            };

        /// <summary>
        /// Id 21509, the removal counterpart of the add above.
        /// </summary>
        public static readonly EventCode
            USER_GROUP_ASSIGNMENT_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_RELATIONSHIP_REMOVED,
                EventCodeName = "USER_GROUP_ASSIGNMENT_REMOVE",
                EventCodeNumber = 0x08,
                EventCodeId = 21509,
                EventSourceType = EventSourceType.UserGroup
            };
        #endregion

        #region Credential

        /// <summary>
        /// Credential uses base 20400, so 0x01 gives 20401. In this group and in the later ones
        /// with the same six actions, the three success codes are declared first and the three
        /// failures after, so declaration order differs from numeric order.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "CREDENTIAL_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 20401,
                EventSourceType = EventSourceType.Credential
            };
        /// <summary>
        /// 0x03 gives 20403. It is declared second but numbered third.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "CREDENTIAL_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 20403,
                EventSourceType = EventSourceType.Credential
            };
        /// <summary>
        /// 0x05 gives 20405.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "CREDENTIAL_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 20405,
                EventSourceType = EventSourceType.Credential
            };
        /// <summary>
        /// 0x02 gives 20402, the failure partner of CREDENTIAL_CREATE.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CREDENTIAL_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 20402,
                EventSourceType = EventSourceType.Credential
            };
        /// <summary>
        /// 0x04 gives 20404, the failure partner of CREDENTIAL_UPDATE.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CREDENTIAL_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 20404,
                EventSourceType = EventSourceType.Credential
            };
        /// <summary>
        /// 0x06 gives 20406, the failure partner of CREDENTIAL_REMOVE.
        /// </summary>
        public static readonly EventCode
            CREDENTIAL_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CREDENTIAL_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 20406,
                EventSourceType = EventSourceType.Credential
            };

        #endregion

        #region Operator

        /// <summary>
        /// Operator uses base 20500, so 0x01 gives 20501. It follows the same six-action layout as
        /// Credential.
        /// </summary>
        public static readonly EventCode
            OPERATOR_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "OPERATOR_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 20501,
                EventSourceType = EventSourceType.Operator
            };
        /// <summary>
        /// 0x03 gives 20503.
        /// </summary>
        public static readonly EventCode
            OPERATOR_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "OPERATOR_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 20503,
                EventSourceType = EventSourceType.Operator
            };
        /// <summary>
        /// 0x05 gives 20505.
        /// </summary>
        public static readonly EventCode
            OPERATOR_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "OPERATOR_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 20505,
                EventSourceType = EventSourceType.Operator
            };
        /// <summary>
        /// 0x02 gives 20502, the failure partner of OPERATOR_CREATE.
        /// </summary>
        public static readonly EventCode
            OPERATOR_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATOR_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 20502,
                EventSourceType = EventSourceType.Operator
            };
        /// <summary>
        /// 0x04 gives 20504, the failure partner of OPERATOR_UPDATE.
        /// </summary>
        public static readonly EventCode
            OPERATOR_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATOR_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 20504,
                EventSourceType = EventSourceType.Operator
            };
        /// <summary>
        /// 0x06 gives 20506, the failure partner of OPERATOR_REMOVE.
        /// </summary>
        public static readonly EventCode
            OPERATOR_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATOR_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 20506,
                EventSourceType = EventSourceType.Operator
            };

        #endregion

        #region Controller

        /// <summary>
        /// Controller uses base 20600, so 0x01 gives 20601. After the six usual actions it adds two
        /// more entries at 0x07 and 0x08.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "CONTROLLER_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 20601,
                EventSourceType = EventSourceType.Controller
            };
        /// <summary>
        /// 0x03 gives 20603.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "CONTROLLER_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 20603,
                EventSourceType = EventSourceType.Controller
            };
        /// <summary>
        /// 0x05 gives 20605.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "CONTROLLER_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 20605,
                EventSourceType = EventSourceType.Controller
            };
        /// <summary>
        /// 0x02 gives 20602, the failure partner of CONTROLLER_CREATE.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CONTROLLER_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 20602,
                EventSourceType = EventSourceType.Controller
            };
        /// <summary>
        /// 0x04 gives 20604, the failure partner of CONTROLLER_UPDATE.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CONTROLLER_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 20604,
                EventSourceType = EventSourceType.Controller
            };
        /// <summary>
        /// 0x06 gives 20606, the failure partner of CONTROLLER_REMOVE.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CONTROLLER_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 20606,
                EventSourceType = EventSourceType.Controller
            };
        /// <summary>
        /// Controller is the only source in this class with entries of type ACCESSED. They continue
        /// the base-plus-number rule: 0x07 gives 20607.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_PASSWORD_ACCESSED = new EventCode()
            {
                EventCodeType = EventCodeType.ACCESSED,
                EventCodeName = "CONTROLLER_PASSWORD_ACCESSED",
                EventCodeNumber = 0x07,
                EventCodeId = 20607,
                EventSourceType = EventSourceType.Controller
            };
        /// <summary>
        /// 0x08 gives 20608. It shares type ACCESSED with the entry above, so those two are told
        /// apart by number, id or name.
        /// </summary>
        public static readonly EventCode
            CONTROLLER_CONNECTING = new EventCode()
            {
                EventCodeType = EventCodeType.ACCESSED,
                EventCodeName = "CONTROLLER_CONNECTING",
                EventCodeNumber = 0x08,
                EventCodeId = 20608,
                EventSourceType = EventSourceType.Controller
            };
        #endregion

        #region OperatorMPD

        /// <summary>
        /// OperatorMPD uses base 20700, so 0x01 gives 20701.
        /// </summary>
        public static readonly EventCode
            OPERATORMPD_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "OPERATORMPD_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 20701,
                EventSourceType = EventSourceType.OperatorMPD
            };
        /// <summary>
        /// 0x03 gives 20703.
        /// </summary>
        public static readonly EventCode
            OPERATORMPD_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "OPERATORMPD_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 20703,
                EventSourceType = EventSourceType.OperatorMPD
            };
        /// <summary>
        /// 0x05 gives 20705.
        /// </summary>
        public static readonly EventCode
            OPERATORMPD_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "OPERATORMPD_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 20705,
                EventSourceType = EventSourceType.OperatorMPD
            };
        /// <summary>
        /// 0x02 gives 20702, the failure partner of OPERATORMPD_CREATE.
        /// </summary>
        public static readonly EventCode
            OPERATORMPD_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATORMPD_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 20702,
                EventSourceType = EventSourceType.OperatorMPD
            };
        /// <summary>
        /// 0x04 gives 20704, the failure partner of OPERATORMPD_UPDATE.
        /// </summary>
        public static readonly EventCode
            OPERATORMPD_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATORMPD_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 20704,
                EventSourceType = EventSourceType.OperatorMPD
            };
        /// <summary>
        /// 0x06 gives 20706, the failure partner of OPERATORMPD_REMOVE.
        /// </summary>
        public static readonly EventCode
            OPERATORMPD_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATORMPD_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 20706,
                EventSourceType = EventSourceType.OperatorMPD
            };

        #endregion

        #region AccessProfile

        /// <summary>
        /// AccessProfile uses base 20800, so 0x01 gives 20801.
        /// </summary>
        public static readonly EventCode
            ACCESSPROFILE_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "ACCESSPROFILE_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 20801,
                EventSourceType = EventSourceType.AccessProfile
            };
        /// <summary>
        /// 0x03 gives 20803.
        /// </summary>
        public static readonly EventCode
            ACCESSPROFILE_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "ACCESSPROFILE_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 20803,
                EventSourceType = EventSourceType.AccessProfile
            };
        /// <summary>
        /// 0x05 gives 20805.
        /// </summary>
        public static readonly EventCode
            ACCESSPROFILE_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "ACCESSPROFILE_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 20805,
                EventSourceType = EventSourceType.AccessProfile
            };
        /// <summary>
        /// 0x02 gives 20802, the failure partner of ACCESSPROFILE_CREATE.
        /// </summary>
        public static readonly EventCode
            ACCESSPROFILE_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "ACCESSPROFILE_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 20802,
                EventSourceType = EventSourceType.AccessProfile
            };
        /// <summary>
        /// 0x04 gives 20804, the failure partner of ACCESSPROFILE_UPDATE.
        /// </summary>
        public static readonly EventCode
            ACCESSPROFILE_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "ACCESSPROFILE_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 20804,
                EventSourceType = EventSourceType.AccessProfile
            };
        /// <summary>
        /// 0x06 gives 20806, the failure partner of ACCESSPROFILE_REMOVE.
        /// </summary>
        public static readonly EventCode
            ACCESSPROFILE_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "ACCESSPROFILE_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 20806,
                EventSourceType = EventSourceType.AccessProfile
            };

        #endregion

        #region Calendar

        /// <summary>
        /// Calendar uses base 20900, so 0x01 gives 20901.
        /// </summary>
        public static readonly EventCode
            CALENDAR_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "CALENDAR_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 20901,
                EventSourceType = EventSourceType.Calendar
            };
        /// <summary>
        /// 0x03 gives 20903.
        /// </summary>
        public static readonly EventCode
            CALENDAR_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "CALENDAR_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 20903,
                EventSourceType = EventSourceType.Calendar
            };
        /// <summary>
        /// 0x05 gives 20905.
        /// </summary>
        public static readonly EventCode
            CALENDAR_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "CALENDAR_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 20905,
                EventSourceType = EventSourceType.Calendar
            };
        /// <summary>
        /// 0x02 gives 20902, the failure partner of CALENDAR_CREATE.
        /// </summary>
        public static readonly EventCode
            CALENDAR_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CALENDAR_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 20902,
                EventSourceType = EventSourceType.Calendar
            };
        /// <summary>
        /// 0x04 gives 20904, the failure partner of CALENDAR_UPDATE.
        /// </summary>
        public static readonly EventCode
            CALENDAR_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CALENDAR_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 20904,
                EventSourceType = EventSourceType.Calendar
            };
        /// <summary>
        /// 0x06 gives 20906, the failure partner of CALENDAR_REMOVE.
        /// </summary>
        public static readonly EventCode
            CALENDAR_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "CALENDAR_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 20906,
                EventSourceType = EventSourceType.Calendar
            };

        #endregion

        #region TimeSchedule

        /// <summary>
        /// TimeSchedule uses base 21000, so 0x01 gives 21001. From here the administrative bases
        /// step by 100 through 21100 and 21200, next to the 212xx and 215xx ids of DoorGroup and
        /// UserGroup.
        /// </summary>
        public static readonly EventCode
            TIMESCHEDULE_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "TIMESCHEDULE_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 21001,
                EventSourceType = EventSourceType.TimeSchedule
            };
        /// <summary>
        /// 0x03 gives 21003.
        /// </summary>
        public static readonly EventCode
            TIMESCHEDULE_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "TIMESCHEDULE_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 21003,
                EventSourceType = EventSourceType.TimeSchedule
            };
        /// <summary>
        /// 0x05 gives 21005.
        /// </summary>
        public static readonly EventCode
            TIMESCHEDULE_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "TIMESCHEDULE_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 21005,
                EventSourceType = EventSourceType.TimeSchedule
            };
        /// <summary>
        /// 0x02 gives 21002, the failure partner of TIMESCHEDULE_CREATE.
        /// </summary>
        public static readonly EventCode
            TIMESCHEDULE_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "TIMESCHEDULE_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 21002,
                EventSourceType = EventSourceType.TimeSchedule
            };
        /// <summary>
        /// 0x04 gives 21004, the failure partner of TIMESCHEDULE_UPDATE.
        /// </summary>
        public static readonly EventCode
            TIMESCHEDULE_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "TIMESCHEDULE_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 21004,
                EventSourceType = EventSourceType.TimeSchedule
            };
        /// <summary>
        /// 0x06 gives 21006, the failure partner of TIMESCHEDULE_REMOVE.
        /// </summary>
        public static readonly EventCode
            TIMESCHEDULE_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "TIMESCHEDULE_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 21006,
                EventSourceType = EventSourceType.TimeSchedule
            };

        #endregion

        #region AuditLog

        /// <summary>
        /// Both AuditLog entries use ITEM_DELETED and differ only by number and name, with base
        /// 21100: 0x01 gives 21101. C# allows the trailing comma after the last initializer, and it
        /// changes nothing.
        /// </summary>
        public static readonly EventCode
            AUDITLOG_CLEAR_ALL = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_DELETED,
                EventCodeName = "AUDITLOG_CLEAR_ALL",
                EventCodeNumber = 0x01,
                EventCodeId = 21101,
                EventSourceType = EventSourceType.AuditLog,
            };

        /// <summary>
        /// 0x02 gives 21102. AuditLog has no FAILED entry in this class.
        /// </summary>
        public static readonly EventCode
            AUDITLOG_ROW_REMOVAL = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_DELETED,
                EventCodeName = "AUDITLOG_ROW_REMOVAL",
                EventCodeNumber = 0x02,
                EventCodeId = 21102,
                EventSourceType = EventSourceType.AuditLog,
            };

        #endregion

        #region OperatorRole

        /// <summary>
        /// OperatorRole uses base 21200, so 0x01 gives 21201. Its ids 21201–21206 sit just below
        /// DoorGroup's 21210–21219, so an OperatorRole entry numbered 0x0A or higher under the
        /// base-plus-number rule would reach DoorGroup ids.
        /// </summary>
        public static readonly EventCode
            OPERATORROLE_CREATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_CREATED,
                EventCodeName = "OPERATORROLE_CREATE",
                EventCodeNumber = 0x01,
                EventCodeId = 21201,
                EventSourceType = EventSourceType.OperatorRole
            };

        /// <summary>
        /// 0x03 gives 21203.
        /// </summary>
        public static readonly EventCode
            OPERATORROLE_UPDATE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_UPDATED,
                EventCodeName = "OPERATORROLE_UPDATE",
                EventCodeNumber = 0x03,
                EventCodeId = 21203,
                EventSourceType = EventSourceType.OperatorRole
            };

        /// <summary>
        /// 0x05 gives 21205.
        /// </summary>
        public static readonly EventCode
            OPERATORROLE_REMOVE = new EventCode()
            {
                EventCodeType = EventCodeType.ITEM_REMOVED,
                EventCodeName = "OPERATORROLE_REMOVE",
                EventCodeNumber = 0x05,
                EventCodeId = 21205,
                EventSourceType = EventSourceType.OperatorRole
            };

        /// <summary>
        /// 0x02 gives 21202, the failure partner of OPERATORROLE_CREATE.
        /// </summary>
        public static readonly EventCode
            OPERATORROLE_CREATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATORROLE_CREATE_FAIL",
                EventCodeNumber = 0x02,
                EventCodeId = 21202,
                EventSourceType = EventSourceType.OperatorRole
            };

        /// <summary>
        /// 0x04 gives 21204, the failure partner of OPERATORROLE_UPDATE.
        /// </summary>
        public static readonly EventCode
            OPERATORROLE_UPDATE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATORROLE_UPDATE_FAIL",
                EventCodeNumber = 0x04,
                EventCodeId = 21204,
                EventSourceType = EventSourceType.OperatorRole
            };

        /// <summary>
        /// 0x06 gives 21206, the failure partner of OPERATORROLE_REMOVE.
        /// </summary>
        public static readonly EventCode
            OPERATORROLE_REMOVE_FAIL = new EventCode()
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "OPERATORROLE_REMOVE_FAIL",
                EventCodeNumber = 0x06,
                EventCodeId = 21206,
                EventSourceType = EventSourceType.OperatorRole
            };

        #endregion

        #region System Events

        /// <summary>
        /// SystemEvents uses base 22000, so 0x01 gives 22001. These entries use EventCodeType
        /// SYSTEM_EVENTS and have no failure partners.
        /// </summary>
        public static readonly EventCode
            SYSTEM_STARTUP = new EventCode()
            {
                EventCodeType = EventCodeType.SYSTEM_EVENTS,
                EventCodeName = "SYSTEM_STARTUP",
                EventCodeNumber = 0x01,
                EventCodeId = 22001,
                EventSourceType = EventSourceType.SystemEvents
            };

        /// <summary>
        /// 0x02 gives 22002.
        /// </summary>
        public static readonly EventCode
            SYSTEM_FAILURE = new EventCode()
            {
                EventCodeType = EventCodeType.SYSTEM_EVENTS,
                EventCodeName = "SYSTEM_FAILURE",
                EventCodeNumber = 0x02,
                EventCodeId = 22002,
                EventSourceType = EventSourceType.SystemEvents
            };

        /// <summary>
        /// 0x03 gives 22003, the last SystemEvents entry.
        /// </summary>
        public static readonly EventCode
            SYSTEM_NOTIFICATION_PAUSED = new EventCode()
            {
                EventCodeType = EventCodeType.SYSTEM_EVENTS,
                EventCodeName = "SYSTEM_NOTIFICATION_PAUSED",
                EventCodeNumber = 0x03,
                EventCodeId = 22003,
                EventSourceType = EventSourceType.SystemEvents
            };

        #endregion

        #region Unknown
        /// <summary>
        /// The only entry with source Other. Its EventCodeId, 99999, lies outside every base used
        /// above, so it shares no category's id range. Its EventCodeType is FAILED, so filtering on
        /// FAILED also returns this entry along with the item failure codes.
        /// </summary>
        public static readonly EventCode
            UNKNOWN_EVENT = new EventCode
            {
                EventCodeType = EventCodeType.FAILED,
                EventCodeName = "UNKNOWN_EVENT",
                EventCodeNumber = 0x02,
                EventCodeId = 99999,
                EventSourceType = EventSourceType.Other
            };

        #endregion

    }
}
