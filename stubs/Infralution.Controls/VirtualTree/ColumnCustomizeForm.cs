// Stand-in for the column customizing dialog of a commercial tree-grid control
// (Infralution.Controls.VirtualTree), which no registry serves. Written from its callers in this
// repository, over plain Windows Forms: a checked list of the tree's columns; checking one shows it.
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Controls.VirtualTree
{
	public class ColumnCustomizeForm : Form
	{
		private readonly CheckedListBox list = new CheckedListBox();
		private VirtualTree tree;

		public ColumnCustomizeForm()
		{
			Text = "Customize Columns";
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			ClientSize = new Size(200, 240);
			list.Dock = DockStyle.Fill;
			list.CheckOnClick = true;
			list.ItemCheck += delegate (object sender, ItemCheckEventArgs e)
			{
				((Column)list.Items[e.Index]).Active = e.NewValue == CheckState.Checked;
				tree.UpdateRowData();
				tree.PerformLayout();
			};
			Controls.Add(list);
		}

		/// <summary>The tree whose columns are listed.</summary>
		public VirtualTree Tree
		{
			get { return tree; }
			set
			{
				tree = value;
				list.Items.Clear();
				foreach (Column column in value.Columns)
				{
					list.Items.Add(column, column.Active);
				}
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// the tree keeps the dialog to show it again
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
