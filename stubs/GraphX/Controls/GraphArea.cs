// Stand-in for GraphX's GraphArea: draws a graph laid out by its logic core, each vertex as a labelled box and
// each edge as a line (or curve) with an arrow head; vertices can be dragged.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GraphX.Common.Models;
using GraphX.Logic.Models;
using QuikGraph;

namespace GraphX.Controls
{
    /// <summary>
    /// A canvas showing a graph.
    /// </summary>
    public class GraphArea<TVertex, TEdge, TGraph> : Canvas
        where TVertex : VertexBase
        where TEdge : EdgeBase<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        private readonly Dictionary<TVertex, FrameworkElement> _vertexControls = new Dictionary<TVertex, FrameworkElement>();
        private readonly Dictionary<TEdge, Path> _edgeControls = new Dictionary<TEdge, Path>();
        private bool _dragEnabled;
        private bool _updateEdgesOnMove = true;

        public GXLogicCore<TVertex, TEdge, TGraph> LogicCore { get; set; }

        /// <summary>
        /// Replaces what is shown by <paramref name="graph"/>, laid out by LogicCore.
        /// </summary>
        public void GenerateGraph(TGraph graph)
        {
            LogicCore ??= new GXLogicCore<TVertex, TEdge, TGraph>();
            LogicCore.Graph = graph;
            Children.Clear();
            _vertexControls.Clear();
            _edgeControls.Clear();
            if (graph is null)
            {
                return;
            }

            foreach (var vertex in graph.Vertices)
            {
                var control = new Border
                {
                    Child = new TextBlock { Text = vertex.ToString() ?? string.Empty, Margin = new Thickness(6, 3, 6, 3) },
                    BorderBrush = Brushes.DimGray,
                    BorderThickness = new Thickness(1),
                    Background = Brushes.WhiteSmoke,
                    CornerRadius = new CornerRadius(3),
                    Tag = vertex,
                };
                control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _vertexControls[vertex] = control;
            }

            var positions = LogicCore.ComputeLayout(_vertexControls.ToDictionary(x => x.Key, x => x.Value.DesiredSize));
            foreach (var edge in graph.Edges)
            {
                var path = new Path { Stroke = Brushes.DimGray, StrokeThickness = 1, Fill = Brushes.DimGray };
                _edgeControls[edge] = path;
                Children.Add(path);
            }

            foreach (var pair in _vertexControls)
            {
                var position = positions.TryGetValue(pair.Key, out var p) ? p : new Point();
                SetLeft(pair.Value, position.X);
                SetTop(pair.Value, position.Y);
                Children.Add(pair.Value);
                AttachDrag(pair.Value);
            }

            UpdateEdges();
            Width = _vertexControls.Values.Select(c => GetLeft(c) + c.DesiredSize.Width).DefaultIfEmpty(0).Max();
            Height = _vertexControls.Values.Select(c => GetTop(c) + c.DesiredSize.Height).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Lets the user move vertices with the mouse; with <paramref name="updateEdgesOnMove"/> the edges follow.
        /// </summary>
        public void SetVerticesDrag(bool isEnabled, bool updateEdgesOnMove = false)
        {
            _dragEnabled = isEnabled;
            _updateEdgesOnMove = updateEdgesOnMove;
        }

        private void AttachDrag(FrameworkElement control)
        {
            Point? start = null;
            control.MouseLeftButtonDown += (s, e) =>
            {
                if (!_dragEnabled)
                {
                    return;
                }

                start = e.GetPosition(this);
                control.CaptureMouse();
                e.Handled = true;
            };
            control.MouseMove += (s, e) =>
            {
                if (start is null || e.LeftButton != MouseButtonState.Pressed)
                {
                    return;
                }

                var now = e.GetPosition(this);
                SetLeft(control, GetLeft(control) + (now.X - start.Value.X));
                SetTop(control, GetTop(control) + (now.Y - start.Value.Y));
                start = now;
                if (_updateEdgesOnMove)
                {
                    UpdateEdges();
                }
            };
            control.MouseLeftButtonUp += (s, e) =>
            {
                start = null;
                control.ReleaseMouseCapture();
                UpdateEdges();
            };
        }

        private void UpdateEdges()
        {
            var curved = LogicCore?.EdgeCurvingEnabled == true;
            foreach (var pair in _edgeControls)
            {
                if (!_vertexControls.TryGetValue(pair.Key.Source, out var source) || !_vertexControls.TryGetValue(pair.Key.Target, out var target))
                {
                    continue;
                }

                var from = new Point(GetLeft(source) + source.DesiredSize.Width, GetTop(source) + (source.DesiredSize.Height / 2));
                var to = new Point(GetLeft(target), GetTop(target) + (target.DesiredSize.Height / 2));
                var figure = new PathFigure { StartPoint = from };
                if (curved)
                {
                    var middle = (from.X + to.X) / 2;
                    figure.Segments.Add(new BezierSegment(new Point(middle, from.Y), new Point(middle, to.Y), to, true));
                }
                else
                {
                    figure.Segments.Add(new LineSegment(to, true));
                }

                var arrow = new PathFigure { StartPoint = to, IsClosed = true, IsFilled = true };
                arrow.Segments.Add(new LineSegment(new Point(to.X - 8, to.Y - 4), true));
                arrow.Segments.Add(new LineSegment(new Point(to.X - 8, to.Y + 4), true));
                var geometry = new PathGeometry();
                geometry.Figures.Add(figure);
                geometry.Figures.Add(arrow);
                pair.Value.Data = geometry;
            }
        }
    }
}
