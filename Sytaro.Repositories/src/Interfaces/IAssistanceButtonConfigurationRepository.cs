using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// The assistance buttons; Get() gives those not removed.
    /// </summary>
    public interface IAssistanceButtonConfigurationRepository : IRemovableDataRepository<AssistanceButtonConfiguration>
    {
    }
}
