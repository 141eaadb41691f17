using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Represents information on where to back up local controller databases and optionally, the Server configuration during a task execution.
    /// </summary>
    public class ServerBackupSchedule : EntityBase
    {
        // The primary key - Links 1-1 with a System Schedule
        public int ServerBackupScheduleId { get; set; }

        // The schedule that this action schedule belongs to
        public int ScheduleId { get; set; }
        /// <summary>
        /// Schedule is virtual, so Entity Framework can lazy-load it; the backup settings apply
        /// when that schedule runs.
        /// </summary>
        public virtual SystemSchedule Schedule { get; set; }

        /// <summary>
        /// Path where backup folder should be created.
        /// </summary>
        public string FileFolderPath { get; set; }

        /// <summary>
        /// A value indicating whether to also obtain the server configuration when backing up devices. 
        /// </summary>
        public bool IncludeServerConfiguration { get; set; }
    }
}
