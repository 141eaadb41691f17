/*
 * Three named modes, numbered 0 to 2 in declaration order.
 */
namespace Sytaro.Business.Managers.Util
{
    public enum RevalidationMode
    {
        Daily,
        Hourly,
        AcceleratedTesting
    }
}
