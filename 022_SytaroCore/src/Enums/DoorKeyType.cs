namespace Sytaro.Core.Enums
{
    /// <summary>
    /// Reordering the members would swap the numbers noted beside them.
    /// </summary>
    public enum DoorKeyType
    {
        BUNDLE, //0, default
        BLE_MESSAGE //1
    }
}
