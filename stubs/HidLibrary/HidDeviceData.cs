// Stand-in for HidLibrary's HidDeviceData (the HidLibrary package is not served): the result of
// one input report read.
namespace HidLibrary
{
    public class HidDeviceData
    {
        public enum ReadStatus
        {
            Success = 0,
            WaitTimedOut = 1,
            WaitFail = 2,
            NoDataRead = 3,
            ReadError = 4,
            NotConnected = 5
        }

        public HidDeviceData(ReadStatus status) : this(new byte[0], status)
        {
        }

        public HidDeviceData(byte[] data, ReadStatus status)
        {
            Data = data;
            Status = status;
        }

        /// <summary>
        /// The report as read, report id first.
        /// </summary>
        public byte[] Data { get; private set; }

        public ReadStatus Status { get; private set; }
    }
}
