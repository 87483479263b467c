using DevComponents.AdvTree;

namespace GARVARO.Infrastructure.DNB{
public static class AdvTreeHelper
{
    
    /// <summary>
    /// Move selected node up
    /// </summary>
    /// <param name="tree"></param>
    public static void MoveUp(AdvTree tree)
    {
        // Works on top-level nodes only. Expects CanMoveUp to be true, since the node is
        // reinserted at Index - 1.
        if (tree.SelectedNode != null)
        {
            Node node = tree.SelectedNode;
            int oldIndex = node.Index;
            // The node is removed and reinserted, so the selection is set again afterwards.
            tree.Nodes.Remove(node);
            tree.Nodes.Insert(oldIndex - 1, node);
            tree.SelectedNode = node;
        }
    }
    
    /// <summary>
    /// Is node a candidate for moving?
    /// </summary>
    /// <param name="tree"></param>
    /// <returns></returns>
    public static bool CanMoveUp(AdvTree tree)
    {
        return tree.SelectedIndex >= 1;
    }
    
    /// <summary>
    /// Move selected node down
    /// </summary>
    /// <param name="tree"></param>
    public static void MoveDown(AdvTree tree)
    {
        if (tree.SelectedNode != null)
        {
            Node node = tree.SelectedNode;
            int oldIndex = node.Index;
            tree.Nodes.Remove(node);
            // After removal the list is one shorter, so with 3 nodes and index 1 the insert goes
            // at 2, which is the end.
            tree.Nodes.Insert(oldIndex + 1, node);
            tree.SelectedNode = node;
        }
    }

    /// <summary>
    /// Is node a candidate for moving?
    /// </summary>
    /// <param name="tree"></param>
    /// <returns></returns>
    public static bool CanMoveDown(AdvTree tree)
    {
        // The last index is excluded. With 4 nodes, only indices 0 to 2 can move down.
        return tree.SelectedIndex >= 0 && tree.SelectedIndex < tree.Nodes.Count - 1;
    }

    /// <summary>
    /// Remove selected item, and try to select next/previous item
    /// </summary>
    /// <param name="tree"></param>
    public static void RemoveAndSelect(AdvTree tree)
    {
        if (tree.SelectedNode != null)
        {
            int selIndex = tree.SelectedIndex;
            tree.Nodes.Remove(tree.SelectedNode);
            // Prefers the node that slid into the removed slot, then the previous one. Removing
            // index 2 of 3 selects index 1. If no nodes are left, nothing is selected.
            if (tree.Nodes.Count > selIndex)
                tree.SelectedIndex = selIndex;
            else if (tree.Nodes.Count > selIndex - 1 && selIndex - 1 >= 0)
                tree.SelectedIndex = selIndex - 1;
        }
    }

}
}
