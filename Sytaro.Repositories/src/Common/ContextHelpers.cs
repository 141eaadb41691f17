/*
 * Extension method that sets each tracked IObjectWithState entity's Entity Framework entry state
 * from the entity's own ObjectState, converted by ObjectStateHelpers.ConvertState.
 */
using Sytaro.Core.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace Sytaro.Repositories.Common
{
    public static class ContextHelpers
    {
        public static void ApplyStateChanges(this DbContext context)
        {
            foreach (DbEntityEntry<IObjectWithState> entry in context.ChangeTracker.Entries<IObjectWithState>())
            {
                IObjectWithState stateInfo = entry.Entity;
                entry.State = ObjectStateHelpers.ConvertState(stateInfo.ObjectState);
            }
        }
    }
}
