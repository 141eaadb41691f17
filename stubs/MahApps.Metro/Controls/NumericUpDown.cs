// Stand-in for MahApps.Metro's NumericUpDown: a number box with up and down buttons, kept between Minimum and
// Maximum.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Edits a nullable number; the buttons and the arrow keys step it by Interval.
    /// </summary>
    public class NumericUpDown : ContentControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double?), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((NumericUpDown)d).ShowValue(), CoerceValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MaxValue, OnRangeChanged));

        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register(nameof(Interval), typeof(double), typeof(NumericUpDown), new PropertyMetadata(1d));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public NumericUpDown()
        {
            var up = new RepeatButton { Content = "+", MinWidth = 22 };
            var down = new RepeatButton { Content = "-", MinWidth = 22 };
            up.Click += (s, e) => Step(1);
            down.Click += (s, e) => Step(-1);
            _text.LostFocus += (s, e) => ReadText();
            _text.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    ReadText();
                }
                else if (e.Key == Key.Up)
                {
                    Step(1);
                }
                else if (e.Key == Key.Down)
                {
                    Step(-1);
                }
            };

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 2);
            grid.Children.Add(_text);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
        }

        public double? Value
        {
            get => (double?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double Interval
        {
            get => (double)GetValue(IntervalProperty);
            set => SetValue(IntervalProperty, value);
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var control = (NumericUpDown)d;
            if (baseValue is double value)
            {
                return Math.Max(control.Minimum, Math.Min(control.Maximum, value));
            }

            return baseValue;
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            d.CoerceValue(ValueProperty);

        private void Step(int direction)
        {
            ReadText();
            var start = Value ?? (Minimum > 0 ? Minimum : 0);
            Value = start + (direction * Interval);
        }

        private void ReadText()
        {
            if (string.IsNullOrWhiteSpace(_text.Text))
            {
                Value = null;
            }
            else if (double.TryParse(_text.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var parsed))
            {
                Value = parsed;
            }

            ShowValue();
        }

        private void ShowValue() => _text.Text = Value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
    }
}
