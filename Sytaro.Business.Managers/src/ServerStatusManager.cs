/*
 * Answers WCF status requests with the server status type and a message built from the stored
 * exception, both held in static members that GetServerStatus reads.
 */
using Sytaro.Core.Enums;
using System;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Sytaro.Business.Contracts.ServiceContracts;

namespace Sytaro.Business.Managers
{
    [Export(typeof(IServerStatusService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall,
        ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
    public class ServerStatusManager : ManagerBase, IServerStatusService
    {
        /// <summary>
        /// Static because PerCall gives each request a new instance, so instance fields would not
        /// carry a value between calls.
        /// </summary>
        public static ServerStatusType ServerStatusType;
        public ServerStatusManager() 
        {
        }
        public static Exception Exception { get; set; }

        public ServerStatus GetServerStatus()
        {
            return new ServerStatus
            {
                ServerStatusType = ServerStatusType,
                ExceptionMessage = getExceptionMessage(Exception)
            };
        }

        /// <summary>
        /// Joins the message with that of the first inner exception only: outer "A" with inner "B"
        /// gives "A\nB". A null exception yields an empty string.
        /// </summary>
        private string getExceptionMessage(Exception e)
        {
            string result = "";
            if (e != null)
            {
                result = e.Message;
                if (e.InnerException != null)
                {
                    result = result + "\n" + e.InnerException.Message;
                }
            }
            return result;
        }
    }
}
