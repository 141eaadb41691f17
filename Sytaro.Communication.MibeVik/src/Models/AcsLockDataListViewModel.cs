/*
 * Holds a batch of lock data records alongside a separate total count.
 */
using System.Collections.Generic;

namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsLockDataListViewModel
    {
        public IEnumerable<AcsLockDataViewModel> LockDatas { get; set; }
        public int Total { get; set; }
    }
}
