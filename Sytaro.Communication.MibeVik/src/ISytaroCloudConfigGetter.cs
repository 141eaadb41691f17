/*
 * Exposes the current cloud configuration through one read-only property for consumers.
 */
namespace Sytaro.Communication.MibeVik
{
    public interface ISytaroCloudConfigGetter
    {
        ISytaroCloudConfiguration Configuration { get; }
    }
}
