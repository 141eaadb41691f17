// Stand-in for MahApps.Metro's MetroProgressBar: a progress bar.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// A progress bar.
    /// </summary>
    public class MetroProgressBar : ProgressBar
    {
    }
}
