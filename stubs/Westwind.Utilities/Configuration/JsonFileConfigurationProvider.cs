// Stand-in for Westwind.Utilities' JsonFileConfigurationProvider (the Westwind.Utilities package is
// not served): keeps a configuration object as indented JSON in one file, through Newtonsoft.Json,
// which writes only the [DataMember] members of a [DataContract] class.
using System.IO;
using Newtonsoft.Json;

namespace Westwind.Utilities.Configuration
{
    public class JsonFileConfigurationProvider<TAppConfiguration> : IConfigurationProvider
        where TAppConfiguration : AppConfiguration, new()
    {
        public string JsonConfigurationFile { get; set; }

        public bool Read(AppConfiguration config)
        {
            if (!File.Exists(JsonConfigurationFile))
            {
                return false;
            }
            try
            {
                JsonConvert.PopulateObject(File.ReadAllText(JsonConfigurationFile), config,
                    new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public bool Write(AppConfiguration config)
        {
            File.WriteAllText(JsonConfigurationFile, JsonConvert.SerializeObject(config, Formatting.Indented));
            return true;
        }
    }
}
