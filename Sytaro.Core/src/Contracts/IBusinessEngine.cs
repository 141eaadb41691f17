namespace Sytaro.Core.Contracts
{
    public interface IBusinessEngine
    {
    }
}
