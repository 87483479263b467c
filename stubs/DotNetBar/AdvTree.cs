// Stand-in for the DevComponents AdvTree control the program uses, on the plain Windows Forms TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.AdvTree
{
    public enum eNodeExpandVisibility { Auto, Hidden }

    public class AdvTree : TreeView
    {
        private int _expandWidth = 16;

        public AdvTree()
        {
            Nodes = new NodeCollection(base.Nodes);
            CheckBoxes = false;
        }

        public new NodeCollection Nodes { get; }

        public new Node SelectedNode
        {
            get { return (Node)base.SelectedNode; }
            set { base.SelectedNode = value; }
        }

        /// <summary> Position of the selected node among the top-level nodes, or -1. </summary>
        public int SelectedIndex
        {
            get { return SelectedNode != null && SelectedNode.Parent == null ? SelectedNode.Index : -1; }
            set { SelectedNode = value >= 0 && value < Nodes.Count ? Nodes[value] : null; }
        }

        /// <summary> Width of the expand buttons; 0 hides them. </summary>
        public int ExpandWidth
        {
            get { return _expandWidth; }
            set
            {
                _expandWidth = value;
                ShowPlusMinus = value > 0;
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            var node = e.Node as Node;
            if (node != null && (!node.Selectable || !node.Enabled)) e.Cancel = true;
            base.OnBeforeSelect(e);
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            var node = e.Node as Node;
            if (node != null)
                node.RaiseBeforeCellCheck(node.Cells[0], new AdvTreeCellBeforeCheckEventArgs(node.Cells[0], node.Checked ? CheckState.Unchecked : CheckState.Checked));
            base.OnBeforeCheck(e);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            var node = e.Node as Node;
            if (node != null && node.ExpandVisibility == eNodeExpandVisibility.Hidden) e.Cancel = true;
            base.OnBeforeCollapse(e);
        }
    }

    public class Node : TreeNode
    {
        private bool _enabled = true;

        public Node()
        {
            Nodes = new NodeCollection(base.Nodes);
            Cells = new CellCollection(this);
        }

        public new NodeCollection Nodes { get; }

        public CellCollection Cells { get; }

        public bool Selectable { get; set; } = true;

        public eNodeExpandVisibility ExpandVisibility { get; set; }

        public Image Image { get; set; }

        public string Tooltip
        {
            get { return ToolTipText; }
            set { ToolTipText = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                ForeColor = value ? Color.Empty : SystemColors.GrayText;
            }
        }

        public bool Expanded
        {
            get { return IsExpanded; }
            set { if (value) Expand(); else Collapse(); }
        }

        /// <summary> Gives the node its first cell, the one showing the node's own text. </summary>
        public void CreateCells()
        {
            if (Cells.Count == 0) Cells.Add(new Cell());
        }

        protected virtual void OnBeforeCellCheck(Cell cell, AdvTreeCellBeforeCheckEventArgs e)
        {
        }

        internal void RaiseBeforeCellCheck(Cell cell, AdvTreeCellBeforeCheckEventArgs e)
        {
            OnBeforeCellCheck(cell, e);
        }
    }

    /// <summary> The child nodes of a tree or node. </summary>
    public class NodeCollection : IEnumerable
    {
        private readonly TreeNodeCollection _nodes;

        internal NodeCollection(TreeNodeCollection nodes)
        {
            _nodes = nodes;
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public Node this[int index]
        {
            get { return (Node)_nodes[index]; }
        }

        public void Add(Node node)
        {
            _nodes.Add(node);
        }

        public void Insert(int index, Node node)
        {
            _nodes.Insert(index, node);
        }

        public void Remove(Node node)
        {
            _nodes.Remove(node);
        }

        public void Clear()
        {
            _nodes.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }
    }

    /// <summary> The cells of a node, one per column; a cell asked for past the end is added. </summary>
    public class CellCollection
    {
        private readonly List<Cell> _cells = new List<Cell>();
        private readonly Node _node;

        internal CellCollection(Node node)
        {
            _node = node;
        }

        public int Count
        {
            get { return _cells.Count; }
        }

        public Cell this[int index]
        {
            get
            {
                while (_cells.Count <= index) Add(new Cell());
                return _cells[index];
            }
        }

        internal void Add(Cell cell)
        {
            cell.Node = _node;
            _cells.Add(cell);
        }
    }

    public class Cell
    {
        internal Node Node { get; set; }

        public object Tag { get; set; }

        public CellImages Images { get; } = new CellImages();

        /// <summary> The first cell's check is the node's own check box. </summary>
        public bool Checked
        {
            get { return Node != null && Node.Cells[0] == this ? Node.Checked : _checked; }
            set { if (Node != null && Node.Cells[0] == this) Node.Checked = value; else _checked = value; }
        }

        private bool _checked;
    }

    public class CellImages
    {
        public Image Image { get; set; }
    }

    public class AdvTreeCellBeforeCheckEventArgs : EventArgs
    {
        public AdvTreeCellBeforeCheckEventArgs(Cell cell, CheckState newCheckState)
        {
            Cell = cell;
            NewCheckState = newCheckState;
        }

        public Cell Cell { get; }

        public CheckState NewCheckState { get; }
    }
}
