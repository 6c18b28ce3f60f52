// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): automatic
// layouts (namespace MindFusion.Diagramming.Wpf.Layout). The stand-in places nodes on a simple
// grid (the topological layout in columns by link order) instead of the real algorithms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MindFusion.Diagramming.Wpf.Layout
{
    public enum Anchoring { Ignore, Keep, Reassign }

    public enum MultipleGraphsPlacement { Horizontal, Vertical, MinimalArea }

    public abstract class Layout
    {
        protected Layout()
        {
            Margins = new Size(0, 0);
        }

        /// <summary>Space left free at the top-left of the arranged nodes.</summary>
        public Size Margins { get; set; }

        public abstract bool Arrange(Diagram diagram);

        /// <summary>
        /// Places the nodes row by row on a square grid whose cells fit the largest node plus
        /// spacing, starting at Margins.
        /// </summary>
        protected void ArrangeOnGrid(Diagram diagram, IList<DiagramNode> nodes, double spacing)
        {
            if (nodes.Count == 0) return;
            int columns = (int)Math.Ceiling(Math.Sqrt(nodes.Count));
            double cellWidth = nodes.Max(n => n.Bounds.Width) + spacing;
            double cellHeight = nodes.Max(n => n.Bounds.Height) + spacing;
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Move(Margins.Width + (i % columns) * cellWidth, Margins.Height + (i / columns) * cellHeight);
            }
            diagram.Dirty = true;
        }
    }

    public class SpringLayout : Layout
    {
        public override bool Arrange(Diagram diagram)
        {
            ArrangeOnGrid(diagram, diagram.Nodes.ToList(), 60);
            return true;
        }
    }

    public class GridLayout : Layout
    {
        public GridLayout()
        {
            GridSize = 100;
            Iterations = 1;
        }

        /// <summary>Space between grid cells.</summary>
        public double GridSize { get; set; }

        public int Iterations { get; set; }

        public override bool Arrange(Diagram diagram)
        {
            ArrangeOnGrid(diagram, diagram.Nodes.ToList(), GridSize);
            return true;
        }
    }

    public class OrthogonalLayout : Layout
    {
        public bool Directed { get; set; }
        public Anchoring Anchoring { get; set; }

        public override bool Arrange(Diagram diagram)
        {
            ArrangeOnGrid(diagram, diagram.Nodes.ToList(), 80);
            foreach (DiagramLink link in diagram.Links) link.Shape = LinkShape.Cascading;
            return true;
        }
    }

    /// <summary>Routes the links with horizontal and vertical segments; nodes stay where they are.</summary>
    public class OrthogonalRouter : Layout
    {
        public bool PutEndPointsAtNodeBorders { get; set; }
        public MultipleGraphsPlacement MultipleGraphsPlacement { get; set; }

        public override bool Arrange(Diagram diagram)
        {
            foreach (DiagramLink link in diagram.Links) link.Shape = LinkShape.Cascading;
            return true;
        }
    }

    /// <summary>Puts each node in the column after the nodes linking to it (cycles are broken).</summary>
    public class TopologicalLayout : Layout
    {
        public override bool Arrange(Diagram diagram)
        {
            List<DiagramNode> nodes = diagram.Nodes.ToList();
            if (nodes.Count == 0) return true;
            Dictionary<DiagramNode, int> column = nodes.ToDictionary(n => n, n => 0);
            // Longest path from a source, at most Count rounds so a cycle cannot loop forever.
            for (int round = 0; round < nodes.Count; round++)
            {
                bool changed = false;
                foreach (DiagramLink link in diagram.Links)
                {
                    if (link.Origin == null || link.Destination == null || link.Origin == link.Destination) continue;
                    if (!column.ContainsKey(link.Origin) || !column.ContainsKey(link.Destination)) continue;
                    if (column[link.Destination] < column[link.Origin] + 1 && column[link.Origin] + 1 < nodes.Count)
                    {
                        column[link.Destination] = column[link.Origin] + 1;
                        changed = true;
                    }
                }
                if (!changed) break;
            }
            double cellWidth = nodes.Max(n => n.Bounds.Width) + 80;
            double cellHeight = nodes.Max(n => n.Bounds.Height) + 40;
            foreach (IGrouping<int, DiagramNode> group in nodes.GroupBy(n => column[n]))
            {
                int row = 0;
                foreach (DiagramNode node in group)
                    node.Move(Margins.Width + group.Key * cellWidth, Margins.Height + row++ * cellHeight);
            }
            diagram.Dirty = true;
            return true;
        }
    }
}
