/*
 * Carries an incoming time interval; it adds nothing to the base fields.
 */
namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class TimeIntervalRequest : TimeIntervalBase
    {
    }
}
