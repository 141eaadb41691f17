/*
 * Forwards time schedule and time interval operations to the inherited ITimeScheduleService
 * Channel. The constructor passes the binding, address and token provider to the base. Each method
 * returns the service's result unchanged.
 */
using System.Collections.Generic;
using System.ServiceModel.Channels;
using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;

namespace Sytaro.Client.Proxies
{
	public class TimeScheduleClient : OperatorUserClientBase<Client.Contracts.ITimeScheduleService>,
		Client.Contracts.ITimeScheduleService
	{
        #region Constructor

        public TimeScheduleClient
			(Binding binding, System.ServiceModel.EndpointAddress address, ISecurityTokenProvider securityTokenProvider) : base
			(
				binding, address, securityTokenProvider
			)
		{
		}

		#endregion

		#region ITimeScheduleService Members

		public string Ping()
		{
			return Channel.Ping();
		}

		public TimeSchedule GetTimeSchedule(int timescheduleId)
		{
			return Channel.GetTimeSchedule(timescheduleId);
		}

		/// <summary>
		/// includeRemoved is passed through, so the service decides whether removed schedules are
		/// included.
		/// </summary>
		public IEnumerable<TimeSchedule> GetTimeSchedules(bool includeRemoved)
		{
			return Channel.GetTimeSchedules(includeRemoved);
		}

		public IEnumerable<TimeSchedule> GetTimeSchedulesWithIntervals()
		{
			return Channel.GetTimeSchedulesWithIntervals();
		}

        public TimeSchedule UpdateTimeSchedule(TimeSchedule timeSchedule)
        {
            return Channel.UpdateTimeSchedule(timeSchedule);
        }

        public void RemoveTimeSchedule(int timeScheduleId)
        {
			Channel.RemoveTimeSchedule(timeScheduleId);
        }

        public IEnumerable<TimeInterval> GetAllTimeIntervals()
        {
			return Channel.GetAllTimeIntervals();
        }

        /// <summary>
        /// The bool comes straight from the service, and this proxy neither checks it nor throws on
        /// false.
        /// </summary>
        public bool DeleteTimeInterval(int timeInterval)
        {
			return Channel.DeleteTimeInterval(timeInterval);
        }

		public TimeInterval UpdateTimeInterval(TimeInterval timeInterval)
        {
			return Channel.UpdateTimeInterval(timeInterval);
        }

        /// <summary>
        /// There are no arguments, so the service applies whatever rule decides availability.
        /// </summary>
        public IEnumerable<TimeSchedule> GetAvailableTimeSchedules()
        {
            return Channel.GetAvailableTimeSchedules();
        }

		#endregion
	}
}
