/*
 * Wraps a ComboTree control so it can be filled from lists of ComboItem objects and its selection
 * read and set by item value rather than by node. Items go either straight under the root or under
 * a section header node that is expanded and not selectable. Each item node keeps its ComboItem in
 * Tag, and the value lookup, selection and enable methods all find nodes by reading that Tag back.
 * ItemCount counts item nodes only, and the constructor and ClearAll both empty the tree and reset
 * it to zero.
 */
using System;
using System.Collections.Generic;
using GARVARO.Infrastructure.GUI;
using DevComponents.DotNetBar.Controls;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using DevComponents.Editors;

namespace GARVARO.Infrastructure.GUI
{
    public class ComboTreeItemCollection<T>
    {
        protected ComboTree cmt;
        /// <summary>
        /// Raised once per item node added through AddItems; section headers never add to it.
        /// </summary>
        private int _ItemCount = 0;
        private bool _showExpand;
        public ComboTreeItemCollection(ComboTree cmt, bool showExpand = true)
        {
            this.cmt = cmt;
            _showExpand = showExpand;
            // Any nodes already in the control are dropped, so ItemCount matches what the tree
            // holds from the start.
            cmt.Nodes.Clear();
            this.ItemCount = 0;
        }
        public int ItemCount
        {
            get
            {
                return _ItemCount;
            }
            protected set
            {
                _ItemCount = value;
            }
        }
        public void ClearAll()
        {
            cmt.Nodes.Clear();
            this.ItemCount = 0;
        }
        public void AddSection(string text, List<ComboItem<T>> itemList)
        {
            // The header gets no Tag, so value lookups pass over it.
            Node rootNode = new Node();
            rootNode.Text = text;
            rootNode.Selectable = false;
            rootNode.Expanded = true;
            if (!_showExpand)
            {
                rootNode.ExpandVisibility = DevComponents.AdvTree.eNodeExpandVisibility.Hidden;
            }
            this.cmt.Nodes.Add(rootNode);
            this.AddItems(itemList, rootNode.Nodes);
        }
        public void AddItems(List<ComboItem<T>> itemList)
        {
            this.AddItems(itemList, cmt.Nodes);
        }
        /// <summary>
        /// Linear scan of one collection only; nodes without a ComboItem tag are skipped, and with
        /// duplicate values the first match in order wins.
        /// </summary>
        private Node GetNodeByValue(NodeCollection nodeCollection, T value)
        {
            Node rtnNode = null;
            for (int i = 0; i < nodeCollection.Count; i++)
            {
                Node thisNode = nodeCollection[i];
                var comboItem = thisNode.Tag as ComboItem<T>;
                if (comboItem == null)
                {
                    continue;
                }
                if (comboItem.Value.Equals(value))
                {
                    rtnNode = thisNode;
                    break;
                }
            }
            return rtnNode;
        }
        /// <summary>
        /// Looks inside every section first and only then at root level, so a value present in both
        /// resolves to the section's node; nodes deeper than one level below the root are never
        /// searched.
        /// </summary>
        private Node GetNodeByValue(T value)
        {
            Node rtnNode = null;
            foreach (Node item in cmt.Nodes)
            {
                rtnNode = GetNodeByValue(item.Nodes, value);
                if (rtnNode != null) { break; }
            }
            if (rtnNode == null)
            {
                rtnNode = GetNodeByValue(cmt.Nodes, value);
            }
            return rtnNode;
        }
        protected void AddItems(List<ComboItem<T>> itemList, NodeCollection parentNodeCollection)
        {
            foreach (var item in itemList)
            {
                Node node = new Node();
                node.Text = (string)item.Description;
                node.Image = item.Image;
                if (item.Tooltip != null)
                {
                    node.Tooltip = item.Tooltip;
                }
                // The item itself is kept on the node; GetNodeByValue and GetSelected rely on this
                // link.
                node.Tag = item;
                parentNodeCollection.Add(node);
                this.ItemCount++;
            }
        }
        public void SetSelected(T value)
        {
            Node node = GetNodeByValue(value);
            if (node != null)
            {
                this.cmt.SelectedNode = node;
            }
        }
        /// <summary>
        /// The fallback is tried only when nothing is selected afterwards: if value is missing but
        /// an earlier selection exists, that earlier node stays selected and fallbackValue is
        /// ignored.
        /// </summary>
        public void SetSelected(T value, T fallbackValue)
        {
            Node node = GetNodeByValue(value);
            if (node != null)
            {
                this.cmt.SelectedNode = node;
            }
            if (this.cmt.SelectedNode == null)
            {
                node = GetNodeByValue(fallbackValue);
                if (node != null)
                {
                    this.cmt.SelectedNode = node;
                }
            }
        }
        /// <summary>
        /// With no selection this yields default(T), e.g. 0 for int or null for a reference type.
        /// </summary>
        public T GetSelected()
        {
            if (this.cmt.SelectedNode != null)
            {
                return ((ComboItem<T>)this.cmt.SelectedNode.Tag).Value;
            }
            return default(T);
        }
        /// <summary>
        /// An identifier with no matching node is ignored without any signal.
        /// </summary>
        public void SetEnabled(T identifier, bool enabled, bool selectable)
        {
            Node node = GetNodeByValue(identifier);
            if (node != null)
            {
                node.Enabled = enabled;
                node.Selectable = selectable;
            }
        }
    }
}
