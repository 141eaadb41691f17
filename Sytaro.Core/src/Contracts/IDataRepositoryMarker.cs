namespace Sytaro.Core.Contracts
{
    public interface IDataRepository
    {
    }
}
