/*
 * Serves user records under api/user to authorized callers: a list, a fetch by numeric or external
 * id, a create, and an update or removal by either key. Each action logs its call, makes its own
 * UserManager, and converts between request or response bodies and User entities with ToEntity and
 * ToResponse. Creation and updates both end in UserManager.UpdateUser. A create is accepted only
 * with a non-null body, a UserId of 0 and an unused ExternalId. Bad input returns 400 and a null
 * lookup returns 404, most with a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Communication.Logging;
using Sytaro.Core.Exceptions;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using Swashbuckle.Swagger.Annotations;

namespace Sytaro.QuaviVia.WebAPI.Controllers
{
    [Authorize]
    [RoutePrefix("api/user")]
    public class UserController : ApiController, ILoggable
    {
        [HttpGet]
        [Route("getusers")]
        [SwaggerOperation("GetUsers", Tags = new string[] { "User" })]
        [ResponseType(typeof(IEnumerable<UserResponse>))]
        public IHttpActionResult GetUsers()
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: GetUsers"));

            UserManager userManager = new UserManager();
            User[] entities = userManager.GetAllUsers();
            // Users with DeleteFlag set are left out, so a store holding only deleted users also
            // yields an empty array. The query is deferred and runs when the reply is serialized.
            if (entities.Any())
            {
                return Ok(
                    from x in entities
                    where !x.DeleteFlag
                    select x.ToResponse());
            }
            else
            {
                return Ok(new List<UserResponse>());
            }
        }

        [HttpGet()]
        [Route("getuser/{id:int}")]
        [SwaggerOperation("GetUser", Tags = new string[] { "User" })]
        [ResponseType(typeof(UserResponse))]
        public IHttpActionResult GetUser(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: GetUser - {id}"));

            UserManager userManager = new UserManager();
            // There is no DeleteFlag check here, so a deleted user is still returned by id, unlike
            // in the list.
            User user = userManager.GetUser(id);

            // A null user from the manager is reported as not found.
            if (user == null)
            {
                return Content(HttpStatusCode.NotFound, $"A user with id {id} was not found");
            }

            return Ok(user.ToResponse());
        }

        /// <summary>
        /// The route's {externalid} binds to the externalId parameter because Web API matches route
        /// value names without regard to case.
        /// </summary>
        [HttpGet()]
        [Route("getuserbyexternalid/{externalid}")]
        [SwaggerOperation("GetUserByExternalId", Tags = new string[] { "User" })]
        [ResponseType(typeof(UserResponse))]
        public IHttpActionResult GetUserByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: GetUserByExternalId - {externalId}"));

            UserManager userManager = new UserManager();
            // A null result and a NotFoundException from the manager both give a bare 404 with no
            // message.
            try
            {
                User entity = userManager.GetUserByExternalId(externalId);
                if (entity == null) return NotFound();
                return Ok(entity.ToResponse());
            }
            catch(NotFoundException)
            {
                return NotFound();
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        [HttpPost]
        [Route("createuser")]
        [SwaggerOperation("CreateUser", Tags = new string[] { "User" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(UserResponse))]
        public IHttpActionResult CreateUser([FromBody] UserRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: CreateUser"));

            if (value == null) return Content(HttpStatusCode.BadRequest, "Input value could not be converted to a user request");

            UserManager userManager = new UserManager();
            // The entity is built before validation, so the conversion also runs for requests that
            // are then rejected.
            User entity = value.ToEntity();

            // Check to see if a user exists with a matching ExternalId
            bool externalIdInUse = userManager
                .GetAllUsers().Where(x => x.ExternalId == value.ExternalId)
                    .Any();

            // The scan above checks every stored user, deleted ones included, by exact ordinal
            // match. A request ExternalId "E1" is rejected if a deleted user holds "E1" but
            // accepted if a user holds "e1". A null ExternalId matches any user whose ExternalId
            // is null.
            if (externalIdInUse)
            {
                return Content(HttpStatusCode.BadRequest, "A unique ExternalId is required for users added via API ");
            }

            // A new user should have a user id of 0
            if (value.UserId != 0)
            {
                // This is reached only after the external id check passes, so a request that fails
                // both checks gets the external id message.
                return Content(HttpStatusCode.BadRequest, "A new user must have a user id of 0. Use UserUpdate method for updates.");
            }

            // Creation uses the same UpdateUser call as updates, and this path runs only with a
            // UserId of 0.
            User result = userManager.UpdateUser(entity);
            return Ok(result.ToResponse());
        }

        [HttpPut]
        [Route("updateuser/{id:int}")]
        [SwaggerOperation("UpdateUser", Tags = new string[] { "User" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(UserResponse))]
        public IHttpActionResult UpdateUser(int id, [FromBody] UserRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: UpdateUser - {id}"));

            // Check to see if the id is 0
            if (id == 0)
            {
                // The id is checked before the body, so PUT updateuser/0 gets this 400 even when
                // no body is sent.
                return Content(HttpStatusCode.BadRequest, "The id must be a non-zero value corresponding to the user id of the door being updated");
            }

            if (value == null) return Content(HttpStatusCode.BadRequest, "Input value could not be converted to a user request");

            // Check to see if the id match up
            if (id != value.UserId)
            {
                // For example, PUT updateuser/12 with a body UserId of 13 is rejected here, before
                // any lookup.
                return Content(HttpStatusCode.BadRequest, "The id should match the UserRequest User id of the User being updated");
            }

            UserManager userManager = new UserManager();
            User user = userManager.GetUser(id);
            if (user == null)
            {
                return Content(HttpStatusCode.NotFound, $"A user with id {id} was not found");
            }

            // The stored user is passed to ToEntity along with the request, and the entity that
            // UpdateUser returns is the one sent back.
            User entity = userManager.UpdateUser(value.ToEntity(user));
            return Ok(entity.ToResponse());
        }

        [HttpPut]
        [Route("updateuserbyexternalid/{externalid}")]
        [SwaggerOperation("UpdateUserByExternalId", Tags = new string[] { "User" })]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(UserResponse))]
        public IHttpActionResult UpdateUserByExternalId(string externalId, [FromBody] UserRequest value)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: UpdateUserByExternalId - {externalId}"));

            // Check to see if the id is emptry
            if (String.IsNullOrWhiteSpace(externalId))
            {
                // Null, empty and whitespace-only external ids are rejected before the body is
                // read, which the lookup endpoints do not do.
                return Content(HttpStatusCode.BadRequest, "The external id must be an non-empty string that correlates with the user being updated");
            }

            if (value == null) return Content(HttpStatusCode.BadRequest, "Input value could not be converted to a user request");

            // Check to see if the external id's match up
            if (externalId != value.ExternalId)
            {
                // The comparison is exact and case-sensitive: route "E1" with a body ExternalId of
                // "e1" is rejected.
                return Content(HttpStatusCode.BadRequest, "The external id input should match the UserRequest external id of the user being updated");
            }

            UserManager userManager = new UserManager();
            // A NotFoundException from the manager is not caught here as it is in
            // GetUserByExternalId, so only a null result leads to the 404 below.
            User user = userManager.GetUserByExternalId(externalId);

            // Check to see if the response comes back null
            if (user == null)
            {
                return Content(HttpStatusCode.NotFound, $"A user with external id {externalId} was not found");
            }

            User entity = userManager.UpdateUser(value.ToEntity(user));
            return Ok(entity.ToResponse());
        }

        [HttpDelete()]
        [Route("removeuser/{id:int}")]
        [SwaggerOperation("RemoveUser", Tags = new string[] { "User" })]
        public IHttpActionResult RemoveUser(int id)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveUser - {id}"));

            UserManager userManager = new UserManager();
            // Returns 200 without checking that the id exists; how an unknown id is handled is
            // left to UserManager.RemoveUser.
            userManager.RemoveUser(id);

            return Ok();
        }

        [HttpDelete()]
        [Route("removeuserbyexternalid/{externalid}")]
        [SwaggerOperation("RemoveUserByExternalId", Tags = new string[] { "User" })]
        public IHttpActionResult RemoveUserByExternalId(string externalId)
        {
            this.Log(new LogEntry(LoggingEventType.Information, $"API: RemoveUserByExternalId - {externalId}"));

            UserManager userManager = new UserManager();
            // The external id is resolved to a user first, and removal then goes by that user's
            // numeric UserId. No whitespace check comes before this lookup.
            User user = userManager.GetUserByExternalId(externalId);

            // Check to see if the response comes back null
            if (user == null)
            {
                return Content(HttpStatusCode.NotFound, $"A user with external id {externalId} was not found");
            }

            userManager.RemoveUser(user.UserId);

            return Ok();
        }
    }
}
