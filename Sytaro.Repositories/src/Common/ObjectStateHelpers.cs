/*
 * Maps the core ObjectState enum onto Entity Framework's EntityState with one stateless static
 * switch; the class has no access modifier, so it is internal and only this assembly can call it.
 */
using Sytaro.Core.Common;
using System.Data.Entity;

namespace Sytaro.Repositories.Common
{
    class ObjectStateHelpers
    {
        /// <summary>
        /// Same results as HelperFunctions.ConvertState; Unchanged has no case of its own and
        /// reaches the default.
        /// </summary>
        public static System.Data.Entity.EntityState ConvertState(Sytaro.Core.Common.ObjectState state)
        {
            switch (state)
            {
                case Sytaro.Core.Common.ObjectState.Added:
                    return System.Data.Entity.EntityState.Added;
                case Sytaro.Core.Common.ObjectState.Modified:
                    return System.Data.Entity.EntityState.Modified;
                case Sytaro.Core.Common.ObjectState.Deleted:
                    return System.Data.Entity.EntityState.Deleted;
                // Any value without a case of its own, including an integer cast outside the
                // enum's members, lands here as Unchanged, so no input throws.
                default:
                    return System.Data.Entity.EntityState.Unchanged;
            }
        }
    }
}
