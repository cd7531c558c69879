/*
 * Lists every call of one chosen function in a tree, and lets each call's row open into the chain
 * of its callers. A walks the call tree from its root depth first through CollectCalls, keeps the
 * result per function id in callCache, and binds it as the tree's DataSource. The tree then asks
 * ReversedCallStack for child rows and SwappedComplete for cell values, and CallCellData formats
 * the times with the unit that ProcessUnitChange stored. CleanUp must run before a new trace is
 * shown, because cached lists hold nodes of the old call tree. The column layout is saved to and
 * read from an XML config file, and a reset loads the layout from Trace_Data.config instead.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Infralution.Controls.VirtualTree;
using App.Ui;
using App.Lookup;
using System.Drawing;
using AppContext = App.Ui.AppContext;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
	/// <summary>
	/// A TraceView with assorted add-on for display of a calculated CallHistory
	/// </summary>
	public partial class CallHistoryView : WeifenLuo.WinFormsUI.Content, IMainView
	{
		#region events
		/// <summary>
		/// Event to notify about the Loading.
		/// </summary>
		public event LoadProgressHandler LoadProgress;

		/// <summary>
		/// Event to notify about cancellations.
		/// </summary>
		public event WasCanceledHandler WasCanceled;
		#endregion

		#region fields
		/// <summary>
		/// Unit handed to FormatDuration for the Total and Own cells; ProcessUnitChange is the only
		/// writer and sets 0.0 when no unit name is given.
		/// </summary>
		private double dTimeUnit;
		/// <summary>
		/// Maps a function id (boxed uint) to the ArrayList of its call nodes; A fills it and only
		/// CleanUp empties it.
		/// </summary>
		private System.Collections.Hashtable callCache;
		private System.Windows.Forms.MainMenu MainMenu;
		/// <summary>
		/// The Name values given to these columns in InitializeComponent are the keys CallCellData
		/// switches on, so renaming a column leaves its cells empty.
		/// </summary>
		private Infralution.Controls.VirtualTree.Column ID;
		private Infralution.Controls.VirtualTree.Column AbsoluteTime;
		private Infralution.Controls.VirtualTree.Column AbsoluteEndTime;
		private Infralution.Controls.VirtualTree.Column Thread;
		private Infralution.Controls.VirtualTree.Column Total;
		private Infralution.Controls.VirtualTree.Column Own;
		private CallHistoryTree myTree;
		private Infralution.Controls.VirtualTree.ObjectRowBinding objectRowBinding1;
		private Infralution.Controls.VirtualTree.ObjectRowBinding objectRowBindingWeakVisible;
		private Infralution.Controls.VirtualTree.Column Function;
		private System.Windows.Forms.ContextMenu treeMenu;
		private System.Windows.Forms.MenuItem miShowInTraceView;
		private System.Windows.Forms.MenuItem treeMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem miResetToDefault;
		private Infralution.Controls.VirtualTree.ObjectRowBinding objectRowBinding2;
		private Infralution.Controls.VirtualTree.Column FunctionArguments;
		private Infralution.Controls.VirtualTree.Column FunctionResult;
		private System.Windows.Forms.MenuItem miCopyCompleteInformation;
		private System.Windows.Forms.MenuItem miSep2;
		#endregion


		#region initialization
		/// <summary>
		/// Constructor: the designer part, the docking, and the tree's rows and cells
		/// </summary>
		public CallHistoryView()
		{
			// Must come first, because the handlers below attach to myTree and treeMenu, which
			// InitializeComponent creates.
			InitializeComponent();
			InitDockArea();
			this.callCache = new System.Collections.Hashtable();
			// The tree pulls rows lazily: children from ReversedCallStack, cell values from
			// SwappedComplete.
			this.myTree.GetChildren += new GetChildrenHandler(ReversedCallStack);
			this.myTree.GetCellData += new GetCellDataHandler(this.SwappedComplete);
			this.myTree.ContextMenu = this.treeMenu;
			// The tree's own reset-to-defaults command and miResetToDefault both end in
			// LoadTraceLayout.
			this.myTree.ContextMenuResetToDefaults.Click += new EventHandler(this.LoadTraceLayout);
			this.Resize += new EventHandler(this.CallHistoryView_Resized);
		}

		/// <summary>
		/// Function that is called to initialize the WeifenLuo.WinFormsUI.Content derived dockable interface
		/// </summary>
		private void InitDockArea()
		{
			// The view may float, dock on any side or act as a document; it starts docked at the
			// bottom, and closing hides it rather than disposing it.
			this.DockableAreas = WeifenLuo.WinFormsUI.DockAreas.Float | WeifenLuo.WinFormsUI.DockAreas.DockTop | WeifenLuo.WinFormsUI.DockAreas.DockBottom | WeifenLuo.WinFormsUI.DockAreas.DockLeft | WeifenLuo.WinFormsUI.DockAreas.DockRight | WeifenLuo.WinFormsUI.DockAreas.Document;
			this.ShowHint = WeifenLuo.WinFormsUI.DockState.DockBottom;
			this.AllowRedocking = true;
			this.HideOnClose = true;
		}

		/// <summary>
		/// Accessor for the Text property
		/// </summary>
		public override string Text
		{
			// A null or empty caption falls back to the fixed text; setting "" makes the getter
			// return "Call Stack History".
			get	{return (base.Text == null || base.Text.Length == 0) ? "Call Stack History" : base.Text;} //this.Text getter
			set	{base.Text = value;} //this.Text setter
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false</param>
		protected override void Dispose(bool disposing)
		{
			// When disposing is true the components container is disposed as well, and the base
			// class cleanup always runs.
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}
		/// <summary>
		/// Holds the MainMenu created in InitializeComponent and is disposed with it in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding1 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding2 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding3 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding4 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding5 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding6 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding7 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding8 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding9 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding10 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding11 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding12 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding13 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding14 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding15 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding16 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding17 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding18 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding19 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding20 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding21 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding22 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding23 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding24 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding25 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding26 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallHistoryView));
			this.myTree = new CallHistoryTree();
			this.ID = new Infralution.Controls.VirtualTree.Column();
			this.AbsoluteTime = new Infralution.Controls.VirtualTree.Column();
			this.AbsoluteEndTime = new Infralution.Controls.VirtualTree.Column();
			this.Thread = new Infralution.Controls.VirtualTree.Column();
			this.FunctionResult = new Infralution.Controls.VirtualTree.Column();
			this.Function = new Infralution.Controls.VirtualTree.Column();
			this.FunctionArguments = new Infralution.Controls.VirtualTree.Column();
			this.Total = new Infralution.Controls.VirtualTree.Column();
			this.Own = new Infralution.Controls.VirtualTree.Column();
			this.objectRowBinding1 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			this.objectRowBindingWeakVisible = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			this.objectRowBinding2 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
			this.MainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.treeMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.miResetToDefault = new System.Windows.Forms.MenuItem();
			this.treeMenu = new System.Windows.Forms.ContextMenu();
			this.miCopyCompleteInformation = new System.Windows.Forms.MenuItem();
			this.miSep2 = new System.Windows.Forms.MenuItem();
			this.miShowInTraceView = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.myTree)).BeginInit();
			this.SuspendLayout();
			// 
			// myTree
			// 
			this.myTree.AllowAutoScrollMainColumn = false;
			this.myTree.AllowDrop = true;
			this.myTree.Columns.Add(this.ID);
			this.myTree.Columns.Add(this.AbsoluteTime);
			this.myTree.Columns.Add(this.AbsoluteEndTime);
			this.myTree.Columns.Add(this.Thread);
			this.myTree.Columns.Add(this.FunctionResult);
			this.myTree.Columns.Add(this.Function);
			this.myTree.Columns.Add(this.FunctionArguments);
			this.myTree.Columns.Add(this.Total);
			this.myTree.Columns.Add(this.Own);
			this.myTree.ColumnCustomizeFormTitle = "Call History, Customize Columns";
			this.myTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.myTree.Location = new System.Drawing.Point(0, 0);
			this.myTree.MainColumn = this.Function;
			this.myTree.MainColumnScrollOffsetX = 0;
			this.myTree.MinLevel = 0;
			this.myTree.Name = "myTree";
			this.myTree.RowBindings.Add(this.objectRowBinding1);
			this.myTree.RowBindings.Add(this.objectRowBindingWeakVisible);
			this.myTree.RowBindings.Add(this.objectRowBinding2);
			this.myTree.RowSelectedUnfocusedStyle.BackColor = System.Drawing.Color.DimGray;
			this.myTree.RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.myTree.SelectionMode = Infralution.Controls.VirtualTree.SelectionMode.MultiExtended;
			this.myTree.ShowRootRow = false;
			this.myTree.Size = new System.Drawing.Size(791, 183);
			this.myTree.TabIndex = 1;
			// 
			// ID
			// 
			this.ID.Active = false;
			this.ID.Caption = "Call-No.";
			this.ID.CellStyle.BorderWidth = 0;
			this.ID.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
			this.ID.Name = "ID";
			this.ID.Width = 70;
			// 
			// AbsoluteTime
			// 
			this.AbsoluteTime.Caption = "Start-Time";
			this.AbsoluteTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
			this.AbsoluteTime.HeaderStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
			this.AbsoluteTime.Name = "AbsoluteTime";
			this.AbsoluteTime.Width = 140;
			// 
			// AbsoluteEndTime
			// 
			this.AbsoluteEndTime.Active = false;
			this.AbsoluteEndTime.Caption = "End-Time";
			this.AbsoluteEndTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
			this.AbsoluteEndTime.Name = "AbsoluteEndTime";
			this.AbsoluteEndTime.Width = 140;
			// 
			// Thread
			// 
			this.Thread.Caption = "Thread";
			this.Thread.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
			this.Thread.Name = "Thread";
			this.Thread.Width = 50;
			// 
			// FunctionResult
			// 
			this.FunctionResult.Caption = "Function Return Value";
			this.FunctionResult.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
			this.FunctionResult.Name = "FunctionResult";
			// 
			// Function
			// 
			this.Function.AutoSizePolicy = Infralution.Controls.VirtualTree.ColumnAutoSizePolicy.Manual;
			this.Function.Caption = "Reversed Call Stack";
			this.Function.Name = "Function";
			this.Function.Width = 300;
			// 
			// FunctionArguments
			// 
			this.FunctionArguments.Caption = "Function Arguments";
			this.FunctionArguments.Name = "FunctionArguments";
			this.FunctionArguments.Width = 200;
			// 
			// Total
			// 
			this.Total.Caption = "Total Time";
			this.Total.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
			this.Total.Name = "Total";
			this.Total.SortDirection = System.ComponentModel.ListSortDirection.Descending;
			this.Total.Width = 140;
			// 
			// Own
			// 
			this.Own.Active = false;
			this.Own.Caption = "Own Time";
			this.Own.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
			this.Own.Name = "Own";
			this.Own.SortDirection = System.ComponentModel.ListSortDirection.Descending;
			this.Own.Width = 140;
			// 
			// objectRowBinding1
			// 
			objectCellBinding1.Column = this.ID;
			objectCellBinding1.Field = null;
			objectCellBinding1.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding1.Style.ForeColor = System.Drawing.Color.Blue;
			objectCellBinding2.Column = this.AbsoluteTime;
			objectCellBinding2.Field = null;
			objectCellBinding2.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding2.Style.ForeColor = System.Drawing.Color.Blue;
			objectCellBinding3.Column = this.AbsoluteEndTime;
			objectCellBinding3.Field = null;
			objectCellBinding3.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding3.Style.ForeColor = System.Drawing.Color.Blue;
			objectCellBinding4.Column = this.Thread;
			objectCellBinding4.Field = null;
			objectCellBinding4.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding4.Style.ForeColor = System.Drawing.Color.Blue;
			objectCellBinding5.Column = this.FunctionArguments;
			objectCellBinding5.Field = null;
			objectCellBinding5.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding5.Style.ForeColor = System.Drawing.Color.Blue;
			objectCellBinding6.Column = this.Total;
			objectCellBinding6.Field = null;
			objectCellBinding6.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding6.Style.ForeColor = System.Drawing.Color.Blue;
			objectCellBinding7.Column = this.Own;
			objectCellBinding7.Field = null;
			objectCellBinding7.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding7.Style.ForeColor = System.Drawing.Color.Blue;
			objectCellBinding8.Column = this.FunctionResult;
			objectCellBinding8.Field = null;
			objectCellBinding8.Style.BackColor = System.Drawing.Color.Yellow;
			objectCellBinding8.Style.ForeColor = System.Drawing.Color.Blue;
			this.objectRowBinding1.CellBindings.Add(objectCellBinding1);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding2);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding3);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding4);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding5);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding6);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding7);
			this.objectRowBinding1.CellBindings.Add(objectCellBinding8);
			this.objectRowBinding1.Name = "objectRowBinding1";
			this.objectRowBinding1.Style.BackColor = System.Drawing.Color.Yellow;
			this.objectRowBinding1.Style.ForeColor = System.Drawing.Color.Blue;
			// 
			// objectRowBindingWeakVisible
			// 
			objectCellBinding9.Column = this.ID;
			objectCellBinding9.Field = null;
			objectCellBinding9.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding10.Column = this.AbsoluteTime;
			objectCellBinding10.Field = null;
			objectCellBinding10.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding11.Column = this.AbsoluteEndTime;
			objectCellBinding11.Field = null;
			objectCellBinding11.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding12.Column = this.Thread;
			objectCellBinding12.Field = null;
			objectCellBinding12.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding13.Column = this.Function;
			objectCellBinding13.Field = null;
			objectCellBinding13.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding14.Column = this.Total;
			objectCellBinding14.Field = null;
			objectCellBinding14.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding15.Column = this.Own;
			objectCellBinding15.Field = null;
			objectCellBinding15.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding16.Column = this.FunctionArguments;
			objectCellBinding16.Field = null;
			objectCellBinding16.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			objectCellBinding17.Column = this.FunctionResult;
			objectCellBinding17.Field = null;
			objectCellBinding17.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding9);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding10);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding11);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding12);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding13);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding14);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding15);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding16);
			this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding17);
			this.objectRowBindingWeakVisible.Name = "objectRowBindingWeakVisible";
			// 
			// objectRowBinding2
			// 
			objectCellBinding18.Column = this.ID;
			objectCellBinding18.Field = null;
			objectCellBinding19.Column = this.AbsoluteTime;
			objectCellBinding19.Field = null;
			objectCellBinding20.Column = this.AbsoluteEndTime;
			objectCellBinding20.Field = null;
			objectCellBinding21.Column = this.Thread;
			objectCellBinding21.Field = null;
			objectCellBinding22.Column = this.Function;
			objectCellBinding22.Field = null;
			objectCellBinding23.Column = this.Total;
			objectCellBinding23.Field = null;
			objectCellBinding23.Style.ForeColor = System.Drawing.Color.Gray;
			objectCellBinding24.Column = this.Own;
			objectCellBinding24.Field = null;
			objectCellBinding24.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			objectCellBinding24.Style.ForeColor = System.Drawing.Color.Gray;
			objectCellBinding25.Column = this.FunctionArguments;
			objectCellBinding25.Field = null;
			objectCellBinding26.Column = this.FunctionResult;
			objectCellBinding26.Field = null;
			this.objectRowBinding2.CellBindings.Add(objectCellBinding18);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding19);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding20);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding21);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding22);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding23);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding24);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding25);
			this.objectRowBinding2.CellBindings.Add(objectCellBinding26);
			this.objectRowBinding2.Name = "objectRowBinding2";
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.treeMenuItem});
			// 
			// treeMenuItem
			// 
			this.treeMenuItem.Index = 0;
			this.treeMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2});
			this.treeMenuItem.MergeOrder = 3;
			this.treeMenuItem.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
			this.treeMenuItem.Text = "&Tools";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem8,
            this.miResetToDefault});
			this.menuItem2.Text = "Call &History Options";
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 0;
			this.menuItem8.Text = "C&ustomize Data Columns";
			this.menuItem8.Click += new System.EventHandler(this.miAddRemoveDataColums_Click);
			// 
			// miResetToDefault
			// 
			this.miResetToDefault.Index = 1;
			this.miResetToDefault.Text = "&Reset To Default";
			this.miResetToDefault.Click += new System.EventHandler(this.miResetToDefault_Click);
			// 
			// treeMenu
			// 
			this.treeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miCopyCompleteInformation,
            this.miSep2,
            this.miShowInTraceView});
			this.treeMenu.Popup += new System.EventHandler(this.treeMenu_Popup);
			// 
			// miCopyCompleteInformation
			// 
			this.miCopyCompleteInformation.Index = 0;
			this.miCopyCompleteInformation.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.miCopyCompleteInformation.Text = "&Copy Complete Information";
			this.miCopyCompleteInformation.Click += new System.EventHandler(this.miCopyCompleteInformation_Click);
			// 
			// miSep2
			// 
			this.miSep2.Index = 1;
			this.miSep2.Text = "-";
			// 
			// miShowInTraceView
			// 
			this.miShowInTraceView.Index = 2;
			this.miShowInTraceView.Text = "&Show in Trace-View";
			this.miShowInTraceView.Click += new System.EventHandler(this.miShowInTraceView_Click);
			// 
			// CallHistoryView
			// 
			this.AutoHidePortion = 0.33;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(799, 183);
			this.Controls.Add(this.myTree);
			this.HideOnClose = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.MainMenu;
			this.Name = "CallHistoryView";
			this.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
			this.Text = "Call History";
			((System.ComponentModel.ISupportInitialize)(this.myTree)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Custom UI control Funcionality
		/// <summary>
		/// Hook for updating the UI after loading; nothing to update here
		/// </summary>
		public void Load_UIUpdate(Object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Function to load the User-Interface configuration from the config-file
		/// This includes e.g. window dimensions, viewport settings, opened modules / symbols
		/// </summary>
		/// <param name="ConfigDir">directory containing the config-file</param>
		public void LoadUISettings(string ConfigDir)
		{
			// Any failure is reported and then retried once from the default directory; the retry
			// cannot recurse again because its ConfigDir equals DefaultConfigDir.
			try
			{
				string Filename = System.IO.Path.Combine(ConfigDir, "CallHistory_Data.config");
				// A missing file is not an error; the tree keeps the layout set in
				// InitializeComponent.
				if (File.Exists(Filename))
				{
					XmlTextReader oReader=new XmlTextReader(Filename);
					// With no resolver, external resources referenced by the file are not loaded
					// while reading.
					oReader.XmlResolver = null;
					myTree.ReadXml(oReader);
					oReader.Close();
				}
			}
			catch(Exception exp)
			{
				MainForm.ReportException(exp);
				if (ConfigDir != MainForm.DefaultConfigDir) LoadUISettings(MainForm.DefaultConfigDir); //try to recover
			}
		}

		/// <summary>
		/// Function to store the User-Interface configuration from the config-file
		/// This includes e.g. window dimensions, viewport settings, opened modules / symbols
		/// </summary>
		/// <param name="ConfigDir">directory containing the config-file</param>
		public void SaveUISettings(string ConfigDir)
		{
			try
			{
				string Filename = System.IO.Path.Combine(ConfigDir, "CallHistory_Data.config");
				// An existing file is overwritten in the system's default encoding; a failure is
				// only reported, with no retry.
				XmlTextWriter oWriter=new XmlTextWriter(Filename,System.Text.Encoding.Default);
				myTree.WriteXml(oWriter,"CallHistory_Data");
				oWriter.Close();
			}
			catch(Exception exp)
			{
				MainForm.ReportException(exp);
			}
		}
		#endregion


		#region data binding and local data caches

		/// <summary>
		/// Function to process a changed time unit, like to display ?s time etc.
		/// </summary>
		/// <param name="TimeUnit">Time as a double</param>
		/// <param name="TimeUnitName">Name of the time unit such as ms, s, or min</param>
		public void ProcessUnitChange(double TimeUnit, string TimeUnitName)
		{
			// With no unit name TimeName stays null, and appending null adds nothing, so the
			// captions lose their bracketed unit.
			string TimeName = null;
			if (TimeUnitName != null && TimeUnitName.Length > 0)
			{
				TimeName = " [" + TimeUnitName + "]";
				this.dTimeUnit = TimeUnit; //update current time unit that all current time calculations that are made inside am internal object model (e.g. for optical refresh, or to set TracePosition.Tick) are also updated accordingly
			}
			else
			{
				this.dTimeUnit = 0.0d;
			}

			//update Column-Captions
			this.Own.Caption = this.TrimCaption(this.Own.Caption) + TimeName;
			this.Total.Caption = this.TrimCaption(this.Total.Caption) + TimeName;

			// Makes the visible rows fetch their cells again, so the durations appear in the new
			// unit.
			this.myTree.UpdateRows();
		}

		/// <summary>
		/// Function to remove the 'Time unit' from a column caption
		/// </summary>
		/// <param name="StringValue">Caption to be cleaned</param>
		/// <returns>The Caption without the additional Time unit information</returns>
		private string TrimCaption(string StringValue)
		{
			// Only the first "[" counts, and pos must be above 0, so a caption that starts with
			// "[" is kept whole. Example: "Total Time [ms]" has "[" at 11, giving "Total Time "
			// and after TrimEnd "Total Time".
			int pos = StringValue.IndexOf("[");
			if (pos>0)
			{
				StringValue = StringValue.Substring(0,pos);
			}
			return StringValue.TrimEnd();
		}

		#endregion


		/// <summary>
		/// Drops the calls of the previous trace output
		/// </summary>
		public void CleanUp()
		{
			// Cached lists refer to nodes of the previous trace and would otherwise be shown again
			// by A.
			this.callCache.Clear();
			this.myTree.DataSource = null;
		}

		/// <summary>
		/// A new trace output (CleanUp has emptied the view): the history is asked for by A
		/// </summary>
		public void SetOutputData(global::d.a output)
		{
		}

		/// <summary>
		/// Shows the calls of a function, in the order of the trace
		/// </summary>
		/// <param name="functionId">id of the function</param>
		public void A(uint functionId)
		{
			// Null on the first request for an id or after CleanUp; an empty list is cached too,
			// so a function without calls is scanned only once.
			System.Collections.ArrayList calls = (System.Collections.ArrayList)this.callCache[functionId];
			if (calls == null)
			{
				calls = new System.Collections.ArrayList();
				// The root node itself is never tested, only its descendants, and each is matched
				// by its NameId.
				CollectCalls(CallTreeModel.CallTreeNode.Root, delegate(CallTreeModel.CallTreeNode node) { return node.nodeData.NameId == functionId; }, calls);
				this.callCache[functionId] = calls;
			}
			this.Text = "Call History: " + CallTreeModel.CallTreeNode.nameCache.GetName(functionId);
			// Binding the cached list itself, so a repeated request shows the same objects.
			this.myTree.DataSource = calls;
		}

		/// <summary>
		/// Adds the calls below the node that match, depth first, which is the order of their start
		/// </summary>
		internal static void CollectCalls(CallTreeModel.CallTreeNode node, Predicate<CallTreeModel.CallTreeNode> match, System.Collections.ArrayList calls)
		{
			// A null node or a node without children ends this branch of the recursion.
			if (node == null || node.Children == null) return;
			foreach (CallTreeModel.CallTreeNode child in node.Children)
			{
				// Pre-order: a call is added before the calls nested inside it. For
				// Root→f(1)→g→f(2) the list is [f(1), f(2)].
				if (match(child)) calls.Add(child);
				CollectCalls(child, match, calls);
			}
		}

		/// <summary>
		/// Below a call its callers follow, one level each, up to the top of its thread
		/// </summary>
		internal static void ReversedCallStack(object sender, GetChildrenEventArgs e)
		{
			// The root row has no parent row; leaving its children unset lets the bound list of
			// calls supply them.
			if (e.Row.ParentRow == null) return;
			CallTreeModel.CallTreeNode call = (CallTreeModel.CallTreeNode)e.Row.Item;
			// The single child is the direct caller, and a caller whose parent is the root node
			// gets none. For Root→main→f, f opens to main, while main's parent Root has no parent,
			// so main has no children.
			e.Children = (call.Parent != null && call.Parent.Parent != null) ? new System.Collections.ArrayList(new object[] { call.Parent }) : null;
		}

		/// <summary>
		/// Cell values of a call, the times in the chosen unit
		/// </summary>
		private void SwappedComplete(object sender, GetCellDataEventArgs e)
		{
			// Instance wrapper, so both the tree and the clipboard copy format with the current
			// dTimeUnit.
			CallCellData(e, this.dTimeUnit);
		}

		internal static void CallCellData(GetCellDataEventArgs e, double unit)
		{
			CallTreeModel.CallTreeNode call = e.Row.Item as CallTreeModel.CallTreeNode;
			// Rows whose item is not a call node, and columns whose Name is not listed below,
			// leave the cell untouched.
			if (call == null) return;
			bool complete = true;
			switch (e.Column.Name)
			{
				case "ID": e.CellData.Value = call.NodeId; break;
				// Start and end are shown down to seven fractional digits of a second.
				case "AbsoluteTime": e.CellData.Value = call.AbsoluteStartTime; e.CellData.Format = "{0:HH:mm:ss.fffffff}"; break;
				case "AbsoluteEndTime": e.CellData.Value = call.AbsoluteEndTime; e.CellData.Format = "{0:HH:mm:ss.fffffff}"; break;
				case "Thread": e.CellData.Value = call.nodeData.Thread; break;
				case "FunctionResult": e.CellData.Value = call.FunctionResultAsText; break;
				case "Function": e.CellData.Value = TraceView.FunctionText(call.Name, call.FunctionInfo); break;
				// Null arguments give an empty cell; otherwise each value goes through
				// Convert.ToString and they are joined, e.g. {1, "x"} becomes "1, x".
				case "FunctionArguments": e.CellData.Value = call.FunctionArguments == null ? "" : string.Join(", ", Array.ConvertAll(call.FunctionArguments, Convert.ToString)); break;
				// Durations are in ticks; FormatDuration converts them with tickFrequency and the
				// chosen unit.
				case "Total": e.CellData.Value = MainForm.FormatDuration(call.GetExclusiveTime(ref complete), CallTreeModel.CallTreeNode.tickFrequency, unit); break;
				case "Own": e.CellData.Value = MainForm.FormatDuration(call.GetSelfTime(ref complete), CallTreeModel.CallTreeNode.tickFrequency, unit); break;
			}
		}

		#region Context Menu Functionality
		/// <summary>
		/// Function to handle clicks that show the current marker in a trace view
		/// </summary>
		/// <param name="sender">The triggering object</param>
		/// <param name="e">The arguments of the event</param>
		private void miShowInTraceView_Click(object sender, System.EventArgs e)
		{
			try
			{
				// SelectedItem is null when nothing is selected; errors thrown here or by
				// ShowTrace are reported instead of being passed on.
				CallTreeModel.CallTreeNode Current = (CallTreeModel.CallTreeNode)this.myTree.SelectedItem;
				if (Current == null) return;
				AppContext.FormMain.ShowTrace(Current);
			}
			catch (Exception exp)
			{
				MainForm.ReportException(exp);
			}
		}
		#endregion

		#region User Interface functionality
		/// <summary>
		/// Handler of the menu item to customize the data columns
		/// </summary>
		/// <param name="sender">The triggering object</param>
		/// <param name="e">The arguments of the event</param>
		private void miAddRemoveDataColums_Click(object sender, System.EventArgs e)
		{
			// Opens the tree's column dialog, titled by ColumnCustomizeFormTitle.
			this.myTree.ShowColumnCustomizeForm();
		}

		/// <summary>
		/// Handler of the menu item to reset to the default
		/// </summary>
		/// <param name="sender">The triggering object</param>
		/// <param name="e">The arguments of the event</param>
		private void miResetToDefault_Click(object sender, System.EventArgs e)
		{
			// Reset gives the same layout as the tree's own reset command.
			this.LoadTraceLayout(sender, e);
		}

		/// <summary>
		/// Function called to display a context menu
		/// </summary>
		/// <param name="sender">The triggering object</param>
		/// <param name="e">The arguments of the event</param>
		private void treeMenu_Popup(object sender, System.EventArgs e)
		{
			// Exactly one selected row is needed; none or several disable the item.
			if (myTree.SelectedItems.Count == 1)
				this.miShowInTraceView.Enabled = true;
			else
				this.miShowInTraceView.Enabled = false;
		}

		/// <summary>
		/// Function to load the tree layout stored in the default trace layout file
		/// </summary>
		/// <param name="sender">The triggering object</param>
		/// <param name="e">The arguments of the event</param>
		private void LoadTraceLayout(object sender, System.EventArgs e)
		{
			try
			{
				// The layout comes from Trace_Data.config in the default directory, not from this
				// view's own CallHistory_Data.config.
				MainForm.LoadVirtualTreeXml(this.myTree, Path.Combine(MainForm.DefaultConfigDir, "Trace_Data.config"));
			}
			catch (Exception exp)
			{
				MainForm.ReportException(exp);
			}
		}

		/// <summary>
		/// User Interface stuff
		/// </summary>
		/// <param name="sender">The triggering object</param>
		/// <param name="e">The arguments of the event</param>
		private void CallHistoryView_Resized(object sender, System.EventArgs e)
		{
			if (this.Size == this.MinimumSize) return; //we mimized this window?
			this.SuspendLayout();
			// The tree is stretched to the right edge; at exactly the minimum size this step is
			// skipped.
			this.myTree.Width = this.Width - this.myTree.Left;
			this.ResumeLayout();
		}
		#endregion

		#region special clipboard export functions

		/// <summary>
		/// Function to copy everything to the clipboard
		/// </summary>
		/// <param name="sender">The triggering object</param>
		/// <param name="e">The arguments of the event</param>
		private void miCopyCompleteInformation_Click(object sender, System.EventArgs e)
		{
			VirtualTree Tree = this.myTree;
			System.Collections.Generic.List<Column> Columns = new System.Collections.Generic.List<Column>();
			// Also reached by Ctrl+C; progress and cancellation go through this view's events, and
			// SwappedComplete supplies the values, so copied times use the same unit as the
			// display.
			TraceView.CopySelectedRows<CallTreeModel.CallTreeNode>(Tree, Columns, this.LoadProgress, this.WasCanceled, new GetCellDataHandler(this.SwappedComplete));
		}
		#endregion
	}
}
