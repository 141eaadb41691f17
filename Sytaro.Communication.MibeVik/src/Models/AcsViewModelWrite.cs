/*
 * Settings sent when configuring the system: a name, an integrator id, online forcing, a
 * revalidation interval in hours, a key as bytes and a system type.
 */
using System;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsViewModelWrite
    {
        /// <summary>
        /// Declared as a public field rather than a property, and set to ON_PREM unless assigned.
        /// </summary>
        public AccessControlSystemType AccessControlSystemType = AccessControlSystemType.ON_PREM;

        public string Name { get; set; }

        public Guid? IntegratorId { get; set; }

        public bool ForceOnline { get; set; }
        public int McRevalidationIntervalHours { get; set; }
        public byte[] McKey { get; set; }

        /// <summary>
        /// Unused
        /// </summary>
        public string AcsVersion { get; set; } = "";
    }
}
