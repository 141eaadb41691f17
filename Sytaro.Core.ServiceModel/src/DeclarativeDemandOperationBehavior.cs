using System.Security;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Sytaro.Core.ServiceModel
{
    /// <summary>
    /// Puts the demands of one operation in front of its invoker (see DeclarativeDemandBehavior).
    /// </summary>
    public class DeclarativeDemandOperationBehavior : IOperationBehavior
    {
        private readonly IPermission[] _permissions;

        public DeclarativeDemandOperationBehavior(IPermission[] permissions)
        {
            _permissions = permissions;
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.Invoker = new DeclarativeDemandInvoker(dispatchOperation.Invoker, _permissions);
        }
    }
}
