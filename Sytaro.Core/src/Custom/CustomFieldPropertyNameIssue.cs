/*
 * Result of checking a custom field property name; None, at 0, means no issue.
 */
namespace Sytaro.Core.Custom
{
    public enum CustomFieldPropertyNameIssue
    {
        None,
        Empty,
        InvalidFormat,
        Duplicate
    }
}
