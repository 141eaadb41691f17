/*
 * Lists firmware update outcomes numbered from 1, so SUCCESS is 1 and the enum default of 0
 * matches no member.
 */
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;


namespace Sytaro.LandeLin.ViewModels
{
    public enum FirmwareUpdateResultCodes
    {
        SUCCESS = 1,
        FIRMWARE_NOT_SUPPORTED = 2,
        WRONG_FIRMWARE_FOR_LEGACY_DEVICE = 3,
        WRONG_FIRMWARE_FOR_DEVICE = 4,
        SERVER_ERROR = 5
    }
}
