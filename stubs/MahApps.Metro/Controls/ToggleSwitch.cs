// Stand-in for MahApps.Metro's ToggleSwitch: an on/off switch whose state is IsOn.
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// An on/off switch shown as a check box.
    /// </summary>
    public class ToggleSwitch : ContentControl
    {
        public static readonly DependencyProperty IsOnProperty =
            DependencyProperty.Register(nameof(IsOn), typeof(bool), typeof(ToggleSwitch),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ToggleSwitch)d)._box.IsChecked = (bool)e.NewValue));

        private readonly CheckBox _box = new CheckBox { VerticalAlignment = VerticalAlignment.Center };

        public ToggleSwitch()
        {
            _box.Checked += (s, e) => IsOn = true;
            _box.Unchecked += (s, e) => IsOn = false;
            Content = _box;
        }

        public bool IsOn
        {
            get => (bool)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }
    }
}
