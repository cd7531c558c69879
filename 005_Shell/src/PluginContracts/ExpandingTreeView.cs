/*
 * Makes a tree view expand and select the node under a left double-click, and select the node
 * under a single right click without expanding it, so right-clicking moves the selection.
 */
namespace PluginContracts
{
	using System.Windows.Forms;
	using Infralution.Controls;
	using Infralution.Controls.VirtualTree;
	using ipTrackUserInterfacePro.Views;
	using velnotec.ipTrace.Common.Errors;

	class ExpandingTreeView: System.Windows.Forms.TreeView {
		protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDoubleClick (e);
			if (e.Button == MouseButtons.Left)
			{
				// HitTest gives a null Node over empty space, and then nothing changes.
				System.Windows.Forms.TreeNode n = HitTest(e.X, e.Y).Node;
				if (n != null) {
					n.Expand();
					this.SelectedNode = n;
				}
			}
		}
		protected override void OnMouseClick (MouseEventArgs e)
		{
			base.OnMouseClick (e);
			if (e.Button == MouseButtons.Right
				&& e.Clicks == 1)
			{
				System.Windows.Forms.TreeNode n = HitTest(e.X, e.Y).Node;
				if (n != null) {
					this.SelectedNode = n;
				}
			}
		}



	}




}
