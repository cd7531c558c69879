/*
 * Lists a file's properties in a headerless two-column list filled once in the constructor. Name
 * and folder always appear; size and times only when the file exists then.
 */
namespace Shell
{
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// The file page of an output's properties document: name, folder, size and times.
	/// </summary>
	public class FilePropertiesPanel : WeifenLuo.WinFormsUI.Content
	{
		private ListView list;

		public FilePropertiesPanel(FileInfo file)
		{
			list = new ListView();
			list.Dock = DockStyle.Fill;
			list.View = View.Details;
			list.HeaderStyle = ColumnHeaderStyle.None;
			list.Columns.Add("Property", 120);
			list.Columns.Add("Value", 400);
			Controls.Add(list);
			Text = TabText = "File";
			// HideOnClose hides the page when its tab closes, instead of disposing it.
			HideOnClose = true;
			Add("Name", file.Name);
			Add("Folder", file.DirectoryName);
			if (file.Exists)
			{
				// "N0" groups digits, e.g. 1234567 shows as "1,234,567 Bytes" under an English
				// culture.
				Add("Size", file.Length.ToString("N0") + " Bytes");
				Add("Created", file.CreationTime.ToString());
				Add("Modified", file.LastWriteTime.ToString());
			}
		}

		private void Add(string name, string value)
		{
			list.Items.Add(new ListViewItem(new string[] { name, value }));
		}
	}
}
