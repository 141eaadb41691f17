/*
 * Holds a text label paired with a whole number of minutes.
 */
namespace Sytaro.LandeLin.ViewModels
{
    public class ShareableDataExpirationOption
    {
        public string Label { get; set; }
        public int Minutes { get; set; }
    }
}
