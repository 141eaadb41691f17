/*
 * Contract with one parameterless, synchronous Run operation.
 */
namespace Sytaro.Business.Managers
{
    public interface ISeedService
    {
        void Run();
    }
}
