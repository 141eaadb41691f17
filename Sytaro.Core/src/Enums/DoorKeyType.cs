/*
 * Door key kinds, Bundle or BLE, with their values noted inline.
 */
namespace Sytaro.Core.Enums
{
    public enum DoorKeyType
    {
        Bundle, //0, default
        BLE //1
    }
}
