using System.Collections.Generic;

using DevComponents.AdvTree;
using GARVARO.Infrastructure.Collection;

namespace GARVARO.Infrastructure.GUI.Behavior
{
    /// <summary>
    /// Base class for loading AdvTree data
    /// Allows some default actions, which can be overwritten
    /// </summary>
    /// <typeparam name="TTop"></typeparam>
    /// <typeparam name="TItem"></typeparam>
    /// <typeparam name="TColProvider"></typeparam>
    public abstract class TreeBehaviorBase<TTop, TItem, TColProvider>
        where TTop : class, ICollectionItem<TTop, TColProvider>
        where TItem : class
    {
        /// <summary>
        /// Returns the main objects
        /// </summary>
        /// <returns></returns>
        protected abstract List<TTop> GetList();

        /// <summary>
        /// Updates the main node
        /// </summary>
        /// <param name="node"></param>
        protected abstract void UpdateTopNode(Node node);

        /// <summary>
        /// Returns the sub objects
        /// </summary>
        /// <param name="topObj"></param>
        /// <returns></returns>
        protected virtual List<TItem> GetSubItems(TTop topObj)
        {
            return new List<TItem>();
        }

        /// <summary>
        /// After a node has been created
        /// </summary>
        /// <param name="node"></param>
        protected virtual void NodeCreated(Node node)
        {

        }

        /// <summary>
        /// Whether an sub-item still exists
        /// </summary>
        /// <param name="topObj"></param>
        /// <param name="itemObj"></param>
        /// <returns></returns>
        protected virtual bool ItemExists(TTop topObj, TItem itemObj)
        {
            return false;
        }

        /// <summary>
        /// Whether an node should be identified as representing an sub-item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nodeItem"></param>
        /// <returns></returns>
        protected abstract bool SubItemsEquals(TItem item, TItem nodeItem);

        /// <summary>
        /// Update an sub-node
        /// </summary>
        /// <param name="subNode"></param>
        protected virtual void UpdateSubNode(Node subNode)
        {
        }

        /// <summary>
        /// Syncs top nodes with GetList by ID, then sub nodes with GetSubItems. Returns true only
        /// when a sub node was created; removed nodes and new top nodes leave it false.
        /// </summary>
        public bool UpdateTree(AdvTree tree)
        {
            bool structureUpdate = false;
            List<TTop> allObjects = GetList();
            List<Node> removeNodes = new List<Node>();
            //Remove top nodes that no longer exist
            foreach (Node tn in tree.Nodes)
            {
                // Top nodes whose Tag is not a TTop are never removed here.
                TTop collectionItem = tn.Tag as TTop;
                if (collectionItem != null && !allObjects.Exists(delegate(TTop t) { return ((ICollectionItemBase)t).ID == ((ICollectionItemBase)collectionItem).ID; }))
                    removeNodes.Add(tn);
            }
            // Removal happens in a second loop because removing inside the first foreach would
            // change the collection being enumerated.
            foreach (Node tn in removeNodes)
            {
                tree.Nodes.Remove(tn);
            }
            //Insert new objects
            foreach (TTop topObject in allObjects)
            {
                Node node = null;
                //Used existing nodes?
                foreach (Node tn in tree.Nodes)
                {
                    TTop t = (tn.Tag as TTop);
                    if (t != null && ((ICollectionItemBase)t).ID == ((ICollectionItemBase)topObject).ID)
                    {
                        node = tn;
                        break;
                    }
                }
                //Otherwise create
                if (node == null)
                {
                    node = new Node();
                    // The node is already in the tree, with its Tag and cells set, when
                    // NodeCreated runs.
                    tree.Nodes.Add(node);
                    node.Tag = topObject;
                    node.CreateCells();
                    NodeCreated(node);
                }
                // Runs for every listed object, whether its node was found or just created.
                UpdateTopNode(node);
            }

            //Remove sub nodes that no longer exist
            removeNodes = new List<Node>();
            foreach (Node pn in tree.Nodes)
            {
                TTop t = (pn.Tag as TTop);
                foreach (Node sn in pn.Nodes)
                {
                    TItem item = (sn.Tag as TItem);
                    // Sub nodes with a non-TItem Tag are kept. The default ItemExists returns
                    // false, so without an override every tagged sub node is removed and recreated
                    // on each call.
                    if (item != null)
                        if (!ItemExists(t, item))
                            removeNodes.Add(sn);
                }
            }
            foreach (Node tn in removeNodes)
            {
                tn.Remove();
            }
            //Insert new objects
            foreach (Node pn in tree.Nodes)
            {
                TTop t = (pn.Tag as TTop);
                // t is null for top nodes whose Tag is not a TTop, so GetSubItems must accept
                // null.
                foreach (TItem subObject in GetSubItems(t))
                {
                    Node node = null;
                    //Used existing nodes?
                    foreach (Node tn in pn.Nodes)
                    {
                        TItem t2 = (tn.Tag as TItem);
                        // t2 is null for sub nodes without a TItem Tag, so SubItemsEquals must
                        // accept a null second argument.
                        if (SubItemsEquals(subObject, t2))
                        {
                            node = tn;
                            break;
                        }
                    }
                    //Otherwise create
                    if (node == null)
                    {
                        node = new Node();
                        pn.Nodes.Add(node);
                        node.CreateCells();
                        structureUpdate = true;
                    }
                    // Tag is set again on matched nodes too, so each node holds the latest object
                    // from GetSubItems.
                    node.Tag = subObject;
                    UpdateSubNode(node);
                }
            }
            return structureUpdate;
        }
    }
}
