/*
 * Returns true when an audit source display name is exactly "Action" or starts with "Action:".
 * Both checks are case-sensitive, and a null or empty name gives false.
 */
using System;

namespace Sytaro.Core.Audit
{
    public static class AuditSourceDisplayNames
    {
        private const string SystemActionSlug = "Action";

        public static bool IsNotificationDeviceAction(string sourceUserDisplayName)
        {
            if (string.IsNullOrEmpty(sourceUserDisplayName))
            {
                return false;
            }

            if (sourceUserDisplayName.Equals(SystemActionSlug, StringComparison.Ordinal))
            {
                return true;
            }

            return sourceUserDisplayName.StartsWith(SystemActionSlug + ":", StringComparison.Ordinal);
        }
    }
}
