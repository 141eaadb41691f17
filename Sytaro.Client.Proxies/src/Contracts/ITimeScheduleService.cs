using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ITimeScheduleService : IServiceContract
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        TimeSchedule GetTimeSchedule(int timescheduleId);

        [OperationContract]
        IEnumerable<TimeSchedule> GetTimeSchedules(bool includeRemoved);

        [OperationContract]
        IEnumerable<TimeSchedule> GetTimeSchedulesWithIntervals();

        [OperationContract]
        TimeSchedule UpdateTimeSchedule(TimeSchedule timeSchedule);

        [OperationContract]
        void RemoveTimeSchedule(int timeScheduleId);

        [OperationContract]
        IEnumerable<TimeInterval> GetAllTimeIntervals();

        [OperationContract]
        bool DeleteTimeInterval(int timeInterval);

        [OperationContract]
        TimeInterval UpdateTimeInterval(TimeInterval timeInterval);

        [OperationContract]
        IEnumerable<TimeSchedule> GetAvailableTimeSchedules();
    }
}
