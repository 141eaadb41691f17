using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "DeliverySchedule" data
    /// </summary>
    public interface IDeliveryScheduleRepository : IRemovableDataEventRepository<DeliverySchedule>
    {
        /// <summary>
        /// Gives all delivery schedules. GetDeliverySchedule gives one by its id.
        /// </summary>
        IEnumerable<DeliverySchedule> GetDeliverySchedules();
        DeliverySchedule GetDeliverySchedule(int deliveryScheduleId);
    }
}
