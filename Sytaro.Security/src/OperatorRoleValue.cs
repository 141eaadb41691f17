/*
 * Operator role data with an id, names and owning organization, carried in claims as JSON.
 */
using System;
using System.Runtime.CompilerServices;

namespace Sytaro.Security
{
    public class OperatorRoleValue
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string CodeName { get; set; }
        public Guid OrganizationGuid { get; set; } 
    }
}
