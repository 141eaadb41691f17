namespace Sytaro.Client.Entities
{
    public enum PropertyGroupType
    {
        /// <summary>
        /// Shared across multiple types
        ///     Maglock Button
        ///     Doors MX
        ///     Doors CX
        ///     Intrusion Devices
        /// </summary>
        SHARED,
        /// <summary>
        /// CX Controller (everything except SP Controllers -- includes sub peripherals)
        /// </summary>
        CX,
        /// <summary>
        /// Deadbolts in MX controller (mx-db-8/16/32)
        /// </summary>
        MX_DEADBOLT,
        /// <summary>
        /// Maglock/Button in MX controller (mx-bt-16/32)
        /// </summary>
        MX_BUTTON,
        /// <summary>
        /// None for no group filtering
        /// </summary>
        MX_NONE,
        /// <summary>
        /// The groups of door template settings, as the server sends them.
        /// </summary>
        OperationsBehavior,
        InteriorButtonBehavior,
        DeadboltBehavior,
        InteriorLEDBehavior,
        ExteriorLEDBehavior,
        SoundSettings,
        LightSettings
    }
}
