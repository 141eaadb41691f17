// Stand-in for MahApps.Metro's DateTimePicker: a date picker beside a time box, both editing SelectedDateTime.
using System;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Edits a date and time of day.
    /// </summary>
    public class DateTimePicker : ContentControl
    {
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register(nameof(SelectedDateTime), typeof(DateTime?), typeof(DateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DateTimePicker)d).ShowValue()));

        private readonly DatePicker _date = new DatePicker();
        private readonly TimePicker _time = new TimePicker { MinWidth = 70 };
        private bool _showing;

        public DateTimePicker()
        {
            _date.SelectedDateChanged += (s, e) => ReadParts();
            _time.SelectedDateTimeChanged += ReadParts;
            var panel = new DockPanel();
            DockPanel.SetDock(_time, Dock.Right);
            panel.Children.Add(_time);
            panel.Children.Add(_date);
            Content = panel;
        }

        public DateTime? SelectedDateTime
        {
            get => (DateTime?)GetValue(SelectedDateTimeProperty);
            set => SetValue(SelectedDateTimeProperty, value);
        }

        private void ReadParts()
        {
            if (_showing)
            {
                return;
            }

            var date = _date.SelectedDate;
            SelectedDateTime = date is null ? (DateTime?)null : date.Value.Date + (_time.SelectedDateTime?.TimeOfDay ?? TimeSpan.Zero);
        }

        private void ShowValue()
        {
            _showing = true;
            try
            {
                _date.SelectedDate = SelectedDateTime?.Date;
                _time.SelectedDateTime = SelectedDateTime;
            }
            finally
            {
                _showing = false;
            }
        }
    }
}
