using System;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsUserCredentialViewModel
    {
        public byte[] CredentialId { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Should be identical to the door ids of the device (we strongly encourage against using any other door ids)
        /// and never empty (always contains at least one valid id). This collection is used to determine what locks the
        /// credential may unlock (the credential will have full OPEN rights over all doors listed here). Device operation
        /// relies on the contents of this collection.
        /// </summary>
        public int[] DoorIds { get; set; }

        /// <summary>
        /// While in theory should be identical to the door groups of the device, due to the isolated nature of the Switch Tech
        /// integration, this collection should only be a copy of/identical to the door groups handed to the switch tech API
        /// instead. That is to say that by setting the contents of this collection without notifying the the switch tech API,
        /// you can't modify the behaviour of any device. Note that the door groups the device is managing is controlled
        /// externally to ACSClient (the device manager), so you only need to worry about this when handling user updates
        /// where the door groups a user is a part of has already been updated externally (such as through a user syncing operation).
        /// </summary>
        public int[] DoorGroupIds { get; set; }
        /// <summary>
        /// Start of the window in which this credential is valid.
        /// </summary>
        public DateTime Activation { get; set; }
        public DateTime Deactivation { get; set; }

        /// <summary>
        /// Main credential data. SubCreds holds any further entries for the same credential.
        /// </summary>
        public AcsUserCredentialDataViewModel Cred { get; set; }
        public AcsUserCredentialDataViewModel[] SubCreds { get; set; }
    }
}
