using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ITimeScheduleService
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        TimeSchedule GetTimeSchedule(int timescheduleId);

        [OperationContract]
        TimeSchedule GetTimeScheduleByExternalId(string externalId);

        [OperationContract]
        IEnumerable<TimeSchedule> GetTimeSchedules(bool includeRemoved);

        [OperationContract]
        IEnumerable<TimeSchedule> GetTimeSchedulesWithIntervals();

        [OperationContract]
        IEnumerable<TimeSchedule> GetAvailableTimeSchedules();

        [OperationContract]
        IList<TimeSchedule> GetAllTimeSchedulesSearch(IList<Guid> orgGuids, string anySearch, bool includeDeleted = false, int skip = 0, int take = -1);

        /// <summary>
        /// Server side only: GetAllTimeSchedulesSearch with each schedule turned into a T.
        /// </summary>
        IList<T> GetAllTimeSchedulesSearchTransform<T>(Func<TimeSchedule, T> transform, IList<Guid> orgGuids, string anySearch = "", bool includeDeleted = false, int skip = 0, int take = -1);

        [OperationContract]
        TimeSchedule UpdateTimeSchedule(TimeSchedule timeSchedule);

        [OperationContract]
        void RemoveTimeSchedule(int timeScheduleId);

        [OperationContract]
        IEnumerable<TimeInterval> GetAllTimeIntervals();

        [OperationContract]
        TimeInterval UpdateTimeInterval(TimeInterval timeInterval);

        [OperationContract]
        bool DeleteTimeInterval(int timeInterval);

        [OperationContract]
        long GetLastTimeScheduleUpdateTimestamp();
    }
}
