/*
 * Stores a list of organization GUIDs on a claim as an indented JSON array in its Properties
 * dictionary, and reads that list back. It also converts OperatorRoleValue objects to and from
 * JSON. AddProperty_OrganizationGuids merges new GUIDs into the list that GetOrganizationGuids
 * returns, so both methods depend on the same property key and format. ContainsOrganizationGuids
 * reads that same list to test membership. The operator-role writer stores its JSON under a
 * property, while the reader parses the claim's Value.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace Sytaro.Security
{
    public static class ClaimHelper
    {
        /// <summary>
        /// Key in Claim.Properties that holds the GUID list. This is a public mutable field, so
        /// changing it at runtime hides any lists written under the old key.
        /// </summary>
        public static string ClaimOrganizationPropertyName = "OrganizationGuids";
        public static string ClaimOperatorRoleValuePropertyName = "OperatorRoleValue";

        #region OrganizationGuids property behandelen
        /// <summary>
        /// Changes the passed claim and returns that same instance. Stored GUIDs are kept and only
        /// new ones are appended: adding [B, C] to a stored [A, B] stores [A, B, C]. A null array
        /// leaves the property untouched.
        /// </summary>
        public static Claim AddProperty_OrganizationGuids (
            Claim claim, params Guid[] organizationGuids)
        {
            Claim localClaim = null; localClaim = claim;
            var objects = GetOrganizationGuids(localClaim);

            if (organizationGuids != null)
            {
                foreach (var organizationGuid in organizationGuids)
                {
                    if (!objects.Contains(organizationGuid)) objects.Add(organizationGuid);
                }
                localClaim.Properties.Remove(ClaimOrganizationPropertyName);
                localClaim.Properties[ClaimOrganizationPropertyName] =
                    JsonConvert.SerializeObject(objects, Formatting.Indented);
            }
            return localClaim;
        }

        //** One or All organizationGuid(s) must be in the claim.
        public static bool ContainsOrganizationGuids(Claim claim, params Guid[] organizationGuids)
        {
            // Every given GUID must be present. With a stored [A, B] and a request of [A, C], A
            // sets true, then C sets false and the loop stops. An empty argument, or a claim
            // without the property, gives false.
            bool result = false;

            if (claim.Properties != null && claim.Properties.ContainsKey(ClaimOrganizationPropertyName))
            {
                List<Guid> objects = new List<Guid>();
                objects = ClaimHelper.GetOrganizationGuids(claim);

                foreach (var organizationGuid in organizationGuids)
                {
                    if (!objects.Contains(organizationGuid)) { result = false; break; }
                    else
                        result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an empty list for a null claim or a missing property; otherwise returns the
        /// deserialized JSON array.
        /// </summary>
        public static List<Guid> GetOrganizationGuids(Claim claim)
        {
            Claim localClaim = claim; List<Guid> result = new List<Guid>();

            if (localClaim != null
                && localClaim.Properties != null
                && localClaim.Properties.ContainsKey(ClaimOrganizationPropertyName))
            {
                try { result = JsonConvert.DeserializeObject<List<Guid>>(localClaim.Properties[ClaimOrganizationPropertyName]); }
                catch (KeyNotFoundException) { }
            }
            return result;
        }
        #endregion

        #region OrganizationRoleValue Property behandelen
        /// <summary>
        /// Replaces any earlier value under the operator-role key with the object serialized as
        /// indented JSON.
        /// </summary>
        public static void AddProperty_OperatorRoleValue (
            this Claim claim, OperatorRoleValue operatorRoleValues)
        {
            claim.Properties.Remove(ClaimOperatorRoleValuePropertyName);
            claim.Properties.Add(
                ClaimOperatorRoleValuePropertyName,
                JsonConvert.SerializeObject(operatorRoleValues, Formatting.Indented));
        }

        /// <summary>
        /// Parses the claim's Value, not its Properties, as an OperatorRoleValue; a null Value
        /// gives null.
        /// </summary>
        public static OperatorRoleValue GetOperatorRoleValues(this Claim claim)
        {
            OperatorRoleValue result = null;

            if (claim.Value != null)
            {
                result = JsonConvert.DeserializeObject<OperatorRoleValue>(claim.Value);
            }
            return result;
        }

        #endregion

    }
}
