namespace TelnoRo
{
    public class Constants
    {
        /// <summary>
        /// Command bytes sent to the reader; values are fixed by the reader protocol and must not
        /// change.
        /// </summary>
        public static byte CMD_CLEAR_DATA = 0x32; // 50 Clears the user card memory
        public static byte CMD_GET_DATA = 0x33;   // 51 Reads from the user card memory
        public static byte CMD_PUT_DATA = 0x34;   // 52 Writes to the user card memory
        public static byte CMD_RDR_STATE = 0x40;  // 64 Returns the current state of the reader i.e. card present, BLE not connected etc.
        public static byte CMD_CARD_READ_CLEAR = 0xCC;  // 204
        public static byte DATA_PACKET = 0x3A;    // 58 Used as a parameter for all commands as a way of distinguising the a data format command
        public static byte RSP_MESSAGE = 0x5C;    // 92 receive from clib

        // Simple Return Values
        public static byte VAL_SUCCESS = 0x00;   // Read or write successful
        public static byte VAL_FAILED = 0x01;    // Bool read or write unsuccessful
        public static byte VAL_TIMEOUT = 0x02;   // Comms within the area has timed out, if get this one then probably missed some commands
        public static byte VAL_CARD_NOT_FOUND = 0x03;   // Returned in the applet select stage if the master key isnt found
        public static byte VAL_APP_NOT_FOUND = 0x04;   // NFC applet not found
        public static byte VAL_AUTH_ERROR = 0x05;    // Master key found but failed authentication
        public static byte VAL_OUT_OF_RANGE = 0x06;    // Success to clear all memory but something went wrong getting the card UID or managing keytable
        public static byte VAL_INVALID_DATA = 0x07;    // Returned on communications with an invalid or empty id
    }
}
