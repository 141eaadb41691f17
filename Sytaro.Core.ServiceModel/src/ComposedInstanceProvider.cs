using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace Sytaro.Core.ServiceModel
{
    /// <summary>
    /// WCF InstanceProvider Class.
    /// </summary>
    public class ComposedInstanceProvider : IInstanceProvider
    {
        #region Constructor

        /// <summary>
        /// Constructor of ComposedInstanceProvider Class with the CompositionContainer as an argument.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <param name="container"></param>
        public ComposedInstanceProvider(Type serviceType, CompositionContainer container)
        {
            _serviceType = serviceType;
            _container = container;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Return an instance of required service.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public object GetInstance(InstanceContext context)
        {
            // Returns null when the container holds no part for the service's contract; that case
            // throws without a message.
            var export = GetServiceExport();

            if (export == null)
                throw new InvalidOperationException();
            // Value creates the part on first access or returns an existing one, depending on the
            // part's own creation policy, since the import accepts any.
            return export.Value;
        }

        /// <summary>
        /// Return an instance of required service.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public object GetInstance(InstanceContext context, Message message)
        {
            return GetInstance(context);
        }

        /// <summary>
        /// Service release instance.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="instance"></param>
        public void ReleaseInstance(InstanceContext context, object instance)
        {
            // Only instances that implement IDisposable are disposed; others are left alone, and
            // the container is not told of the release.
            var disposable = instance as IDisposable;
            disposable?.Dispose();
        }

        #endregion Methods

        #region Service Callback

        /// <summary>
        /// Get service export.
        /// </summary>
        /// <returns></returns>
        private Export GetServiceExport()
        {
            // ZeroOrMore keeps GetExports from throwing when no part or several parts match;
            // FirstOrDefault then takes the first match, or null when none match.
            var definition = new ContractBasedImportDefinition(
                AttributedModelServices.GetContractName(_serviceType), //Contract Name
                AttributedModelServices.GetTypeIdentity(_serviceType), //Type Identity,
                null, //Requied Metadata,
                ImportCardinality.ZeroOrMore,
                true, //Recomposable,
                true, //Prerequisite,
                CreationPolicy.Any
            );
            return _container.GetExports(definition).FirstOrDefault();
        }

        #endregion Service Callback

        #region Variables

        private readonly Type _serviceType;
        private readonly CompositionContainer _container;

        #endregion Variables
    }
}
