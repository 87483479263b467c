/*
 * Adapts the tree for flat lists of SuperComboItem: while the popup is open each root node shows
 * its ExtendedDescription, and on close it goes back to Description, so the closed box shows the
 * shorter text. An optional suffix is appended to each item's Description when items are added.
 * Indent and expand width are set to zero so root items sit flush without tree spacing. The popup
 * handlers and GetAllValues read only root-level nodes and take each one's Tag as a
 * SuperComboItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVARO.Infrastructure.GUI;
using DevComponents.DotNetBar.Controls;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using DevComponents.Editors;

namespace GARVARO.Infrastructure.GUI
{
    public class ComboTreeSuperCollection<T> : ComboTreeItemCollection<T>
    {
        private string _descriptionSuffix;
        public ComboTreeSuperCollection(ComboTree cmt, string descriptionSuffix = null)
            : base(cmt)
        {
            cmt.PopupOpen += (e, x) =>
            {
                foreach (Node item in this.cmt.Nodes)
                {
                    SuperComboItem<T> superComboItem = item.Tag as SuperComboItem<T>;
                    // Swaps the label for the open list only; cmt_PopupClose restores it.
                    item.Text = superComboItem.ExtendedDescription;
                }
            };
            cmt.PopupClose += this.cmt_PopupClose;
            this._descriptionSuffix = descriptionSuffix;
            cmt.AdvTree.ExpandWidth = 0;
            cmt.AdvTree.Indent = 0;
        }
        private void cmt_PopupClose(object e, EventArgs x)
        {
            foreach (Node item in this.cmt.Nodes)
            {
                SuperComboItem<T> superComboItem = item.Tag as SuperComboItem<T>;
                item.Text = superComboItem.Description;
            }
        }
        /// <summary>
        /// Values come back in root-node order.
        /// </summary>
        public List<T> GetAllValues()
        {
            List<T> allValues = new List<T>();
            foreach (var itemNode in this.cmt.Nodes)
            {
                SuperComboItem<T> superComboItem = ((Node)itemNode).Tag as SuperComboItem<T>;
                allValues.Add(superComboItem.Value);
            }
            return allValues;
        }
        public void AddSuperItems(List<SuperComboItem<T>> itemList, bool imageColumn = false)
        {
            if (this._descriptionSuffix != null)
            {
                // The caller's items are changed in place, so adding the same list twice stacks
                // the suffix: "Main" with " (x)" becomes "Main (x)", then "Main (x) (x)".
                itemList.ForEach(e =>
                    {
                        e.Description = e.Description = e.Description + this._descriptionSuffix;
                    });
            }
            if (imageColumn)
            {
                // Cast builds a new list of the same item objects, so the nodes' Tags still point
                // at the SuperComboItem instances the popup handlers read.
                this.AddWithImageColumn(itemList.Cast<ComboItem<T>>().ToList(), cmt.Nodes);
                return;
            }
            this.AddItems(itemList.Cast<ComboItem<T>>().ToList(), cmt.Nodes);
        }
        protected void AddWithImageColumn(List<ComboItem<T>> itemList, NodeCollection parentNodeCollection)
        {
            foreach (var item in itemList)
            {
                Node node = new Node();
                parentNodeCollection.Add(node);
                node.Text = (string)item.Description;
                node.CreateCells();
                // The image goes into the second cell rather than node.Image, giving it its own
                // column; this needs CreateCells to produce at least two cells.
                node.Cells[1].Images.Image = item.Image;
                if (item.Tooltip != null)
                {
                    node.Tooltip = item.Tooltip;
                }
                node.Tag = item;
                this.ItemCount++;
            }
        }
    }
}
