using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;

namespace Sytaro.Business.Managers.Util
{
    public static class DoorExtensions
    {
        /// <summary>
        /// Only Relay and Latch count as powered. Every other LockType, including values added
        /// later, returns false.
        /// </summary>
        public static bool IsPoweredVariant(this Door door)
        {
            switch (door.LockType)
            {
                case LockType.Relay:
                    return true;
                case LockType.Latch:
                    return true;
            }
            return false;
        }
    }
}
