/*
 * Vertex type for the graph models, carrying display text, an icon (a name plus a WPF Visual), an
 * icon name, a node type and an item id, with Text as its string form.
 */
using System;
using System.Windows.Media;
using GraphX.Common.Models;
using Sytaro.Core.Enums;

namespace Sytaro.LandeLin.Graphing.Models
{

    public class DataVertex : VertexBase
    {
        public string Text { get; set; }

        public MetroIcon Icon { get; set; }

        // Used for building a graph from an XmlGraph
        public string IconName { get; set; }

        public NodeTypeEnum Type { get; set; }

        public int ItemId { get; set; }

        /// <summary>
        /// Pairs an icon name, fixed once constructed, with a Visual that can be replaced later.
        /// </summary>
        public sealed class MetroIcon
        {
            public MetroIcon(string name, Visual visual)
            {
                Name = name;
                Visual = visual;
            }

            public string Name { get; private set; }

            public Visual Visual { get; set; }
        }

        /// <summary>
        /// Returns Text, so a vertex built by either constructor shows an empty string unless Text
        /// is changed.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        #region Constructors

        /// <summary>
        /// Chains to the optional-argument constructor with an empty string, so Text starts empty
        /// rather than null.
        /// </summary>
        public DataVertex() : this(string.Empty)
        {
        }

        public DataVertex(string text = "")
        {
            Text = text;
        }

        #endregion
    }
}
