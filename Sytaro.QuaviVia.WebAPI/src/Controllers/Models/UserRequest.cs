/*
 * Incoming user payload; it adds nothing to the base fields.
 */
using System.ComponentModel.DataAnnotations;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class UserRequest : UserBase
    {
    }
}
