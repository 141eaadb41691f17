/*
 * Lists two USB device kinds, explicitly numbered zero and one.
 */
namespace TelnoRo
{
    public enum USBDeviceType
    {
        SytaroENR = 0,
        WaveLynxENR = 1
    }
}
