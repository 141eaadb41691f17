/*
 * Carries a network address and an optional port for a lock, and both stay null until set.
 */
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    public class OnlineLock
    {
        public string Address { get; set; }
        public int? PortNumber { get; set; }       

        public OnlineLock(){}
    }
}
