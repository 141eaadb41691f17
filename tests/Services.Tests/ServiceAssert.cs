using System;
using System.ServiceModel;
using Xunit;

namespace Services.Tests
{
    public static class ServiceAssert
    {
        /// <summary>
        /// The server refuses the call: the demand for the resource and operation fails, and the
        /// client gets the fault of its SecurityException.
        /// </summary>
        public static void Refused(Action call, string resourceAndOperation)
        {
            var fault = Assert.ThrowsAny<FaultException>(call);
            Assert.Contains("Access denied to " + resourceAndOperation, fault.Message);
        }
    }
}
