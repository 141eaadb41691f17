namespace Sytaro.Core.Contracts
{
    public interface IRemovableDataRepository
    {
    }
}
