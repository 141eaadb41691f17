// Stand-in for MahApps.Metro's MetroDialogColorScheme.
namespace MahApps.Metro.Controls.Dialogs
{
    public enum MetroDialogColorScheme
    {
        Theme = 0,
        Accented = 1,
        Inverted = 2,
    }
}
