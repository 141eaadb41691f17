using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Security.Claims;
using System.Threading;

namespace Sytaro.Security
{
    /// <summary>
    /// The permission behind [ClaimPermission] and behind the CheckAccess calls of the managers.
    /// A demand asks SytaroClaimsAuthorizationManager about the current thread principal, with one
    /// resource claim and one action claim; the organization GUIDs ride on the resource claim
    /// (ClaimHelper.AddProperty_OrganizationGuids). A refused demand throws SecurityException.
    /// </summary>
    [Serializable]
    public class ClaimPermission : IPermission
    {
        private const string DefaultResourceType = "http://application/claims/authorization/resource";
        private const string DefaultOperationType = "http://application/claims/authorization/action";

        /// <summary>
        /// Stacked attributes on one method are joined by Union, so one permission may hold several
        /// demands; every one of them must pass.
        /// </summary>
        private List<ClaimDemand> _demands = new List<ClaimDemand>();

        public ClaimPermission(string resourceType, string resource, string operationType, string operation, params Guid[] organizationGuids)
        {
            _demands.Add(new ClaimDemand(resourceType, resource, operationType, operation, organizationGuids ?? new Guid[0]));
        }

        private ClaimPermission(IEnumerable<ClaimDemand> demands)
        {
            _demands.AddRange(demands);
        }

        /// <summary>
        /// Demands the resource and operation, with the same claim types as ClaimPermissionAttribute.
        /// </summary>
        public static void CheckAccess(string resource, string operation, params Guid[] organizationGuids)
        {
            new ClaimPermission(DefaultResourceType, resource, DefaultOperationType, operation, organizationGuids).Demand();
        }

        public void Demand()
        {
            var principal = Thread.CurrentPrincipal as ClaimsPrincipal;
            var authorizationManager = new SytaroClaimsAuthorizationManager();

            foreach (var demand in _demands)
            {
                if (principal == null)
                {
                    throw new SecurityException($"Access denied to {demand.Resource}/{demand.Operation}: the thread has no claims principal.");
                }

                var resourceClaim = ClaimHelper.AddProperty_OrganizationGuids(new Claim(demand.ResourceType, demand.Resource), demand.OrganizationGuids);
                var context = new AuthorizationContext(principal,
                    new Collection<Claim> { resourceClaim },
                    new Collection<Claim> { new Claim(demand.OperationType, demand.Operation) });

                if (!authorizationManager.CheckAccess(context))
                {
                    throw new SecurityException($"Access denied to {demand.Resource}/{demand.Operation}.");
                }
            }
        }

        public IPermission Copy()
        {
            return new ClaimPermission(_demands);
        }

        public IPermission Intersect(IPermission target)
        {
            var other = target as ClaimPermission;
            if (other == null)
            {
                return null;
            }
            var common = _demands.Where(x => other._demands.Contains(x)).ToList();
            return common.Count == 0 ? null : new ClaimPermission(common);
        }

        public bool IsSubsetOf(IPermission target)
        {
            var other = target as ClaimPermission;
            return other != null && _demands.All(x => other._demands.Contains(x));
        }

        public IPermission Union(IPermission target)
        {
            var other = target as ClaimPermission;
            if (other == null)
            {
                return Copy();
            }
            return new ClaimPermission(_demands.Union(other._demands));
        }

        public SecurityElement ToXml()
        {
            var element = new SecurityElement("IPermission");
            element.AddAttribute("class", GetType().AssemblyQualifiedName.Replace('"', '\''));
            element.AddAttribute("version", "1");
            foreach (var demand in _demands)
            {
                var child = new SecurityElement("Demand");
                child.AddAttribute("ResourceType", SecurityElement.Escape(demand.ResourceType));
                child.AddAttribute("Resource", SecurityElement.Escape(demand.Resource));
                child.AddAttribute("OperationType", SecurityElement.Escape(demand.OperationType));
                child.AddAttribute("Operation", SecurityElement.Escape(demand.Operation));
                child.AddAttribute("OrganizationGuids", string.Join(";", demand.OrganizationGuids));
                element.AddChild(child);
            }
            return element;
        }

        public void FromXml(SecurityElement element)
        {
            _demands = new List<ClaimDemand>();
            foreach (SecurityElement child in element.Children ?? new System.Collections.ArrayList())
            {
                _demands.Add(new ClaimDemand(
                    child.Attribute("ResourceType"),
                    child.Attribute("Resource"),
                    child.Attribute("OperationType"),
                    child.Attribute("Operation"),
                    (child.Attribute("OrganizationGuids") ?? string.Empty)
                        .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(Guid.Parse)
                        .ToArray()));
            }
        }

        [Serializable]
        private sealed class ClaimDemand : IEquatable<ClaimDemand>
        {
            public ClaimDemand(string resourceType, string resource, string operationType, string operation, Guid[] organizationGuids)
            {
                ResourceType = resourceType;
                Resource = resource;
                OperationType = operationType;
                Operation = operation;
                OrganizationGuids = organizationGuids;
            }

            public string ResourceType { get; }
            public string Resource { get; }
            public string OperationType { get; }
            public string Operation { get; }
            public Guid[] OrganizationGuids { get; }

            public bool Equals(ClaimDemand other)
            {
                return other != null && ResourceType == other.ResourceType && Resource == other.Resource
                    && OperationType == other.OperationType && Operation == other.Operation
                    && OrganizationGuids.OrderBy(x => x).SequenceEqual(other.OrganizationGuids.OrderBy(x => x));
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ClaimDemand);
            }

            public override int GetHashCode()
            {
                return (Resource ?? string.Empty).GetHashCode() ^ (Operation ?? string.Empty).GetHashCode();
            }
        }
    }
}
