using System;
using System.ComponentModel.Composition;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Communication.Common.Server;

namespace Managers.Tests.AbsentParts
{
    /// <summary>
    /// Stands for the controller command manager provider, whose manager (020's standard
    /// controller command manager) is not in the build yet: there is no controller communication.
    /// </summary>
    [Export(typeof(IControllerCommandManagerProvider))]
    public class NoControllerCommandManagerProvider : IControllerCommandManagerProvider
    {
        public ControllerCommandManagerBase GetManager()
        {
            throw new InvalidOperationException("There is no controller communication in these tests.");
        }
    }
}
