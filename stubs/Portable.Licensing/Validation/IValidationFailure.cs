// Stand-in for Portable.Licensing's IValidationFailure (the package is not served).
namespace Portable.Licensing.Validation
{
    public interface IValidationFailure
    {
        string Message { get; set; }

        string HowToResolve { get; set; }
    }
}
