/*
 * Has a single member, GLOBAL, so every default value equals it.
 */
namespace Sytaro.Core.Common
{
    public enum RemoteDoorBatchType
    {
        GLOBAL
    }
}
