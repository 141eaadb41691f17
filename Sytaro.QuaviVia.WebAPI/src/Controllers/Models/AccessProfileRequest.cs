/*
 * Names the input body for access profiles; it adds nothing to the shared base.
 */
namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class AccessProfileRequest : AccessProfileBase
    {
    }
}
