// Stand-in for MahApps.Metro's CustomDialog: a dialog whose content the caller supplies.
namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// A dialog showing any content.
    /// </summary>
    public class CustomDialog : BaseMetroDialog
    {
        public CustomDialog()
        {
        }

        public CustomDialog(MetroWindow parentWindow, MetroDialogSettings settings = null)
            : base(parentWindow, settings)
        {
        }
    }
}
