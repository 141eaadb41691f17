/*
 * Lets an entity expose settable creation and modification timestamps.
 */
using System;

namespace Sytaro.Business.Entities
{
    public interface IDateTrackable
    {
        DateTime CreatedDateTime { get; set;  }
        DateTime ModifiedDateTime { get; set; }
    }
}
