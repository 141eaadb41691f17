// Stand-in for Westwind.Utilities' AppConfiguration (the Westwind.Utilities package is not
// served): a settings object that a derived class binds to a store by its provider, then loads
// with Initialize and saves with Write.
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Westwind.Utilities.Configuration
{
    /// <summary>
    /// A data contract without members, so a derived settings class that is a data contract can
    /// travel over WCF.
    /// </summary>
    [DataContract]
    public abstract class AppConfiguration
    {
        [JsonIgnore]
        public IConfigurationProvider Provider { get; set; }

        /// <summary>
        /// Creates the provider, named after the configuration class, and reads the stored values
        /// over the defaults the constructor set.
        /// </summary>
        public void Initialize()
        {
            Provider = OnCreateDefaultProvider(GetType().Name, null);
            Provider.Read(this);
        }

        public virtual bool Write()
        {
            return Provider.Write(this);
        }

        protected abstract IConfigurationProvider OnCreateDefaultProvider(string sectionName, object configData);
    }
}
