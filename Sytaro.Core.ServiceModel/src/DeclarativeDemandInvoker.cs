using System;
using System.Security;
using System.ServiceModel.Dispatcher;

namespace Sytaro.Core.ServiceModel
{
    /// <summary>
    /// Demands each permission of the operation, for the principal of the calling thread, before
    /// the operation runs; a refused demand throws its SecurityException and the operation does
    /// not run.
    /// </summary>
    public class DeclarativeDemandInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker _invoker;
        private readonly IPermission[] _permissions;

        public DeclarativeDemandInvoker(IOperationInvoker invoker, IPermission[] permissions)
        {
            _invoker = invoker;
            _permissions = permissions;
        }

        public bool IsSynchronous => _invoker.IsSynchronous;

        public object[] AllocateInputs()
        {
            return _invoker.AllocateInputs();
        }

        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            Demand();
            return _invoker.Invoke(instance, inputs, out outputs);
        }

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            Demand();
            return _invoker.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return _invoker.InvokeEnd(instance, out outputs, result);
        }

        private void Demand()
        {
            foreach (var permission in _permissions)
            {
                permission.Demand();
            }
        }
    }
}
