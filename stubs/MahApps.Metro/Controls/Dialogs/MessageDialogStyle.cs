// Stand-in for MahApps.Metro's MessageDialogStyle: which buttons a message dialog shows.
namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative = 0,
        AffirmativeAndNegative = 1,
        AffirmativeAndNegativeAndSingleAuxiliary = 2,
    }
}
