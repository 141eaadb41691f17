/*
 * Repository contract for OperatorMPD records, adding single-record lookups by com code and by
 * external id strings.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IOperatorMPDRepository : IDataRepository<OperatorMPD>
    {
        OperatorMPD GetByComCode(string comCode);
        OperatorMPD GetByExternalId(string externalId);
    }
}
