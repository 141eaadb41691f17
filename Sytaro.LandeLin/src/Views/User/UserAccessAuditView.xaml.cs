/*
 * Code-behind for a user control that only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views.User
{
    /// <summary>
    /// Interaction logic for UserAccessAuditView.xaml
    /// </summary>
    public partial class UserAccessAuditView : UserControl
    {
        public UserAccessAuditView()
        {
            InitializeComponent();
        }
    }
}
