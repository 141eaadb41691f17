namespace Sytaro.Communication.Common.Helpers
{
    /// <summary>
    /// Signal strength of a BLE device as a percentage.
    /// </summary>
    public static class BluetoothHelper
    {
        /// <summary>
        /// Linear between -100 dBm (0 %) and -50 dBm (100 %), clamped to that range: -75 dBm gives
        /// 50 %.
        /// </summary>
        public static int GetRssiPercent(int rssi)
        {
            if (rssi <= -100)
                return 0;
            if (rssi >= -50)
                return 100;
            return 2 * (rssi + 100);
        }
    }
}
