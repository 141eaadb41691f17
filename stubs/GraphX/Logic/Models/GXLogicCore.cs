// Stand-in for GraphX's GXLogicCore: holds the graph and its layout settings and computes the layout, a layered
// (Sugiyama-style) one: layers by longest path from the sources, ordered by the barycentre of their predecessors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GraphX.Common.Enums;
using GraphX.Common.Interfaces;
using GraphX.Common.Models;
using GraphX.Logic.Algorithms.LayoutAlgorithms;
using QuikGraph;

namespace GraphX.Logic.Models
{
    /// <summary>
    /// The graph and the layout of a graph area.
    /// </summary>
    public class GXLogicCore<TVertex, TEdge, TGraph>
        where TVertex : VertexBase
        where TEdge : EdgeBase<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        public TGraph Graph { get; set; }

        public LayoutAlgorithmTypeEnum DefaultLayoutAlgorithm { get; set; } = LayoutAlgorithmTypeEnum.Sugiyama;

        public ILayoutParameters DefaultLayoutAlgorithmParams { get; set; }

        public LayoutAlgorithmFactory AlgorithmFactory { get; } = new LayoutAlgorithmFactory();

        public bool EdgeCurvingEnabled { get; set; }

        /// <summary>
        /// Places every vertex of <see cref="Graph"/>; <paramref name="sizes"/> gives each vertex's size. The
        /// result is the top-left corner of each vertex.
        /// </summary>
        public IDictionary<TVertex, Point> ComputeLayout(IDictionary<TVertex, Size> sizes)
        {
            var positions = new Dictionary<TVertex, Point>();
            if (Graph is null)
            {
                return positions;
            }

            var parameters = DefaultLayoutAlgorithmParams as SugiyamaLayoutParameters ?? new SugiyamaLayoutParameters();
            var layers = AssignLayers();
            var order = new Dictionary<TVertex, double>();
            var layerList = layers.GroupBy(x => x.Value).OrderBy(x => x.Key).Select(x => x.Select(y => y.Key).ToList()).ToList();

            foreach (var layer in layerList)
            {
                var sorted = layer
                    .Select((v, i) => new { Vertex = v, Index = i, Centre = Barycentre(v, order) ?? i })
                    .OrderBy(x => x.Centre)
                    .ThenBy(x => x.Index)
                    .Select(x => x.Vertex)
                    .ToList();
                layer.Clear();
                layer.AddRange(sorted);
                for (var i = 0; i < layer.Count; i++)
                {
                    order[layer[i]] = i;
                }
            }

            Size SizeOf(TVertex v) => sizes != null && sizes.TryGetValue(v, out var s) ? s : new Size(0, 0);
            double LayerHeight(List<TVertex> layer) =>
                layer.Sum(v => SizeOf(v).Height) + (Math.Max(0, layer.Count - 1) * parameters.VerticalGap);

            var tallest = layerList.Count == 0 ? 0 : layerList.Max(LayerHeight);
            var x = 0d;
            foreach (var layer in layerList)
            {
                var y = (tallest - LayerHeight(layer)) / 2;
                foreach (var vertex in layer)
                {
                    positions[vertex] = new Point(x, y);
                    y += SizeOf(vertex).Height + parameters.VerticalGap;
                }

                x += (layer.Count == 0 ? 0 : layer.Max(v => SizeOf(v).Width)) + parameters.HorizontalGap;
            }

            return positions;
        }

        private Dictionary<TVertex, int> AssignLayers()
        {
            var layers = Graph.Vertices.ToDictionary(v => v, v => 0);
            var inDegree = Graph.Vertices.ToDictionary(v => v, v => Graph.InDegree(v));
            var queue = new Queue<TVertex>(Graph.Vertices.Where(v => inDegree[v] == 0));
            var done = new HashSet<TVertex>();

            while (done.Count < layers.Count)
            {
                if (queue.Count == 0)
                {
                    // Only cycles are left: break one at the first vertex not placed yet.
                    queue.Enqueue(Graph.Vertices.First(v => !done.Contains(v)));
                }

                var vertex = queue.Dequeue();
                if (!done.Add(vertex))
                {
                    continue;
                }

                foreach (var edge in Graph.OutEdges(vertex))
                {
                    if (done.Contains(edge.Target))
                    {
                        continue;
                    }

                    layers[edge.Target] = Math.Max(layers[edge.Target], layers[vertex] + 1);
                    if (--inDegree[edge.Target] == 0)
                    {
                        queue.Enqueue(edge.Target);
                    }
                }
            }

            return layers;
        }

        private double? Barycentre(TVertex vertex, IDictionary<TVertex, double> order)
        {
            var placed = Graph.InEdges(vertex).Select(e => e.Source).Where(order.ContainsKey).ToList();
            return placed.Count == 0 ? (double?)null : placed.Average(v => order[v]);
        }
    }
}
