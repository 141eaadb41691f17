/*
 * Checks custom field property names for emptiness, identifier format and case-insensitive
 * duplicates among sibling definitions. GetIssue judges one definition against a sibling list.
 * TryValidateDefinitions runs GetIssue over every non-null definition and stops at the first
 * problem, reporting both the issue and the definition that caused it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sytaro.Core.Contracts;

namespace Sytaro.Core.Custom
{
    /// <summary>
    /// Rules shared by definition save, JSON key rename, and overflow row create/update.
    /// </summary>
    public static class CustomFieldPropertyNameValidator
    {
        /// <summary>
        /// Identifier rule: the first character is a letter or underscore, and the rest are
        /// letters, digits or underscores; "_x1" passes, while "2nd" and "a-b" fail.
        /// </summary>
        private static readonly Regex ValidCodeName = new Regex(@"^[a-zA-Z_][a-zA-Z0-9_]*$", RegexOptions.Compiled);

        /// <summary>True when the name is non-empty and uses ^[a-zA-Z_][a-zA-Z0-9_]*$ (info/folderNameValidChars aligned).</summary>
        public static bool IsValidFormat(string propertyName)
        {
            return !string.IsNullOrEmpty(propertyName) && ValidCodeName.IsMatch(propertyName);
        }

        /// <summary>
        /// Validates the full explicit-definition list (any stored type). Null entries skipped.
        /// </summary>
        public static CustomFieldPropertyNameIssue GetIssue(ICustomFieldDefinition self, IEnumerable<ICustomFieldDefinition> siblings)
        {
            if (self == null)
            {
                return CustomFieldPropertyNameIssue.None;
            }

            if (string.IsNullOrWhiteSpace(self.PropertyName))
            {
                return CustomFieldPropertyNameIssue.Empty;
            }

            // The format and duplicate checks both use the trimmed name, so " Badge " is checked
            // as "Badge".
            var trimmed = self.PropertyName.Trim();
            if (!IsValidFormat(trimmed))
            {
                return CustomFieldPropertyNameIssue.InvalidFormat;
            }

            // Siblings that share self's Id, including self, are skipped. Names are compared
            // trimmed and ignoring case, so "badge" and " Badge" collide.
            if (siblings != null && siblings.Any(s => s != null && s.Id != self.Id
                && !string.IsNullOrWhiteSpace(s.PropertyName)
                && string.Equals(s.PropertyName.Trim(), trimmed, System.StringComparison.OrdinalIgnoreCase)))
            {
                return CustomFieldPropertyNameIssue.Duplicate;
            }

            return CustomFieldPropertyNameIssue.None;
        }

        public static bool TryValidateDefinitions(IEnumerable<ICustomFieldDefinition> definitions, out CustomFieldPropertyNameIssue issue, out ICustomFieldDefinition failingDefinition)
        {
            issue = CustomFieldPropertyNameIssue.None;
            failingDefinition = null;

            if (definitions == null)
            {
                return true;
            }

            // Nulls are dropped and the sequence is materialized once, so each GetIssue call
            // reuses the same list; the cost grows with the square of the number of definitions.
            var list = definitions.Where(d => d != null).ToList();
            foreach (var d in list)
            {
                var i = GetIssue(d, list);
                if (i != CustomFieldPropertyNameIssue.None)
                {
                    issue = i;
                    failingDefinition = d;
                    return false;
                }
            }

            return true;
        }
    }
}
