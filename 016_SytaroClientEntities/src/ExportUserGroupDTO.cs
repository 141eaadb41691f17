using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// One user group as written to an export file.
    /// </summary>
    [DataContract]
    public class ExportUserGroupDTO : ReactiveObject
    {
    }
}
