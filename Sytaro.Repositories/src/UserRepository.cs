/*
 * Provides user data access over a CommonModelContext and is exported as a single shared
 * IUserRepository. It overrides the entity hooks of its generic base and adds lookups by
 * organization, external id, email and id sets. Most public lookups come in two overloads: one
 * opens and disposes its own context, the other runs against a context the caller supplies and
 * keeps open. Queries other than GetRemovedEntities and GetEntitiesAsync skip users whose
 * DeleteFlag is set.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    /// <summary>
    /// With CreationPolicy.Shared, MEF hands one instance of this class to every importer in a
    /// container.
    /// </summary>
    [Export(typeof(IUserRepository)), PartCreationPolicy(CreationPolicy.Shared)]
    public class UserRepository : RemovableDataRepositoryEventBase<User, CommonModelContext>, IUserRepository
    {
        public UserRepository()
        {
            // Writes the class name to the console each time an instance is constructed.
            Console.WriteLine("UserRepository");
        }

        protected override User AddEntity(CommonModelContext entityContext, User entity)
        {
            return entityContext.Users.Add(entity);
        }

        /// <summary>
        /// Loads non-deleted users with their Organization and fills OrganizationName. A user with
        /// no organization takes the master organization's name and guid, if a master exists.
        /// </summary>
        protected override IEnumerable<User> GetEntities(CommonModelContext entityContext)
        {
            // Looked up once, before the loop, so each user without an organization reuses the
            // same row.
            var masterOrg = entityContext.Organizations.Where(e => e.IsMaster == true).FirstOrDefault();

            var query = entityContext.Users
                .Include(e => e.Organization)
                .Where(e => e.DeleteFlag == false)
                .Select(e => e);

            List<User> retVal = new List<User>();
            // Enumerating the query runs it, and the list is returned fully built, so nothing
            // reads from the context after this method returns.
            foreach (var user in query)
            {
                if (user.Organization != null)
                    user.OrganizationName = user.Organization.Name;
                else if (masterOrg != null)
                {
                    user.OrganizationName = masterOrg.Name;
                    user.OrganizationGuid = masterOrg.OrganizationGuid;
                }

                retVal.Add(user);
            }

            return retVal;
        }

        protected override IEnumerable<User> GetRemovedEntities(CommonModelContext entityContext)
        {
            // Returned as an unexecuted query, so it runs only when enumerated, which needs
            // entityContext to still be open then.
            return entityContext.Users.Where(e => e.DeleteFlag == true);
        }

        protected override async Task<IEnumerable<User>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // Returns every user regardless of DeleteFlag and leaves OrganizationName unset.
            return await entityContext.Users.Select(e => e).ToListAsync();
        }

        public IEnumerable<User> GetEntitiesFiltered(Guid[] organizationGuidFilter)
        {
            // Each self-contained overload creates a context and disposes it on return; results
            // are materialized first, so they stay usable afterwards.
            using (var context = new CommonModelContext())
            {
                return GetEntitiesFiltered(context, organizationGuidFilter);
            }
        }

        public IEnumerable<User> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter)
        {
            var query = entityContext.Users
                .Where(d => d.DeleteFlag == false)
                .Select(e => e);

            var retval = query.ToList();
            // A null filter keeps all non-deleted users. Otherwise the filtering happens in
            // memory: with filter {G1}, a user in G1 or with ShareWithChildrenOrgs set stays, and
            // an empty array keeps only sharing users.
            if (organizationGuidFilter != null)
                retval = retval.Where(d => d.ShareWithChildrenOrgs || organizationGuidFilter.Contains(d.OrganizationGuid)).ToList();
            return retval;
        }

        protected override User GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.Users.Where(e => e.UserId == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns the stored row with the same UserId, or null if there is none; the values on
        /// entity are not copied onto it here.
        /// </summary>
        protected override User UpdateEntity(CommonModelContext entityContext, User entity)
        {
            IQueryable<User> userById = entityContext.Users.Where(e => e.UserId == entity.UserId);
            return userById.FirstOrDefault();
        }

        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair()
        {
            using (var context = new CommonModelContext())
            {
                return GetAsKeyValuePair(context);
            }
        }

        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair(CommonModelContext entityContext)
        {
            // The second OrderBy sets the ordering, so rows come back sorted by LastName.
            var users = entityContext.Set<User>().Where(x => x.DeleteFlag == false).OrderBy(t => t.FirstName).OrderBy(t => t.LastName);
            // The anonymous projection fetches only four columns. ToList then switches to memory
            // so GetName, which SQL cannot run, builds each Value.
            return users.Select(t =>
                new
                {
                    t.UserId,
                    t.FirstName,
                    t.LastName,
                    t.UserName
                }).ToList().Select(t =>
                        new SimpleKeyValuePair
                        {
                            Key = t.UserId,
                            Value = GetName(t)
                        }
                    ).ToList();
        }

        /// <summary>
        /// Joins the non-empty first and last names with spaces and appends the user name in
        /// parentheses. For example, "Ann", null, "ann1" gives "Ann (ann1)", and all-empty parts
        /// give "".
        /// </summary>
        private String GetName(dynamic user)
        {
            var nameParts = new List<string>();
            nameParts.Add(user.FirstName);
            nameParts.Add(user.LastName);
            var fullName = nameParts.Where(x => !String.IsNullOrEmpty(x)).ToList();

            if (!String.IsNullOrEmpty(user.UserName))
                fullName.Add(String.Format("({0})", user.UserName));

            return String.Join(" ", fullName);
        }

        public User GetUserByExternalId(string externalId)
        {
            using (var context = new CommonModelContext())
            {
                return GetUserByExternalId(context, externalId);
            }
        }

        public User GetUserByExternalId(CommonModelContext entityContext, string externalId)
        {
            return entityContext.Users.Where(e => e.ExternalId == externalId && !e.DeleteFlag).FirstOrDefault();
        }

        public User GetUserByEmail(string email)
        {
            using (var context = new CommonModelContext())
            {
                return GetUserByEmail(context, email);
            }
        }

        public User GetUserByEmail(CommonModelContext entityContext, string email)
        {
            // A null or empty email returns null without querying.
            if (string.IsNullOrEmpty(email)) return null;

            return entityContext.Users
                .Where(e => e.Email.ToLower() == email.ToLower() && !e.DeleteFlag).FirstOrDefault();
        }

        public Dictionary<int, User> GetUsersByIds(IEnumerable<int> userIds)
        {
            using (var context = new CommonModelContext())
            {
                return GetUsersByIds(context, userIds);
            }
        }

        public Dictionary<int, User> GetUsersByIds(CommonModelContext entityContext, IEnumerable<int> userIds)
        {
            // A null or empty id set returns an empty dictionary without touching the database.
            if (userIds == null || !userIds.Any())
                return new Dictionary<int, User>();

            // Copying to a list lets Contains become a single IN query. Ids that are missing or
            // belong to deleted users are simply absent from the result.
            var userIdList = userIds.ToList();

            return entityContext.Users
                .Where(u => userIdList.Contains(u.UserId) && !u.DeleteFlag)
                .ToDictionary(u => u.UserId, u => u);
        }


        /// <summary>
        /// These explicit interface members route IRemovableDataRepository calls to the inherited
        /// implementations, with both Delete overloads bound to the base class versions.
        /// </summary>
        User IRemovableDataRepository<User>.Add(User entity) => Add(entity);

        void IRemovableDataRepository<User>.Remove(User entity) => this.Remove(entity);

        void IRemovableDataRepository<User>.Remove(int id) => this.Remove(id);

        void IRemovableDataRepository<User>.RemoveMany(IEnumerable<int> ids) => RemoveMany(ids);

        void IRemovableDataRepository<User>.Delete(User entity) => base.Delete(entity);

        void IRemovableDataRepository<User>.Delete(int id) => base.Delete(id);

        User IRemovableDataRepository<User>.Update(User entity) => Update(entity);
    }
}
