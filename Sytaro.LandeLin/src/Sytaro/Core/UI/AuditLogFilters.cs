using Sytaro.Client.Entities;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// Filters applied to audit log lists.
    /// </summary>
    public static class AuditLogFilters
    {
        /// <summary>
        /// Keeps every entry; an entry dated after the server recorded it (a device clock running ahead) is
        /// given the server's time instead.
        /// </summary>
        public static bool TransformFutureDates(AuditLog auditLog)
        {
            if (auditLog.CreatedDateTime != default && auditLog.EventDateTime > auditLog.CreatedDateTime)
            {
                auditLog.EventDateTime = auditLog.CreatedDateTime;
            }

            return true;
        }
    }
}
