/*
 * Shows a loaded assembly's modules, namespaces, types and methods as four columns of a virtual
 * tree. On Load it loads the path held in AssemblyString. The Assembly menu can reload either a
 * file picked in a dialog or that assembly together with its referenced assemblies, and both
 * commands clear loadedAssemblies first. The tool-strip filter refreshes the rows, then expands
 * every row when the text is non-empty or collapses them when it is empty. FromTrigger and
 * FromFilter choose the context menu, and its "As Trigger" and "As Filter" items both go to the
 * tree's double-click handler.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Infralution.Controls.VirtualTree;


namespace Shell
{
	public partial class ReflectionBrowserForm : Form
	{
		private VirtualTree virtualTree;
		private Column columnMethods;
		private Column columnTypes;
		private Column columnModules;
		private MainMenu mainMenu;
		private MenuItem menuAssembly;
		private MenuItem menuLoadReferenced;
		private MenuItem menuLoadAssembly;
		private Column columnNamespaces;
		private System.Windows.Forms.ContextMenu contextMenuTrigger;
		private System.Windows.Forms.MenuItem menuAsTrigger;
		private System.Windows.Forms.MenuItem menuTriggerProperties;
		private System.Windows.Forms.ContextMenu contextMenuFilter;
		private System.Windows.Forms.MenuItem menuAsFilter;
		private System.Windows.Forms.MenuItem menuFilterProperties;
		private System.Windows.Forms.ContextMenu contextMenuDefault;
		private System.Windows.Forms.MenuItem menuProperties;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripTextBox toolStripFilter;
		private ObjectRowBinding objectRowBindingWeakVisible;
		private ToolStripButton filterApply;
		private ToolStripLabel toolStripLabelFilter;
		public AssemblyPathHandler PathCallback;
		private string assemblyString;
		/// <summary>
		/// Both load commands empty this list first, and menuLoadReferenced_Click passes it by ref
		/// to AddReferencedAssemblies.
		/// </summary>
		private ArrayList loadedAssemblies;
		public RowComparer Comparer;
		/// <summary>
		/// FromTrigger is checked before FromFilter when choosing a context menu, so if both are
		/// set, the trigger menu wins.
		/// </summary>
		private bool fromTrigger;
		private bool fromFilter;
		private System.ComponentModel.IContainer components;

		public bool FromFilter
		{
			get{ return fromFilter; }
			set{ fromFilter =  value; }
		}

		public bool FromTrigger
		{
			get{ return fromTrigger; }
			set{ fromTrigger =  value; }
		}

		/// <summary>
		/// The assembly string
		/// </summary>
		public string AssemblyString
		{
			get{ return  assemblyString; }
			set{ assemblyString =  value; }
		}

		/// <summary>
		/// Pressing Return in the filter box takes the same path as the Apply button. It passes
		/// null sender and args, which filterApply_Click never reads.
		/// </summary>
		private void FilterKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				this.filterApply_Click(null, null);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form Designer generierter Code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReflectionBrowserForm));
			columnModules = new Infralution.Controls.VirtualTree.Column();
			columnNamespaces = new Infralution.Controls.VirtualTree.Column();
			columnTypes = new Infralution.Controls.VirtualTree.Column();
			columnMethods = new Infralution.Controls.VirtualTree.Column();
			virtualTree = new Infralution.Controls.VirtualTree.VirtualTree();
			objectRowBindingWeakVisible = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			contextMenuTrigger = new System.Windows.Forms.ContextMenu();
			menuAsTrigger = new System.Windows.Forms.MenuItem();
			menuTriggerProperties = new System.Windows.Forms.MenuItem();
			mainMenu = new System.Windows.Forms.MainMenu(components);
			menuAssembly = new System.Windows.Forms.MenuItem();
			menuLoadAssembly = new System.Windows.Forms.MenuItem();
			menuLoadReferenced = new System.Windows.Forms.MenuItem();
			contextMenuFilter = new System.Windows.Forms.ContextMenu();
			menuAsFilter = new System.Windows.Forms.MenuItem();
			menuFilterProperties = new System.Windows.Forms.MenuItem();
			contextMenuDefault = new System.Windows.Forms.ContextMenu();
			menuProperties = new System.Windows.Forms.MenuItem();
			toolStrip = new System.Windows.Forms.ToolStrip();
			toolStripFilter = new System.Windows.Forms.ToolStripTextBox();
			filterApply = new System.Windows.Forms.ToolStripButton();
			toolStripLabelFilter = new System.Windows.Forms.ToolStripLabel();
			((System.ComponentModel.ISupportInitialize)(virtualTree)).BeginInit();
			toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// columnModules
			// 
			columnModules.Caption = "Modules";
			columnModules.Name = "Modules";
			columnModules.Sortable = false;
			columnModules.Width = 180;
			// 
			// columnNamespaces
			// 
			columnNamespaces.Caption = "Namespaces";
			columnNamespaces.Name = "Namespaces";
			columnNamespaces.Sortable = false;
			columnNamespaces.Width = 200;
			// 
			// columnTypes
			// 
			columnTypes.Caption = "Types";
			columnTypes.Name = "Types";
			columnTypes.Sortable = false;
			columnTypes.Width = 150;
			// 
			// columnMethods
			// 
			columnMethods.Caption = "Methods";
			columnMethods.Name = "Methods";
			columnMethods.Sortable = false;
			columnMethods.Width = 300;
			// 
			// virtualTree
			// 
			virtualTree.AllowDrop = true;
			virtualTree.AllowMultiSelect = false;
			virtualTree.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			virtualTree.Columns.Add(columnModules);
			virtualTree.Columns.Add(columnNamespaces);
			virtualTree.Columns.Add(columnTypes);
			virtualTree.Columns.Add(columnMethods);
			virtualTree.Location = new System.Drawing.Point(0, 38);
			virtualTree.MainColumn = columnModules;
			virtualTree.MainColumnScrollOffsetX = 0;
			virtualTree.Name = "virtualTree1";
			virtualTree.RowBindings.Add(objectRowBindingWeakVisible);
			virtualTree.Size = new System.Drawing.Size(736, 235);
			virtualTree.TabIndex = 0;
			virtualTree.ContextMenuChanged += new System.EventHandler(this.virtualTree_ContextMenuChanged);
			virtualTree.CellDoubleClick += new System.EventHandler(this.virtualTree_CellDoubleClick);
			virtualTree.DoubleClick += new System.EventHandler(this.virtualTree_DoubleClick);
			virtualTree.GetContextMenu += new Infralution.Controls.VirtualTree.GetContextMenuHandler(this.virtualTree_GetContextMenu);
			virtualTree.CellClick += new System.EventHandler(this.virtualTree_CellClick);
			// 
			// objectRowBindingWeakVisible
			// 
			objectRowBindingWeakVisible.Name = "objectRowBindingWeakVisible";
			objectRowBindingWeakVisible.Style.ForeColor = System.Drawing.Color.Gray;
			// 
			// contextMenuTrigger
			// 
			this.contextMenuTrigger.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			menuAsTrigger,
																			menuTriggerProperties});
			this.contextMenuTrigger.Popup += new System.EventHandler(this.contextMenuTrigger_Popup);
			// 
			// menuAsTrigger
			// 
			menuAsTrigger.Index = 0;
			menuAsTrigger.Text = "As Trigger";
			menuAsTrigger.Click += new System.EventHandler(this.menuAsTrigger_Click);
			// 
			// menuTriggerProperties
			// 
			menuTriggerProperties.Index = 1;
			menuTriggerProperties.Text = "Properties";
			menuTriggerProperties.Click += new System.EventHandler(this.menuProperties_Click);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   menuAssembly});
			// 
			// menuAssembly
			// 
			this.menuAssembly.Index = 0;
			this.menuAssembly.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   menuLoadAssembly,
																			   menuLoadReferenced});
			this.menuAssembly.Text = "Assembly";
			// 
			// menuLoadAssembly
			// 
			this.menuLoadAssembly.Index = 0;
			this.menuLoadAssembly.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuLoadAssembly.Text = "Load &Assembly ...";
			this.menuLoadAssembly.Click += new System.EventHandler(this.menuLoadAssembly_Click);
			// 
			// menuLoadReferenced
			// 
			this.menuLoadReferenced.Index = 1;
			this.menuLoadReferenced.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.menuLoadReferenced.Text = "Load &Referenced Assemblies";
			this.menuLoadReferenced.Click += new System.EventHandler(this.menuLoadReferenced_Click);
			// 
			// contextMenuFilter
			// 
			this.contextMenuFilter.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   menuAsFilter,
																			   menuFilterProperties});
			// 
			// menuAsFilter
			// 
			menuAsFilter.Index = 0;
			menuAsFilter.Text = "As Filter";
			menuAsFilter.Click += new System.EventHandler(this.menuAsFilter_Click);
			// 
			// menuFilterProperties
			// 
			menuFilterProperties.Index = 1;
			menuFilterProperties.Text = "Properties";
			menuFilterProperties.Click += new System.EventHandler(this.menuProperties_Click);
			// 
			// contextMenuDefault
			// 
			this.contextMenuDefault.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   menuProperties});
			// 
			// menuProperties
			// 
			menuProperties.Index = 0;
			menuProperties.Text = "Properties";
			menuProperties.Click += new System.EventHandler(this.menuProperties_Click);
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																				toolStripLabelFilter,
																				toolStripFilter,
																				filterApply});
			this.toolStrip.Location = new System.Drawing.Point(0, 0);
			this.toolStrip.Name = "toolStrip1";
			this.toolStrip.Size = new System.Drawing.Size(736, 25);
			this.toolStrip.TabIndex = 1;
			this.toolStrip.Text = "toolStrip1";
			// 
			// toolStripFilter
			// 
			this.toolStripFilter.Name = "toolStripFilter";
			this.toolStripFilter.Size = new System.Drawing.Size(400, 25);
			this.toolStripFilter.ToolTipText = "Filter : Enter a part of the desired namespace, class, method, property or cons" +
				"tructor.";
			// 
			// filterApply
			// 
			this.filterApply.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.filterApply.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.filterApply.Name = "filterApply";
			this.filterApply.Size = new System.Drawing.Size(38, 22);
			this.filterApply.Text = "Apply";
			this.filterApply.Click += new System.EventHandler(this.filterApply_Click);
			// 
			// toolStripLabelFilter
			// 
			this.toolStripLabelFilter.Name = "toolStripLabel1";
			this.toolStripLabelFilter.Size = new System.Drawing.Size(35, 22);
			this.toolStripLabelFilter.Text = "Filter:";
			// 
			// ReflectionBrowserForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(736, 273);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.virtualTree);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "FormReflex_VirtualTree";
			this.Text = "Reflection-Browser";
			this.Load += new System.EventHandler(this.ReflectionBrowserForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.virtualTree)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void ReflectionBrowserForm_Load(object sender, System.EventArgs e)
		{
			// AssemblyString must be set before the form loads, because this is the only place it
			// is read when the form opens.
			this.LoadAssembly(assemblyString);
			// Mono lays the filter box out at its text box's preferred width (1-2 px when empty)
			toolStripFilter.Control.MinimumSize = new System.Drawing.Size(400, 0);
		}

		private void virtualTree_CellDoubleClick(object sender, System.EventArgs e)
		{
		}

		private void virtualTree_CellClick(object sender, System.EventArgs e)
		{
		}

		private void menuLoadReferenced_Click(object sender, System.EventArgs e)
		{
			// Assembly.LoadFrom runs before the wait cursor is set, so a bad path goes straight to
			// the error box. The catch restores the arrow cursor for failures that happen later.
			try
			{
				// clear assemblies cache
				loadedAssemblies.Clear();
				// attach
				System.Reflection.Assembly assembly =
					System.Reflection.Assembly.LoadFrom(this.assemblyString);		
				// cursor to wait
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				this.AddReferencedAssemblies(assembly, ref this.loadedAssemblies);
				this.virtualTree.UpdateRows();

				// After the referenced assemblies are added, the tree is rebound to assemblyItems
				// and collapsed so that only the top rows show.
				this.virtualTree.DataSource = this.assemblyItems;
				this.virtualTree.RootRow.CollapseChildren(true);
				// cursor to normal
				this.Cursor = System.Windows.Forms.Cursors.Arrow;
			}
			catch(Exception ex)
			{
				this.Cursor = System.Windows.Forms.Cursors.Arrow;
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void menuLoadAssembly_Click(object sender, System.EventArgs e)
		{
			try
			{
				// clear assemblies cache
				loadedAssemblies.Clear();
				// Both lists are cleared before the dialog opens, so cancelling returns with them
				// empty.
				assemblyItems.Clear();

				System.Windows.Forms.OpenFileDialog dialog = 
					new System.Windows.Forms.OpenFileDialog();
				dialog.RestoreDirectory = true;
				dialog.Filter = "DLL files (*.dll)|*.dll|EXE files (*.exe)|*.exe|All Files (*.*)|*.*";
				dialog.FileName = "";
				dialog.CheckFileExists = true;
				dialog.CheckPathExists = true;

				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}				

				this.LoadAssembly(dialog.FileName);		

				this.virtualTree.RootRow.CollapseChildren(false);
			}
			catch(Exception ex)
			{
				MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void contextMenuTrigger_Popup(object sender, System.EventArgs e)
		{
		}

		private void menuAsTrigger_Click(object sender, System.EventArgs e)
		{
			this.virtualTree_DoubleClick(sender, e);
		}

		private void menuProperties_Click(object sender, System.EventArgs e)
		{
		}

		private void virtualTree_ContextMenuChanged(object sender, System.EventArgs e)
		{
		}

		private void virtualTree_GetContextMenu(object sender, Infralution.Controls.VirtualTree.GetContextMenuEventArgs e)
		{
			// Trigger mode is tested first, then filter mode. The default menu, which holds only
			// Properties, covers every other case.
			if (this.fromTrigger == true)
			{
				e.ContextMenu = this.contextMenuTrigger;
				return;
			}

			if (this.fromFilter == true)
			{
				e.ContextMenu = this.contextMenuFilter;
				return;
			}

			e.ContextMenu = this.contextMenuDefault;
		}

		private void menuAsFilter_Click(object sender, System.EventArgs e)
		{
			this.virtualTree_DoubleClick(sender, e);
		}

		/// <summary>
		/// Filtering the objects by the treepath.
		/// </summary>
		private void filterApply_Click(object sender, System.EventArgs e)
		{
			// The text is trimmed, and empty text becomes null. For example, "  Foo " becomes
			// "Foo" and every row is expanded, while "   " becomes null and every row is
			// collapsed. Any exception is swallowed, and only the cursor is restored.
			try
			{
				// cursor to wait
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

				// The rows are refreshed before they are expanded or collapsed, so the new layout
				// is built from updated rows.
				this.virtualTree.UpdateRows();
				string filter = this.toolStripFilter.Text.Trim();
				if (filter.Length == 0)
				{
					filter = null;
				}

				if (filter != null)
				{
					this.virtualTree.RootRow.ExpandChildren(true);
				}
				else
				{
					this.virtualTree.RootRow.CollapseChildren(true);
				}

				// cursor to normal
				this.Cursor = System.Windows.Forms.Cursors.Arrow;
			}
			catch
			{
				// cursor to normal
				this.Cursor = System.Windows.Forms.Cursors.Arrow;
			}
		}
	}//end ReflectionBrowserForm

}//end namespace
