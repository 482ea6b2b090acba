// The child nodes of a tree node or the root nodes of a tree view.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;

namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// Keeps nodes in insertion order and walks the tree recursively through each node's Nodes.
    /// That walk serves finding by path, bold marking, select-all and lists of expanded or checked
    /// paths. Node view state is saved and restored as an array with one entry per node.
    /// </summary>
    public class OlapTreeNodeCollection : IEnumerable<OlapTreeNode>, IStateManager
    {
        private readonly List<OlapTreeNode> nodes = new List<OlapTreeNode>();
        /// <summary>
        /// Either the tree view or a node, set by SetOwner or SetCollectionOwner; Control reads it.
        /// </summary>
        private object owner;
        private bool selectAllMode;
        private bool tracking;

        /// <summary>The node or tree view that holds the collection.</summary>
        public object Owner
        {
            get { return this.owner; }
        }

        public OlapTreeView Control
        {
            get
            {
                OlapTreeView tree = this.owner as OlapTreeView;
                if (tree != null)
                {
                    return tree;
                }

                OlapTreeNode node = this.owner as OlapTreeNode;
                // A node answers through its own Control, so nested collections reach the tree
                // through their chain of owners. With no owner the result is null.
                return node != null ? node.Control : null;
            }
        }

        public int Count
        {
            get { return this.nodes.Count; }
        }

        public OlapTreeNode this[int index]
        {
            get { return this.nodes[index]; }
        }

        /// <summary>Whether the nodes are all checked (true) or all unchecked (false) by default.</summary>
        public bool SelectAllMode
        {
            get { return this.selectAllMode; }
            set { this.selectAllMode = value; }
        }

        /// <summary>
        /// Changes only this collection's owner; the nodes already held keep their parent
        /// collection.
        /// </summary>
        public void SetCollectionOwner(OlapTreeNode node)
        {
            this.owner = node;
        }

        public void SetOwner(OlapTreeView tree)
        {
            this.owner = tree;
        }

        public OlapTreeNode Add(string text, string value)
        {
            OlapTreeNode node = new OlapTreeNode(text, value);
            this.Add(node);
            return node;
        }

        public void Add(OlapTreeNode node)
        {
            // The node gets this collection as its parent first. If tracking is already on, the
            // node starts tracking too, so changes made to it after adding are saved.
            node.SetParentCollection(this);
            this.nodes.Add(node);
            if (this.tracking)
            {
                ((IStateManager)node).TrackViewState();
            }
        }

        public void Insert(int index, OlapTreeNode node)
        {
            // Unlike Add, Insert does not start view state tracking on the node.
            node.SetParentCollection(this);
            this.nodes.Insert(index, node);
        }

        public void Clear()
        {
            // Removes the nodes but does not reset their parent collection.
            this.nodes.Clear();
        }

        /// <summary>
        /// Marks (bold) the node of a '/'-separated path of values below this collection, an item the
        /// report uses; a path that names no node of the tree is left alone.
        /// </summary>
        public void AddEditNode(string path)
        {
            OlapTreeNodeCollection collection = this;
            OlapTreeNode found = null;
            // Empty segments are skipped, so "/A//B/" walks A and then B. Each segment is matched
            // against Value at the current level only, and the first match wins.
            foreach (string value in path.Split('/'))
            {
                if (value.Length == 0)
                {
                    continue;
                }

                found = null;
                foreach (OlapTreeNode node in collection.nodes)
                {
                    if (node.Value == value)
                    {
                        found = node;
                        break;
                    }
                }

                if (found == null)
                {
                    // A missing segment ends the walk without marking anything, not even the nodes
                    // matched so far.
                    return;
                }

                collection = found.Nodes;
            }

            // Found is still null only when the path has no nonempty segment; nothing is marked
            // then.
            if (found != null)
            {
                found.Bold = true;
            }
        }

        /// <summary>Finds the node whose path (its values joined by '/') is the given one.</summary>
        public OlapTreeNode FindNodeByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            foreach (OlapTreeNode node in this.nodes)
            {
                string nodePath = node.Path;
                if (nodePath == path)
                {
                    return node;
                }

                // Descends only into a node whose path is followed by '/' in the searched path, so
                // node "A" is not searched for "AB/C". Example: for "A/B/C", node "A" matches the
                // prefix "A/" and its children are searched next.
                if (path.StartsWith(nodePath + "/"))
                {
                    OlapTreeNode found = node.Nodes.FindNodeByPath(path);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        /// <summary>Checks or unchecks every node as SelectAllMode says.</summary>
        public void SetSelectAll()
        {
            foreach (OlapTreeNode node in this.nodes)
            {
                // Children take the mode and are set before the node itself, so the whole subtree
                // ends up in the same checked state.
                node.Nodes.selectAllMode = this.selectAllMode;
                node.Nodes.SetSelectAll();
                node.CheckedState = this.selectAllMode ? NodeCheckState.Checked : NodeCheckState.Unchecked;
            }
        }

        /// <summary>Appends the paths of the expanded nodes, each followed by ';'.</summary>
        public void GetExpandedNodes(StringBuilder sb)
        {
            foreach (OlapTreeNode node in this.nodes)
            {
                if (node.Expanded)
                {
                    // Parents come before their children. Example: A and A/B expanded gives
                    // "A;A/B;". Children of collapsed nodes are still visited.
                    sb.Append(node.Path).Append(';');
                }

                node.Nodes.GetExpandedNodes(sb);
            }
        }

        /// <summary>Appends the paths of the checked nodes, each followed by ';'.</summary>
        public void GetCheckedNodes(StringBuilder sb, OlapTreeView tree)
        {
            foreach (OlapTreeNode node in this.nodes)
            {
                if (node.CheckedState == NodeCheckState.Checked)
                {
                    // Same order as GetExpandedNodes; nodes in any state other than Checked are
                    // left out.
                    sb.Append(node.Path).Append(';');
                }

                node.Nodes.GetCheckedNodes(sb, tree);
            }
        }

        public IEnumerator<OlapTreeNode> GetEnumerator()
        {
            return this.nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.nodes.GetEnumerator();
        }

        bool IStateManager.IsTrackingViewState
        {
            get { return this.tracking; }
        }

        void IStateManager.TrackViewState()
        {
            this.tracking = true;
            foreach (OlapTreeNode node in this.nodes)
            {
                ((IStateManager)node).TrackViewState();
            }
        }

        object IStateManager.SaveViewState()
        {
            // An empty collection saves null. LoadViewState returns early on null, so nodes added
            // before loading are kept.
            if (this.nodes.Count == 0)
            {
                return null;
            }

            object[] states = new object[this.nodes.Count];
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = ((IStateManager)this.nodes[i]).SaveViewState();
            }

            return states;
        }

        void IStateManager.LoadViewState(object state)
        {
            object[] states = state as object[];
            if (states == null)
            {
                return;
            }

            // Rebuilds the collection from the saved states. Each node is created fresh, loaded
            // and then added through Add, which sets its parent and starts tracking if tracking is
            // on.
            this.nodes.Clear();
            foreach (object nodeState in states)
            {
                OlapTreeNode node = new OlapTreeNode();
                ((IStateManager)node).LoadViewState(nodeState);
                this.Add(node);
            }
        }
    }
}
