/*
 * Adds two things to the Controller repository: a lookup by controller Guid, and a call that
 * clears a controller's assigned doors, which is also offered with a caller-supplied
 * CommonModelContext.
 */
using System;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IControllerRepository : IDataRepository<Controller>
    {
        Controller GetByControllerGuid(Guid controllerGuid);
        void ClearAllAssignedDoors(int controllerId);
        void ClearAllAssignedDoors(CommonModelContext entityContext, int controllerId);
    }
}
