/*
 * Implements ISystemScheduleService by delegating each call to Channel from
 * OperatorUserClientBase, returning results unchanged and holding no state. Schedules and audit
 * pull schedule filters are read by integer id or by schedule type, and are saved or deleted. The
 * delete methods report their outcome as a bool from Channel, and nothing is thrown or caught in
 * this class.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{   
    /// <summary>
    /// These attributes name SystemSchedule, AuditPullScheduleFilter and AuditPullItemType as WCF
    /// service known types, which is the mechanism that lets the serializer recognise types not
    /// stated directly in operation signatures.
    /// </summary>
    [ServiceKnownType(typeof(SystemSchedule))]
    [ServiceKnownType(typeof(AuditPullScheduleFilter))]  
    [ServiceKnownType(typeof(AuditPullItemType))]
    
    public class SystemScheduleClient : OperatorUserClientBase<ISystemScheduleService>, ISystemScheduleService
    {
        public SystemScheduleClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public IEnumerable<SystemSchedule> GetAllSystemSchedules()
        {
            return Channel.GetAllSystemSchedules();
        }

        /// <summary>
        /// Filters for one schedule id, whereas GetAllAuditPullScheduleFilters takes no argument at
        /// all.
        /// </summary>
        public IEnumerable<AuditPullScheduleFilter> GetAuditPullScheduleFilters(int systemScheduleId)
        {
            return Channel.GetAuditPullScheduleFilters(systemScheduleId);
        }

        public IEnumerable<AuditPullScheduleFilter> GetAllAuditPullScheduleFilters()
        {
            return Channel.GetAllAuditPullScheduleFilters();
        }        

        public SystemSchedule GetSystemSchedule(int systemScheduleId)
        {
            return Channel.GetSystemSchedule(systemScheduleId);
        }

        /// <summary>
        /// The SystemScheduleType value from Sytaro.Core.Enums is passed through without
        /// conversion.
        /// </summary>
        public IEnumerable<SystemSchedule> GetSystemSchedulesByScheduleType(SystemScheduleType systemScheduleType)
        {
            return Channel.GetSystemSchedulesByScheduleType(systemScheduleType);
        }        

        public bool DeleteAuditPullScheduleFilter(int auditPullScheduleId)
        {
            return Channel.DeleteAuditPullScheduleFilter(auditPullScheduleId);
        }

        public bool RemoveSystemSchedule(int systemScheduleId)
        {
            return Channel.RemoveSystemSchedule(systemScheduleId);
        }

        public AuditPullScheduleFilter SaveAuditPullScheduleFilter(AuditPullScheduleFilter auditPullScheduleFilter)
        {
            return Channel.SaveAuditPullScheduleFilter(auditPullScheduleFilter);
        }

        public SystemSchedule UpdateSystemSchedule(SystemSchedule systemSchedule)
        {
            return Channel.UpdateSystemSchedule(systemSchedule);
        }
    }
}
