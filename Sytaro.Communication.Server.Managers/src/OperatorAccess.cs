using Sytaro.Business.Entities;
using Sytaro.Security.Identity;
using System.Collections.Generic;

namespace Sytaro.Communication.Server.Managers
{
    /// <summary>
    /// What the operator behind a mobile programming device may reach: the operator, the
    /// organizations assigned to them and the claim types of their roles.
    /// </summary>
    public class OperatorAccess
    {
        public OperatorUser OperatorUser { get; set; }
        public List<Organization> Organizations { get; } = new List<Organization>();
        public List<string> ClaimTypes { get; } = new List<string>();
    }
}
