using System;
using System.ServiceModel;
using Xunit;

namespace CloudAndGroups.Tests
{
    public static class ServiceAssert
    {
        /// <summary>
        /// The call is refused on the server by a claim demand (its SecurityException reaches the
        /// caller as a fault).
        /// </summary>
        public static void Refused(Action call, string resource)
        {
            var fault = Assert.ThrowsAny<FaultException>(call);
            Assert.StartsWith($"Access denied to {resource}/", fault.Message);
        }
    }
}
