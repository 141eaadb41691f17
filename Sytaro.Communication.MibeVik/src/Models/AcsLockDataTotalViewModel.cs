/*
 * Carries only a total count from lock data queries and deletions.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsLockDataTotalViewModel
    {
        public int Total { get; set; }
    }
}
