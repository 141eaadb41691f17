/*
 * Request model holding only LocationBase's fields, with no timestamps or delete flag.
 */
namespace Sytaro.QuaviVia.WebAPI.Models
{
   public class LocationRequest  : LocationBase
    {
    }
}
