using Sytaro.Core.Enums;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Pairs an imported record with its outcome so each row can report success or failure on its
    /// own.
    /// </summary>
    [DataContract]
    [KnownType(typeof(User))]
    //Any child properties with interface types need to be [JsonIgnore], to prevent errors. 
    public class ImportResults<T>
    {
        
        [DataMember]
        public T ImportObject { get; set; }

        [DataMember]
        public ImportStatus ImportStatus { get; set; }

        /// <summary>
        /// Takes both values at once because there is no parameterless constructor.
        /// </summary>
        public ImportResults(T importObject, ImportStatus importStatus)
        {
            ImportObject = importObject;
            ImportStatus = importStatus;
        }
    }
}
