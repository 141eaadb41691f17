/*
 * One licensed feature, held as a string key and a string value.
 */
namespace Sytaro.Business.Entities
{
    public class LicensedFeature
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
