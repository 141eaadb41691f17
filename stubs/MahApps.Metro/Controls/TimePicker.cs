// Stand-in for MahApps.Metro's TimePicker: a text box for the time of day of SelectedDateTime.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Edits the time of day of <see cref="SelectedDateTime"/>; the date part is kept.
    /// </summary>
    public class TimePicker : ContentControl
    {
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register(nameof(SelectedDateTime), typeof(DateTime?), typeof(TimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateTimeChanged));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public TimePicker()
        {
            _text.LostFocus += (s, e) => ReadText();
            _text.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    ReadText();
                }
            };
            Content = _text;
        }

        internal event Action SelectedDateTimeChanged;

        public DateTime? SelectedDateTime
        {
            get => (DateTime?)GetValue(SelectedDateTimeProperty);
            set => SetValue(SelectedDateTimeProperty, value);
        }

        private static void OnSelectedDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (TimePicker)d;
            picker.ShowTime();
            picker.SelectedDateTimeChanged?.Invoke();
        }

        private void ReadText()
        {
            if (string.IsNullOrWhiteSpace(_text.Text))
            {
                SelectedDateTime = null;
            }
            else if (DateTime.TryParse(_text.Text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out var parsed))
            {
                SelectedDateTime = (SelectedDateTime ?? DateTime.Today).Date + parsed.TimeOfDay;
            }

            ShowTime();
        }

        private void ShowTime() =>
            _text.Text = SelectedDateTime?.ToString(CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern, CultureInfo.CurrentCulture) ?? string.Empty;
    }
}
