/*
 * Code-behind for a user control whose constructor only builds its XAML-defined content with
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views.User
{
    /// <summary>
    /// Interaction logic for UserAccessAuditScheduleView.xaml
    /// </summary>
    public partial class UserAccessAuditScheduleView : UserControl
    {
        public UserAccessAuditScheduleView()
        {
            InitializeComponent();
        }
    }
}
