using Sytaro.Core.Enums;
using System.Security.Cryptography;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsUserCredentialDataViewModel
    {
        /// <summary>
        /// Actions this credential may trigger on the lock.
        /// </summary>
        public McAction[] McActions { get; set; }
        /// <summary>
        /// snowflakeflavor of credentialId
        /// </summary>
        public byte[] User { get; set; }

        /// <summary>
        /// related to access control. Currently maps to DoorGroupIds
        /// </summary>
        public byte[] Privs { get; set; }
        /// <summary>
        /// Access data kept alongside Privs in its raw form.
        /// </summary>
        public byte[] RawPrivs { get; set; }
    }
}
