/*
 * Carries one validation problem: an id, its message and advice on how to resolve it.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Sytaro.Business.Entities
{
    public class ValidationFailure
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public string HowToResolve{ get; set; }
    }
}
