namespace Shell
{
	using System.Windows.Forms;

	/// <summary>
	/// Base of the tree nodes that stand for a file: PathName is the folder of the file, ending
	/// with a separator, and the node's Text its name.
	/// </summary>
	public class ConfigNodeBase:System.Windows.Forms.TreeNode{
		private string pathName = "";

		public string PathName {
			get{return pathName;}
			set{pathName = value;}
		}

		public virtual string GetStoragePath(){
			return pathName;
		}

		/// <summary>
		/// Drops the subtree of this node; the children clear their own first.
		/// </summary>
		public void ClearChildrenNode(){
			foreach(TreeNode tn in Nodes){
				if (tn is ConfigNodeBase) {
					((ConfigNodeBase)tn).ClearChildrenNode();
				}
			}
			Nodes.Clear();
		}
	}
}
