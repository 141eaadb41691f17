/*
 * Pairs a minute count with the text shown for it.
 */
using System.ComponentModel;

namespace Sytaro.LandeLin.ViewModels
{
    public class TimeIntervalOption    
    {
        public int Minutes { get; set; }
        public string DisplayName { get; set; }
    }
}
