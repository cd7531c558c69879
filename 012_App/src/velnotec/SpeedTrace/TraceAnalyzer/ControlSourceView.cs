/*
 * Shows a source file as a flat, read-only list of lines in a virtual tree, with a pinned line
 * column and highlighted rows, inside a pane that can dock or float. The tree's DataSource is a
 * SourceData: Source_GetChildren supplies its Lines as the root's rows, and Source_GetCellData
 * fills each cell and restyles rows listed in HighlightedRows. The two dialog helpers ask the user
 * for a debug-info or source location; Cancel throws "SOURCE_LINKAGE_ABORTED" and Ignore returns
 * null. While no file is shown, OnLayout and the Resolve Source menu both work from lastAttempt.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;
using WeifenLuo.WinFormsUI;
using velnotec.SpeedTrace.TraceProcessing;
using velnotec.SpeedTrace;
using App.Ui;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
	public partial class SourceView : Content
	{
		#region Fields
		/// <summary>
		/// Null means no file is shown: the copy-path menu then puts "N/A" on the clipboard, and
		/// OnLayout goes back to lastAttempt.
		/// </summary>
		string		sourceFile = null;
		SourceTreeControl virtualTreeSourceCode;
		Column columnLine;
		Column columnSourceLine;
		ObjectRowBinding objectRowBinding1;
		ContextMenuStrip contextMenuStripSource;
		ToolStripMenuItem copyFilePathToolStripMenuItem;
		ToolStripMenuItem resolveSourceToolStripMenuItem;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Written only by AskForAssemblyPath; a later pick for the same assembly path overwrites
		/// the stored directory.
		/// </summary>
		private System.Collections.Hashtable sourcePathLinkage; // <string:path of symbol,string:path of source file>
		#endregion

		#region Public success/failure fields
		public SourceView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ConfigureContent();
			sourcePathLinkage = new System.Collections.Hashtable();
		}

		/// <summary>
		/// Clearing DataSource and calling UpdateRows makes the tree ask for children again, so
		/// Source_GetChildren returns null and the view empties.
		/// </summary>
		void RefreshControl()
		{
			Text = "Source: N/A";
			sourceFile = null;
			virtualTreeSourceCode.ResumeLayout(false);
			virtualTreeSourceCode.DataSource = null;
			virtualTreeSourceCode.UpdateRows();

		}

		/// <summary>
		/// The file dialog is prefilled with the .pdb name of fileName, so "Foo.dll" becomes
		/// "Foo.pdb"; the directory of the chosen file is returned, or null if the dialog is
		/// dismissed.
		/// </summary>
		string AskForBrowsePath(object target, string fileName, string InitialDirectory)
		{
			EntryList formMigrationFileSearchOption = new EntryList(fileName);
			formMigrationFileSearchOption.StartPosition = FormStartPosition.CenterScreen;
			formMigrationFileSearchOption.TopMost = true;
			DialogResult result = formMigrationFileSearchOption.ShowDialog();
			if (result == DialogResult.Cancel)
			{
				throw new Exception("SOURCE_LINKAGE_ABORTED");
			}
			else if (result == DialogResult.Ignore)
			{
				return null;
			}

			OpenFileDialog openFileDlg	= new OpenFileDialog();

			openFileDlg.InitialDirectory	= InitialDirectory;
			openFileDlg.FileName		= Path.ChangeExtension(fileName,".pdb");
			openFileDlg.Title		= String.Format("DebugInfo for:{0}",fileName);
			openFileDlg.Filter		= "Debug filter (*.pdb)| *.pdb";

			if (openFileDlg.ShowDialog()!= DialogResult.OK)
			{
				return null;
			}
			return Path.GetDirectoryName(openFileDlg.FileName);


		}

		/// <summary>
		/// Unlike AskForBrowsePath, dismissing the file dialog here also clears the view and
		/// throws; on success it returns the full path of the chosen file.
		/// </summary>
		string AskForAssemblyPath(string assemblyPath, string fileName)
		{
			SourceNotFoundForm formMigrationPropertyOption = new SourceNotFoundForm(fileName);
			formMigrationPropertyOption.StartPosition = FormStartPosition.CenterScreen;
			formMigrationPropertyOption.TopMost = true;
			DialogResult result = formMigrationPropertyOption.ShowDialog();
			if (result == DialogResult.Cancel)
			{
				throw new Exception("SOURCE_LINKAGE_ABORTED");
			}
			else if (result == DialogResult.Ignore)
			{
				return null;
			}

			OpenFileDialog openFileDlg	= new OpenFileDialog();

			openFileDlg.InitialDirectory	= Path.GetDirectoryName(assemblyPath);
			openFileDlg.FileName		= fileName;
			openFileDlg.Title		= String.Format("Browse Source:{0}",fileName);
			openFileDlg.Filter		= "Source files (*.cs;*.vb;*.cpp;*.cxx;*.aspx)|*.cs;*.vb;*.cpp;*.cxx;*.aspx|All Files (*.*)|*.*";

			if (openFileDlg.ShowDialog()!= DialogResult.OK)
			{
				RefreshControl();
				throw new Exception("SOURCE_LINKAGE_ABORTED");
			}
			string startupPath = Path.GetDirectoryName(openFileDlg.FileName);
			sourcePathLinkage[assemblyPath]= startupPath;
			return openFileDlg.FileName;
		}

		void ConfigureContent()
		{
			// Any dock side, the document area or floating is allowed; the pane first appears at
			// the bottom.
			DockableAreas				= (DockAreas.DockLeft|DockAreas.DockRight|DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document | DockAreas.Float);
			ShowHint					= DockState.DockBottom;
			AllowRedocking = true;
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding1 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding2 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SourceView));
			this.columnLine = new Infralution.Controls.VirtualTree.Column();
			this.columnSourceLine = new Infralution.Controls.VirtualTree.Column();
			this.virtualTreeSourceCode = new SourceTreeControl();
			this.objectRowBinding1 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			this.contextMenuStripSource = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyFilePathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resolveSourceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.virtualTreeSourceCode)).BeginInit();
			this.contextMenuStripSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// columnLine
			// 
			this.columnLine.Caption = "Line";
			this.columnLine.CellStyle.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.columnLine.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
			this.columnLine.Name = "columnLine";
			this.columnLine.Pinned = true;
			this.columnLine.Sortable = false;
			this.columnLine.Width = 60;
			// 
			// columnSourceLine
			// 
			this.columnSourceLine.AutoSizePolicy = Infralution.Controls.VirtualTree.ColumnAutoSizePolicy.AutoIncrease;
			this.columnSourceLine.Caption = null;
			this.columnSourceLine.CellStyle.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.columnSourceLine.Name = "columnSourceLine";
			this.columnSourceLine.Sortable = false;
			this.columnSourceLine.Width = 900;
			// 
			// virtualTreeSourceCode
			// 
			this.virtualTreeSourceCode.AllowAutoScrollMainColumn = false;
			this.virtualTreeSourceCode.AllowDrop = true;
			this.virtualTreeSourceCode.ColumnCustomizeFormTitle = "Customize Columns";
			this.virtualTreeSourceCode.Columns.Add(this.columnLine);
			this.virtualTreeSourceCode.Columns.Add(this.columnSourceLine);
			this.virtualTreeSourceCode.ContextMenuStrip = this.contextMenuStripSource;
			this.virtualTreeSourceCode.Dock = System.Windows.Forms.DockStyle.Fill;
			this.virtualTreeSourceCode.Location = new System.Drawing.Point(0, 0);
			this.virtualTreeSourceCode.MainColumnScrollOffsetX = 0;
			this.virtualTreeSourceCode.MinLevel = 0;
			this.virtualTreeSourceCode.Name = "virtualTreeSourceCode";
			this.virtualTreeSourceCode.RowBindings.Add(this.objectRowBinding1);
			this.virtualTreeSourceCode.RowSelectedUnfocusedStyle.BackColor = System.Drawing.Color.DimGray;
			this.virtualTreeSourceCode.RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.virtualTreeSourceCode.Size = new System.Drawing.Size(784, 368);
			this.virtualTreeSourceCode.TabIndex = 0;
			this.virtualTreeSourceCode.ChildrenRequired += new Infralution.Controls.VirtualTree.GetChildrenHandler(this.Source_GetChildren);
			this.virtualTreeSourceCode.CellDataRequired += new Infralution.Controls.VirtualTree.GetCellDataHandler(this.Source_GetCellData);
			// 
			// objectRowBinding1
			// 
			objectCellBinding1.Column = this.columnLine;
			objectCellBinding1.Field = null;
			objectCellBinding1.Style.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			objectCellBinding1.Style.BorderColor = System.Drawing.Color.Blue;
			objectCellBinding2.Column = this.columnSourceLine;
			objectCellBinding2.Field = null;
			objectCellBinding2.Style.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			objectCellBinding2.Style.ForeColor = System.Drawing.Color.Blue;
			this.objectRowBinding1.CellBindings.Add(objectCellBinding1);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding2);
			this.objectRowBinding1.Name = "objectRowBinding1";
			// 
			// contextMenuStripSource
			// 
			this.contextMenuStripSource.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resolveSourceToolStripMenuItem,
            this.copyFilePathToolStripMenuItem});
			this.contextMenuStripSource.Name = "contextMenuStripSource";
			this.contextMenuStripSource.Size = new System.Drawing.Size(191, 70);
			// 
			// copyFilePathToolStripMenuItem
			// 
			this.copyFilePathToolStripMenuItem.Name = "copyFilePathToolStripMenuItem";
			this.copyFilePathToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.copyFilePathToolStripMenuItem.Text = "&Copy Full Source Path";
			this.copyFilePathToolStripMenuItem.Click += new System.EventHandler(this.copyFilePathToolStripMenuItem_Click);
			// 
			// resolveSourceToolStripMenuItem
			// 
			this.resolveSourceToolStripMenuItem.Name = "resolveSourceToolStripMenuItem";
			this.resolveSourceToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.resolveSourceToolStripMenuItem.Text = "&Resolve Source";
			this.resolveSourceToolStripMenuItem.Click += new System.EventHandler(this.resolveSourceToolStripMenuItem_Click);
			// 
			// SourceView
			// 
			this.AutoHidePortion = 0.33D;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(784, 368);
			this.Controls.Add(this.virtualTreeSourceCode);
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SourceView";
			this.Text = "Source";
			((System.ComponentModel.ISupportInitialize)(this.virtualTreeSourceCode)).EndInit();
			this.contextMenuStripSource.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Each layout pass with no file shown assigns lastAttempt to Method again.
			if (sourceFile == null && lastAttempt != null)
			{
				Method	= lastAttempt;
			}
			base.OnLayout (levent);
		}

		#region Virtual Tee Related

		/// <summary>
		/// Only the root row, whose path is empty, has children: the Lines array. Null is returned
		/// when there is no data source, Lines is null or empty, and for every line row, so no row
		/// expands.
		/// </summary>
		void Source_GetChildren(object sender, GetChildrenEventArgs e)
		{
			e.Children = new ArrayList();
			if (e.Row.Path.Count == 0)
			{
				if (virtualTreeSourceCode.DataSource == null)
				{
					e.Children = null;
					return;
				}
				string[] arryLines = ((SourceData)virtualTreeSourceCode.DataSource).Lines;
				if (arryLines!=null && arryLines.Length>0)
				{
					e.Children	= arryLines;
					return;
				}
				else
				{
					e.Children	= null;
					return;
				}
			}
			else //no child
			{
				e.Children	= null;
				return;
			}
		}

		void Source_GetCellData(object sender, GetCellDataEventArgs e)
		{
			SourceData source	= (SourceData)virtualTreeSourceCode.DataSource;
			if (e.Column == columnLine)
			{
				e.CellData.Value = e.Row.RowIndex;
			}
			else
			{
				e.CellData.Value = e.Row.Item;
				// Contains compares with Equals, so entries must be the same type as RowIndex to
				// match. Matching rows get the binding style (light yellow, blue) for both even
				// and odd rows, so alternation doesn't hide the highlight.
				if (source!=null && source.HighlightedRows!=null && source.HighlightedRows.Contains(e.Row.RowIndex))
				{
					e.CellData.EvenStyle	= this.objectRowBinding1.CellBindings[e.Column].Style;
					e.CellData.OddStyle	= this.objectRowBinding1.CellBindings[e.Column].Style;
				}
				return;
			}
		}
		#endregion

		#region Context Menu
		private void resolveSourceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Errors from LoadFile, including a "SOURCE_LINKAGE_ABORTED" from the dialogs, are
				// passed to MainForm.ReportException and not rethrown.
				if (lastAttempt != null)
				{
					LoadFile(lastAttempt, true);
				}
			}
			catch(Exception ex)
			{
				MainForm.ReportException(ex);
			}
			
		}

		private void copyFilePathToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (sourceFile == null)
			{
				Clipboard.SetDataObject("N/A");
				return;
			}
			Clipboard.SetDataObject(sourceFile);
		}


		#endregion

	}
}

namespace App.Ui
{
	/// <summary>
	/// Payload set as the tree's DataSource: Lines become the rows, and HighlightedRows holds the
	/// indices of rows to restyle.
	/// </summary>
	public class SourceData
	{
		public  string[]	Lines;
		public  System.Collections.ArrayList	HighlightedRows;
	}
}
