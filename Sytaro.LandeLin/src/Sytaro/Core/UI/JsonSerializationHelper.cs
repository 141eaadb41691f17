using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sytaro.Core.UI
{
    /// <summary>
    /// JSON text for display.
    /// </summary>
    public static class JsonSerializationHelper
    {
        /// <summary>
        /// Indents <paramref name="json"/>; text that is not JSON is returned as it is.
        /// </summary>
        public static string FormatJSON(string json)
        {
            try
            {
                return JToken.Parse(json).ToString(Formatting.Indented);
            }
            catch (JsonReaderException)
            {
                return json;
            }
        }
    }
}
