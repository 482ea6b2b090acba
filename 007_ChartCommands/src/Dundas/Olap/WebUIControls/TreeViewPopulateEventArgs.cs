/*
 * Carries one OlapTreeNode for a tree-populate event, set by an internal constructor and readable
 * or replaceable through Node.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using Dundas.Olap.Data;
using Dundas.Olap.Manager;
using System.Drawing.Design;



namespace Dundas.Olap.WebUIControls
{
    /// <summary>
    /// The TreeView event objects
    /// </summary>
    public class TreeViewPopulateEventArgs
    {
        OlapTreeNode node;

        /// <summary>
        /// Internal, so only code in this assembly can create instances.
        /// </summary>
        internal TreeViewPopulateEventArgs(OlapTreeNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// The node object
        /// </summary>
        public OlapTreeNode Node
        {
            get { return node; }
            // No null check; a null value is stored as given.
            set { node = value; }
        }
    }
}
