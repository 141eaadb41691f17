/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using Sytaro.LandeLin.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views.User
{
    /// <summary>
    /// Interaction logic for UserAccessAuditNodeView.xaml
    /// </summary>
    public partial class UserAccessAuditNodeView : UserControl
    {
        public UserAccessAuditNodeView()
        {
            InitializeComponent();
        }
    }
}
