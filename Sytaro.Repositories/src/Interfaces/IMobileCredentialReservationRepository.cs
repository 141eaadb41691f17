/*
 * Declares reservation operations on MobileCredentialReservation records through
 * IDataEventRepository. They cover lookup by credential id, mapping a byte-array crypto id to an
 * int credential id, and setting a list of byte-array ids. They also reserve or unreserve one
 * credential and remove duplicate reservations.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IMobileCredentialReservationRepository : IDataEventRepository<MobileCredentialReservation>
    {
        MobileCredentialReservation GetMobileCredentialReservationByCredentialId(int credId);
        int GetCredentialIdByCryptoCredentialId(byte[] cryptoCredentialIdBytes);
        void SetCredentialIds(List<byte[]> ids);
        MobileCredentialReservation ReserveCredential(int credId);
        void UnreserveCredential(int credId);
        void RemoveDuplicateCredentialReservations();
    }
}
