/*
 * Tree node for a group. ClearChildNodes first lets each ConfigNodeBase child clear its own
 * children, then removes all direct children.
 */
namespace Shell
{
	using System.Windows.Forms;

	public class GroupNode:System.Windows.Forms.TreeNode{
		public GroupNode ()
		{
		}
		public void ClearChildNodes(){
			foreach(System.Windows.Forms.TreeNode tn in Nodes){
				if (tn is ConfigNodeBase) {
					ConfigNodeBase item = (ConfigNodeBase)tn;
					item.ClearChildrenNode ();
				}
			}
			Nodes.Clear ();
		}
	}
}
