/*
 * Two McIssue values count as equal when their ShortDetail texts match, whatever their other
 * fields hold.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Managers
{
    internal class DistinctMcIssueComparer : IEqualityComparer<McIssue>
    {
        public bool Equals(McIssue x, McIssue y)
        {
            return x.ShortDetail == y.ShortDetail;
        }

        public int GetHashCode(McIssue obj)
        {
            // Hashing the same field keeps equal issues in one bucket.
            return obj.ShortDetail.GetHashCode();
        }
    }
}
