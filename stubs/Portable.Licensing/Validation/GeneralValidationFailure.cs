// Stand-in for Portable.Licensing's validation failures (the package is not served).
namespace Portable.Licensing.Validation
{
    public class GeneralValidationFailure : IValidationFailure
    {
        public string Message { get; set; }

        public string HowToResolve { get; set; }
    }
}
