namespace Sytaro.Core.Contracts
{
    /// <summary>
    /// Required by every removable repository and factory type constraint.
    /// </summary>
    public interface IRemovableEntity
    {
        bool DeleteFlag { get; set; } // ie. soft delete
    }
}
