using Sytaro.Core;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// One entry of an access profile, tying an encoded item to a time schedule and the door
    /// behaviour flags granted under it.
    /// </summary>
    public interface IAccessProfileItem
    {
        /// <summary>
        /// Access profile ID
        /// </summary>
        int AccessProfileId { get; set; }

        /// <summary>
        /// Encoded ID
        /// </summary>
        int EncodedId { get; set; }

        /// <summary>
        /// The corresponding Time Schedule id
        /// </summary>
        int TimeScheduleId { get; set; }

        /// <summary>
        /// FPI
        /// </summary>
        bool FirstPersonIn { get; set; }

        /// <summary>
        /// Toggle
        /// </summary>
        bool Toggle { get; set; }

        /// <summary>
        /// PassThrough
        /// </summary>
        bool PassThrough { get; set; }

        /// <summary>
        /// Lockdown
        /// </summary>
        bool Lockdown { get; set; }
    }
}
