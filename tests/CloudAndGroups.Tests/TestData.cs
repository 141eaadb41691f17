using System.Data.Entity;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Data.Contexts;

namespace CloudAndGroups.Tests
{
    /// <summary>
    /// Rows the tests start from, written as the server's other parts would have written them.
    /// </summary>
    public static class TestData
    {
        public static User AddUser(GroupsFixture fixture, string userName)
        {
            using (var context = new CommonModelContext())
            {
                var user = context.Users.Add(new User
                {
                    UserName = userName,
                    FirstName = "First",
                    LastName = userName,
                    Email = userName.Replace("|", "") + "@example.test",
                    OrganizationId = fixture.MasterOrganization.OrganizationId,
                    OrganizationGuid = fixture.MasterOrganization.OrganizationGuid
                });
                context.SaveChanges();
                return user;
            }
        }

        /// <summary>
        /// The seeded time schedule that is always on.
        /// </summary>
        public static int AlwaysScheduleId()
        {
            using (var context = new CommonModelContext())
            {
                return context.TimeSchedules.Include(x => x.TimeIntervals).Where(x => x.IsDefault).ToList()
                    .Single(x => x.TimeIntervals.Any(i => i.Duration == 1440)).TimeScheduleId;
            }
        }
    }
}
