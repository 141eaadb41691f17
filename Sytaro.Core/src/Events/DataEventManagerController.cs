/*
 * Looks up the data event manager for an entity type from RootDataEventManager, keyed by the type.
 * The static helpers fetch the single shared controller from the MEF container and forward calls
 * to it. RegisterDataEventManager writes to the same keyed store, so a manager registered for T is
 * the one that lookups for T return.
 */
using System.ComponentModel.Composition;

using Sytaro.Core.Contracts;
using Sytaro.Core.Common;

namespace Sytaro.Core.Events
{
    [Export(typeof(IDataEventManagerController))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DataEventManagerController : IDataEventManagerController
    {
        IDataEventManager IDataEventManagerController.GetDataEventManager<T>()
        {
            return RootDataEventManager.Instance(typeof(T));
        }

        IRemovableDataEventManager IDataEventManagerController.GetRemovableDataEventManager<T>()
        {
            // The `as` cast yields null when the manager registered for T is not removable; the
            // event repository then skips its notifications.
            return RootDataEventManager.Instance(typeof(T)) as IRemovableDataEventManager;
        }

        public static IDataEventManager GetDataEventManager<T>()
            where T : class, IIdentifiableEntity
        {
            IDataEventManagerController evtManager = ObjectBase.Container.GetExportedValue< IDataEventManagerController > ();
            return evtManager.GetDataEventManager<T>();
        }

        public static IRemovableDataEventManager GetRemovableDataEventManager<T>()
            where T : class, IIdentifiableEntity
        {
            IDataEventManagerController evtManager = ObjectBase.Container.GetExportedValue<IDataEventManagerController>();
            return evtManager.GetRemovableDataEventManager<T>();
        }

        /// <summary>
        /// Makes the given manager the one that raises the data events of T.
        /// </summary>
        public static void RegisterDataEventManager<T>(IDataEventManager manager)
            where T : class, IIdentifiableEntity
        {
            RootDataEventManager.Register(typeof(T), manager);
        }
    }
}
