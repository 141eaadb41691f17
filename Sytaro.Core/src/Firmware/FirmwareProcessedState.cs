/*
 * Three end states for processed firmware: created, updated or invalid.
 */
namespace Sytaro.Core.Firmware
{
    public enum FirmwareProcessedState
    {
        FIRMWARE_CREATED,
        FIRMWARE_UPDATED,
        FIRMWARE_INVALID
    }
}
