/*
 * Dockable panel that lists, for one call-stack node, every recorded call whose tree node links
 * back to that node, in a virtual tree whose rows and cells come from CallHistoryView helpers. A
 * builds this list by walking the call tree from its root and caches it per stack node in a
 * hashtable; CleanUp clears that cache along with the tree's data source. ProcessUnitChange stores
 * the tick scale that GetCellData passes on for each time cell and rewrites the time column
 * captions. The column layout is loaded from and saved to an XML config file in a given directory,
 * and loading falls back to the default directory when it fails.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;
using WeifenLuo.WinFormsUI;

using velnotec.SpeedTrace.TraceProcessing;
using velnotec.SpeedTrace.TraceAnalyzer;
using App.Ui;
using App.Lookup;
using AppContext = App.Ui.AppContext;

namespace velnotec.SpeedTrace.TraceAnalyzer
{

public partial class CallstackHistoryView : WeifenLuo.WinFormsUI.Content, IMainView 
{
	public event LoadProgressHandler LoadProgress;
	public event WasCanceledHandler WasCanceled;

	/// <summary>
	/// Scale handed to CallCellData for time cells. ProcessUnitChange sets it to 0 when no unit
	/// string is given.
	/// </summary>
	private double myInverseTickScale;
	/// <summary>
	/// Maps each call-stack node passed to A to the ArrayList of calls collected for it.
	/// </summary>
	private System.Collections.Hashtable myHashtable;
	private System.Windows.Forms.MainMenu mainMenu1;
	private Infralution.Controls.VirtualTree.Column ID;
	private Infralution.Controls.VirtualTree.Column AbsTimeIn;
	private Infralution.Controls.VirtualTree.Column AbsTimeOut;
	private Infralution.Controls.VirtualTree.Column Thread;
	private Infralution.Controls.VirtualTree.Column Function;
	private Infralution.Controls.VirtualTree.Column Total;
	private Infralution.Controls.VirtualTree.Column Own;
	private CallHistoryTree myTree;
	private Infralution.Controls.VirtualTree.ObjectRowBinding objectRowBinding1;
	private Infralution.Controls.VirtualTree.ObjectRowBinding objectRowBindingWeakVisible;
	private System.Windows.Forms.ContextMenu contextMenuMyTree;
	private System.Windows.Forms.MenuItem menuGoto_in_TraceView;
	private System.Windows.Forms.MenuItem menuTools;
	private System.Windows.Forms.MenuItem menuCallstackHistoryOptions;
	private System.Windows.Forms.MenuItem menuCustimizeColumns;
	private System.Windows.Forms.MenuItem menuReset2StandardColumns;
	private Infralution.Controls.VirtualTree.ObjectRowBinding objectRowBinding2;
	private Infralution.Controls.VirtualTree.Column columnResult;
	private Infralution.Controls.VirtualTree.Column columnArguments;
	private System.Windows.Forms.MenuItem menuCopy2Clipboard;
	private System.Windows.Forms.MenuItem menuSeparator1;
	private System.ComponentModel.IContainer components;
	
	public CallstackHistoryView()
	{
		// Must run first, because the handlers wired below attach to myTree and menu items created
		// here.
		Form_InitializeComponent();
		SetupDockWindow();
		this.myHashtable = new System.Collections.Hashtable();
		// CallHistoryView.ReversedCallStack supplies each row's children, and GetCellData below
		// supplies its cell text.
		this.myTree.GetChildren += new GetChildrenHandler(CallHistoryView.ReversedCallStack);
		this.myTree.GetCellData += new GetCellDataHandler(this.GetCellData);
		this.myTree.ContextMenu = this.contextMenuMyTree;
		this.menuCustimizeColumns.Click += delegate { this.myTree.ShowColumnCustomizeForm(); };
		this.menuReset2StandardColumns.Click += new System.EventHandler(this.menuReset2StandardColumns_Click);
		this.Resize += new System.EventHandler(this.CallstackHistoryView_Resize);
	}

	public void CleanUp()
	{
		// Emptying the cache makes the next call to A rebuild its list from the current call tree
		// instead of reusing an older one.
		this.myHashtable.Clear();
		this.myTree.DataSource = null;
	}

	// a new trace output (CleanUp has emptied the view): the history is asked for by A
	public void SetOutputData(global::d.a output)
	{
	}

	/// <summary>
	/// Shows the calls made along one call stack (a node of the Call Stacks view), in trace order.
	/// </summary>
	public void A(CallTracing.CallNode callStack)
	{
		// On a cache hit the stored list is reused as is, which skips the full walk of the call
		// tree.
		ArrayList calls = (ArrayList)this.myHashtable[callStack];
		if (calls == null)
		{
			calls = new ArrayList();
			// Walks the tree from the root and adds to calls every node whose CallTreeNodeLink
			// equals this callStack.
			CallHistoryView.CollectCalls(CallTreeModel.CallTreeNode.Root, delegate(CallTreeModel.CallTreeNode call) { return call.CallTreeNodeLink == callStack; }, calls);
			this.myHashtable[callStack] = calls;
		}
		// Rebinds the tree, so it shows this list until A or CleanUp runs again.
		this.myTree.DataSource = calls;
	}

	private void GetCellData(object sender, GetCellDataEventArgs e)
	{
		// Time cells use the current inverse tick scale, so ProcessUnitChange sets it before it
		// calls UpdateRows.
		CallHistoryView.CallCellData(e, this.myInverseTickScale);
	}

	private void SetupDockWindow()
	{
		// The panel can dock on any side, show as a document or float. It opens docked at the
		// bottom, and closing only hides it, so the same instance can be shown again.
		this.DockableAreas		= WeifenLuo.WinFormsUI.DockAreas.Document | WeifenLuo.WinFormsUI.DockAreas.DockLeft | WeifenLuo.WinFormsUI.DockAreas.DockRight | WeifenLuo.WinFormsUI.DockAreas.DockTop | WeifenLuo.WinFormsUI.DockAreas.DockBottom | WeifenLuo.WinFormsUI.DockAreas.Float;
		this.ShowHint			= WeifenLuo.WinFormsUI.DockState.DockBottom;
		this.AllowRedocking		= true;
		this.HideOnClose		= true;
	}

	public override string Text
	{
		get
		{
			// When no text has been set, a fixed caption is returned so the tab title is never
			// empty.
			if (base.Text == null || base.Text.Length == 0)
				return "Call Stack History";

			return base.Text;
		} 
		set
		{
			base.Text = value;
		}
	}

	protected override void Dispose( bool disposing )
	{
		base.Dispose( disposing );
	}

	#region Vom Windows Form-Designer generierter Code

	/// <summary>
	/// Erforderliche Methode für die Designerunterstützung. 
	/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
	/// </summary>
	private void Form_InitializeComponent()
	{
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
        Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding27 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallstackHistoryView));
        this.ID = new Infralution.Controls.VirtualTree.Column();
        this.AbsTimeIn = new Infralution.Controls.VirtualTree.Column();
        this.AbsTimeOut = new Infralution.Controls.VirtualTree.Column();
        this.Thread = new Infralution.Controls.VirtualTree.Column();
        this.columnResult = new Infralution.Controls.VirtualTree.Column();
        this.Function = new Infralution.Controls.VirtualTree.Column();
        this.columnArguments = new Infralution.Controls.VirtualTree.Column();
        this.Total = new Infralution.Controls.VirtualTree.Column();
        this.Own = new Infralution.Controls.VirtualTree.Column();
        this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
        this.menuTools = new System.Windows.Forms.MenuItem();
        this.menuCallstackHistoryOptions = new System.Windows.Forms.MenuItem();
        this.menuCustimizeColumns = new System.Windows.Forms.MenuItem();
        this.menuReset2StandardColumns = new System.Windows.Forms.MenuItem();
        this.contextMenuMyTree = new System.Windows.Forms.ContextMenu();
        this.menuCopy2Clipboard = new System.Windows.Forms.MenuItem();
        this.menuSeparator1 = new System.Windows.Forms.MenuItem();
        this.menuGoto_in_TraceView = new System.Windows.Forms.MenuItem();
        this.myTree = new CallHistoryTree();
        this.objectRowBinding1 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
        this.objectRowBindingWeakVisible = new Infralution.Controls.VirtualTree.ObjectRowBinding();
        this.objectRowBinding2 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
        ((System.ComponentModel.ISupportInitialize)(this.myTree)).BeginInit();
        this.SuspendLayout();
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
        // AbsTimeIn
        // 
        this.AbsTimeIn.Caption = "Start-Time";
        this.AbsTimeIn.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
        this.AbsTimeIn.HeaderStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
        this.AbsTimeIn.Name = "AbsoluteTime";
        this.AbsTimeIn.Width = 140;
        // 
        // AbsTimeOut
        // 
        this.AbsTimeOut.Active = false;
        this.AbsTimeOut.Caption = "End-Time";
        this.AbsTimeOut.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
        this.AbsTimeOut.Name = "AbsoluteEndTime";
        this.AbsTimeOut.Width = 140;
        // 
        // Thread
        // 
        this.Thread.Caption = "Thread";
        this.Thread.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
        this.Thread.Name = "Thread";
        this.Thread.Width = 50;
        // 
        // columnResult
        // 
        this.columnResult.Caption = "Function Return Value";
        this.columnResult.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
        this.columnResult.Name = "FunctionResult";
        // 
        // Function
        // 
        this.Function.AutoSizePolicy = Infralution.Controls.VirtualTree.ColumnAutoSizePolicy.TrackContent;
        this.Function.Caption = "Reversed Call Stack";
        this.Function.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Near;
        this.Function.HeaderStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
        this.Function.Name = "Function";
        this.Function.Width = 500;
        // 
        // columnArguments
        // 
        this.columnArguments.Caption = "Function Arguments";
        this.columnArguments.Name = "FunctionArguments";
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
        // mainMenu1
        // 
        this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuTools});
        // 
        // menuTools
        // 
        this.menuTools.Index = 0;
        this.menuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuCallstackHistoryOptions});
        this.menuTools.MergeOrder = 3;
        this.menuTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
        this.menuTools.Text = "&Tools";
        // 
        // menuCallstackHistoryOptions
        // 
        this.menuCallstackHistoryOptions.Index = 0;
        this.menuCallstackHistoryOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuCustimizeColumns,
            this.menuReset2StandardColumns});
        this.menuCallstackHistoryOptions.Text = "Call Stack &History Options";
        // 
        // menuCustimizeColumns
        // 
        this.menuCustimizeColumns.Index = 0;
        this.menuCustimizeColumns.Text = "C&ustomize Data Columns";
        // 
        // menuReset2StandardColumns
        // 
        this.menuReset2StandardColumns.Index = 1;
        this.menuReset2StandardColumns.Text = "&Reset To Default";
        // 
        // contextMenuMyTree
        // 
        this.contextMenuMyTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuCopy2Clipboard,
            this.menuSeparator1,
            this.menuGoto_in_TraceView});
        this.contextMenuMyTree.Popup += new System.EventHandler(this.MyTree_ContextMenuShow);
        // 
        // menuCopy2Clipboard
        // 
        this.menuCopy2Clipboard.Index = 0;
        this.menuCopy2Clipboard.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
        this.menuCopy2Clipboard.Text = "&Copy Complete Information";
        this.menuCopy2Clipboard.Click += new System.EventHandler(this.menuCopy2Clipboard_Click);
        // 
        // menuSeparator1
        // 
        this.menuSeparator1.Index = 1;
        this.menuSeparator1.Text = "-";
        // 
        // menuGoto_in_TraceView
        // 
        this.menuGoto_in_TraceView.Index = 2;
        this.menuGoto_in_TraceView.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
        this.menuGoto_in_TraceView.Text = "&Show in Trace-View";
        this.menuGoto_in_TraceView.Click += new System.EventHandler(this.menuGotoTraceView_Click);
        // 
        // myTree
        // 
        this.myTree.AllowAutoScrollMainColumn = false;
        this.myTree.AllowDrop = true;
        this.myTree.ColumnCustomizeFormTitle = "Call Stack History, Customize Columns";
        this.myTree.Columns.Add(this.ID);
        this.myTree.Columns.Add(this.AbsTimeIn);
        this.myTree.Columns.Add(this.AbsTimeOut);
        this.myTree.Columns.Add(this.Thread);
        this.myTree.Columns.Add(this.columnResult);
        this.myTree.Columns.Add(this.Function);
        this.myTree.Columns.Add(this.columnArguments);
        this.myTree.Columns.Add(this.Total);
        this.myTree.Columns.Add(this.Own);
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
        this.myTree.SelectionMode = Infralution.Controls.VirtualTree.SelectionMode.MultipleRows;
        this.myTree.ShowRootRow = false;
        this.myTree.Size = new System.Drawing.Size(886, 384);
        this.myTree.TabIndex = 1;
        // 
        // objectRowBinding1
        // 
        objectCellBinding1.Column = this.ID;
        objectCellBinding1.Field = null;
        objectCellBinding1.Style.BackColor = System.Drawing.Color.Yellow;
        objectCellBinding1.Style.ForeColor = System.Drawing.Color.Blue;
        objectCellBinding2.Column = this.AbsTimeIn;
        objectCellBinding2.Field = null;
        objectCellBinding2.Style.BackColor = System.Drawing.Color.Yellow;
        objectCellBinding2.Style.ForeColor = System.Drawing.Color.Blue;
        objectCellBinding3.Column = this.AbsTimeOut;
        objectCellBinding3.Field = null;
        objectCellBinding3.Style.BackColor = System.Drawing.Color.Yellow;
        objectCellBinding3.Style.ForeColor = System.Drawing.Color.Blue;
        objectCellBinding4.Column = this.Thread;
        objectCellBinding4.Field = null;
        objectCellBinding4.Style.BackColor = System.Drawing.Color.Yellow;
        objectCellBinding4.Style.ForeColor = System.Drawing.Color.Blue;
        objectCellBinding5.Column = this.Function;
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
        objectCellBinding8.Column = this.columnArguments;
        objectCellBinding8.Field = null;
        objectCellBinding8.Style.BackColor = System.Drawing.Color.Yellow;
        objectCellBinding8.Style.BorderWidth = 0;
        objectCellBinding8.Style.ForeColor = System.Drawing.Color.Blue;
        objectCellBinding9.Column = this.columnResult;
        objectCellBinding9.Field = null;
        objectCellBinding9.Style.BackColor = System.Drawing.Color.Yellow;
        objectCellBinding9.Style.ForeColor = System.Drawing.Color.Blue;
        this.objectRowBinding1.CellBindings.Add(objectCellBinding1);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding2);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding3);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding4);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding5);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding6);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding7);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding8);
        this.objectRowBinding1.CellBindings.Add(objectCellBinding9);
        this.objectRowBinding1.Name = "objectRowBinding1";
        this.objectRowBinding1.Style.BackColor = System.Drawing.Color.Yellow;
        this.objectRowBinding1.Style.ForeColor = System.Drawing.Color.Blue;
        // 
        // objectRowBindingWeakVisible
        // 
        objectCellBinding10.Column = this.ID;
        objectCellBinding10.Field = null;
        objectCellBinding10.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding11.Column = this.AbsTimeIn;
        objectCellBinding11.Field = null;
        objectCellBinding11.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding12.Column = this.AbsTimeOut;
        objectCellBinding12.Field = null;
        objectCellBinding12.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding13.Column = this.Thread;
        objectCellBinding13.Field = null;
        objectCellBinding13.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding14.Column = this.Function;
        objectCellBinding14.Field = null;
        objectCellBinding14.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding15.Column = this.Total;
        objectCellBinding15.Field = null;
        objectCellBinding15.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding16.Column = this.Own;
        objectCellBinding16.Field = null;
        objectCellBinding16.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding17.Column = this.columnArguments;
        objectCellBinding17.Field = null;
        objectCellBinding17.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        objectCellBinding18.Column = this.columnResult;
        objectCellBinding18.Field = null;
        objectCellBinding18.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding10);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding11);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding12);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding13);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding14);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding15);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding16);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding17);
        this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding18);
        this.objectRowBindingWeakVisible.Name = "objectRowBindingWeakVisible";
        // 
        // objectRowBinding2
        // 
        objectCellBinding19.Column = this.ID;
        objectCellBinding19.Field = null;
        objectCellBinding20.Column = this.AbsTimeIn;
        objectCellBinding20.Field = null;
        objectCellBinding21.Column = this.AbsTimeOut;
        objectCellBinding21.Field = null;
        objectCellBinding22.Column = this.Thread;
        objectCellBinding22.Field = null;
        objectCellBinding23.Column = this.Function;
        objectCellBinding23.Field = null;
        objectCellBinding24.Column = this.Total;
        objectCellBinding24.Field = null;
        objectCellBinding24.Style.ForeColor = System.Drawing.Color.Gray;
        objectCellBinding25.Column = this.Own;
        objectCellBinding25.Field = null;
        objectCellBinding25.Style.ForeColor = System.Drawing.Color.Gray;
        objectCellBinding26.Column = this.columnArguments;
        objectCellBinding26.Field = null;
        objectCellBinding27.Column = this.columnResult;
        objectCellBinding27.Field = null;
        this.objectRowBinding2.CellBindings.Add(objectCellBinding19);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding20);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding21);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding22);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding23);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding24);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding25);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding26);
        this.objectRowBinding2.CellBindings.Add(objectCellBinding27);
        this.objectRowBinding2.Name = "objectRowBinding2";
        // 
        // CallstackHistoryView
        // 
        this.AutoHidePortion = 0.33;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.ClientSize = new System.Drawing.Size(894, 384);
        this.Controls.Add(this.myTree);
        this.HideOnClose = true;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Menu = this.mainMenu1;
        this.Name = "CallstackHistoryView";
        this.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
        this.Text = "Call Stack History";
        ((System.ComponentModel.ISupportInitialize)(this.myTree)).EndInit();
        this.ResumeLayout(false);

    }

    #endregion

    public void Load_UIUpdate(object sender, System.EventArgs e)
	{
	}
	
	public void LoadUISettings(string Dir)
	{
		try
		{
			string ConfigFile = Path.Combine(Dir, "CallstackHistory_Data.config");
			if (File.Exists(ConfigFile))
			{
				System.Xml.XmlTextReader XmlTextReader = new System.Xml.XmlTextReader(ConfigFile);
				// Ignores DTDs and clears the resolver, so reading the config does not fetch
				// external resources.
				XmlTextReader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
				XmlTextReader.XmlResolver = null;
				this.myTree.ReadXml(XmlTextReader);
				XmlTextReader.Close();
			}
		}
		catch (Exception e)
		{
			MainForm.ReportException(e);

			// Retries once from the default config directory. The Dir check stops the recursion
			// when loading the default itself fails.
			if (Dir != MainForm.DefaultConfigDir) LoadUISettings(MainForm.DefaultConfigDir);
		}
	}

	public void SaveUISettings(string Dir)
	{
		try
		{
			string ConfigFile = Path.Combine(Dir, "CallstackHistory_Data.config");
			var XmlTextWriter = new System.Xml.XmlTextWriter(ConfigFile, Encoding.Default);
			// Stores the tree's column settings under the name CallstackHistory_Data, in the same
			// file LoadUISettings reads.
			this.myTree.WriteXml(XmlTextWriter, "CallstackHistory_Data");
			XmlTextWriter.Close();
		}
		catch (Exception e)
		{
			MainForm.ReportException(e);
		}
	}

	#region UnitChange

	/// <summary>
	/// A null or empty unit sets the scale to 0, and appending the null displayUnit adds no suffix.
	/// For example, with the caption "Total Time [ms]" and the unit "us", RemoveUnitString gives
	/// "Total Time" and the new caption is "Total Time [us]".
	/// </summary>
	public void ProcessUnitChange(double InverseTickScale, string UnitString)
	{
		string displayUnit = null;
		if (UnitString != null && UnitString.Length > 0)
		{
			displayUnit = $" [{UnitString}]" ;
			this.myInverseTickScale = InverseTickScale;
		}
		else
		{
			this.myInverseTickScale = 0;
		}

		this.Own.Caption = RemoveUnitString(this.Own.Caption) + displayUnit;
		this.Total.Caption = RemoveUnitString(this.Total.Caption) + displayUnit;

		// Redraws the rows so their time cells are recomputed with the new scale.
		this.myTree.UpdateRows();
	}

	private string RemoveUnitString(string s)
	{
		// Cuts the caption from its first '['. If the '[' is at index 0, nothing is cut and only
		// trailing spaces are trimmed.
		int idx = s.IndexOf("[");
		if (idx > 0) s = s.Substring(0, idx);
		return s.TrimEnd();
	}
	#endregion

	#region EventHandler
	private void menuGotoTraceView_Click(object sender, System.EventArgs e)
	{
		try
		{
			CallTreeModel.CallTreeNode record = (CallTreeModel.CallTreeNode)this.myTree.SelectedItem;
			// With no selected row, record is null and the handler does nothing.
			if (record == null) return;
			AppContext.FormMain.ShowTrace(record);
        }
		catch (Exception ex) 
		{
			MainForm.ReportException(ex);
		}
	}

	private void MyTree_ContextMenuShow(object sender, System.EventArgs e)
	{
		// Going to the trace needs exactly one call, so the item is disabled when no rows or
		// several rows are selected.
		if (myTree.SelectedItems.Count == 1)
			this.menuGoto_in_TraceView.Enabled = true;
		else
			this.menuGoto_in_TraceView.Enabled = false;
	}

	private void menuReset2StandardColumns_Click(object sender, System.EventArgs e)
	{
		try
		{
			// Restores the layout by reading a column file from the default config directory into
			// this tree.
			MainForm.LoadVirtualTreeXml(this.myTree, Path.Combine(MainForm.DefaultConfigDir, "Trace_Data.config"));
		}
		catch (Exception ex)
		{
			MainForm.ReportException(ex);
		}
	}

	private void CallstackHistoryView_Resize(object sender, System.EventArgs e)
	{
		// Skips the width adjustment while the panel is at its minimum size.
		if (this.Size == this.MinimumSize)
			return;

		this.SuspendLayout();
		// Stretches the tree from its current left position to the panel's right edge.
		this.myTree.Width = this.Width - this.myTree.Left;
		this.ResumeLayout();
	}

	private void menuCopy2Clipboard_Click(object sender, System.EventArgs e)
	{
		Infralution.Controls.VirtualTree.VirtualTree vTree = this.myTree;
		// Left empty, so no column is left out of the copied text.
		System.Collections.Generic.List<Infralution.Controls.VirtualTree.Column> lsColumn2Ignore = new System.Collections.Generic.List<Infralution.Controls.VirtualTree.Column>();

        // Copies the selected rows as text built by GetCellData and passes this view's
        // LoadProgress and WasCanceled handlers to the copy routine.
        global::velnotec.SpeedTrace.TraceAnalyzer.TraceView.CopySelectedRows<CallTreeModel.CallTreeNode>(vTree, lsColumn2Ignore, LoadProgress, WasCanceled, new Infralution.Controls.VirtualTree.GetCellDataHandler(GetCellData));
    }
	#endregion
}
}
