// Stand-in for MahApps.Metro's MetroDialogSettings: button captions and look of a dialog.
namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Settings of one dialog.
    /// </summary>
    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; } = "OK";

        public string NegativeButtonText { get; set; } = "Cancel";

        public string FirstAuxiliaryButtonText { get; set; }

        public string DefaultText { get; set; } = string.Empty;

        public MetroDialogColorScheme ColorScheme { get; set; } = MetroDialogColorScheme.Theme;
    }
}
