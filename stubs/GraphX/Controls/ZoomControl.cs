// Stand-in for GraphX's ZoomControl: shows its content zoomed with the mouse wheel and panned by dragging.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GraphX.Controls
{
    /// <summary>
    /// A content control that zooms (mouse wheel) and pans (drag on the background) its content.
    /// </summary>
    public class ZoomControl : ContentControl
    {
        private readonly ScaleTransform _scale = new ScaleTransform();
        private readonly TranslateTransform _pan = new TranslateTransform();
        private Point? _panStart;

        public ZoomControl()
        {
            ClipToBounds = true;
            Background = Brushes.Transparent;
            var transforms = new TransformGroup();
            transforms.Children.Add(_scale);
            transforms.Children.Add(_pan);
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(RenderTransformProperty, transforms);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            border.AppendChild(presenter);
            Template = new ControlTemplate(typeof(ZoomControl)) { VisualTree = border };
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            var factor = e.Delta > 0 ? 1.1 : 1 / 1.1;
            var zoom = Math.Max(0.1, Math.Min(10, _scale.ScaleX * factor));
            var at = e.GetPosition(this);
            // Keep the point under the mouse in place.
            _pan.X = at.X - ((at.X - _pan.X) * zoom / _scale.ScaleX);
            _pan.Y = at.Y - ((at.Y - _pan.Y) * zoom / _scale.ScaleY);
            _scale.ScaleX = zoom;
            _scale.ScaleY = zoom;
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.Handled)
            {
                return;
            }

            _panStart = e.GetPosition(this);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_panStart is null)
            {
                return;
            }

            var now = e.GetPosition(this);
            _pan.X += now.X - _panStart.Value.X;
            _pan.Y += now.Y - _panStart.Value.Y;
            _panStart = now;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            _panStart = null;
            ReleaseMouseCapture();
        }
    }
}
