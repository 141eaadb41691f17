/*
 * Origin kinds a source context can report, implicitly numbered 0 to 4.
 */
namespace Sytaro.Core.Context
{
    public enum ContextType
    {
        SystemOperator,
        SystemInternal,
        SystemAction,
        SystemScheduled,
        WebApi
    }
}
