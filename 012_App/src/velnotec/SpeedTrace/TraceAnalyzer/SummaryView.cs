/*
 * Shows a dockable summary of a loaded trace as a virtual tree with two branches: General
 * Information (System, Trace) and Performance Summary (call count, own time and total time lists).
 * The tree asks for rows on demand. VirtualTree_GetChildren builds each row's children from its
 * path of category strings, and VirtualTree_GetCellData picks a style by depth and fills the
 * captions, passing leaf rows to FillLeafCellData or ProcessTextGeneralInfo. The performance
 * leaves are the lists in funcRows, ownFuncRows and totalFuncRows, and the tree stays empty while
 * funcRows is null or empty. CleanUp drops the data, Load_UIUpdate binds traceMD and expands it,
 * and ProcessUnitChange sets the time unit and refreshes the cells.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;
using velnotec.SpeedTrace.MDUtilities;
using WeifenLuo.WinFormsUI;
using App.Ui;
using Properties;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
	public partial class SummaryView : WeifenLuo.WinFormsUI.Content,IMainView
	{
		#region Fields
		/// <summary>
		/// Column comparer; CleanUp replaces it with a new instance.
		/// </summary>
		App.ComApi.ColumnComparer functionBase = new App.ComApi.ColumnComparer();
        /// <summary>
        /// Data set that Load_UIUpdate binds as the tree source; while it is null, Load_UIUpdate
        /// leaves the tree unchanged.
        /// </summary>
        C.TraceDataSet traceMD = null;
		/// <summary>
		/// Children of the NumberOfCalls node; the same list also decides whether the tree shows
		/// any rows at all.
		/// </summary>
		ArrayList funcRows=null;
		/// <summary>
		/// Children of the SumOwnTime node, returned as is by GetOwnTimeRows.
		/// </summary>
		ArrayList ownFuncRows=null;
		/// <summary>
		/// Children of the SumTotalTime node, returned as is by GetTotalTimeRows.
		/// </summary>
		ArrayList totalFuncRows=null;
        /// <summary>
        /// Appears only in the header captions, for example "Top 10 - Most Called Functions".
        /// </summary>
        int t_Num = 10;
		string unit = null;
		/// <summary>
		/// A scale of 0 means no unit is set, and the time headers then read plain "Time".
		/// </summary>
		double scale = 1;
		private Infralution.Controls.VirtualTree.VirtualTree virtualTreeSummary;
		private Infralution.Controls.VirtualTree.Column columnCategory;
		private Infralution.Controls.VirtualTree.Column columnVal;
        private Infralution.Controls.VirtualTree.ObjectRowBinding rowBinding1;
        private Infralution.Controls.VirtualTree.ObjectRowBinding rowBinding2;
        private Infralution.Controls.VirtualTree.ObjectRowBinding rowBinding3;
		private System.Windows.Forms.ContextMenu contextMenu_Tree;
		private System.Windows.Forms.MenuItem copyFunction;
		private System.Windows.Forms.MenuItem showInFunctionView;
		private System.Windows.Forms.MenuItem callerCallee;
		private System.Windows.Forms.MenuItem callHistory;
		private System.Windows.Forms.MenuItem viewSource;
		private System.Windows.Forms.MenuItem menuItem_Line2;
		private System.Windows.Forms.MenuItem menuItem_Line1;
		private System.Windows.Forms.ContextMenu contextMenu_Header;
		private Infralution.Controls.EnhancedMenuItem sortAscendingMenuItem;
		private Infralution.Controls.EnhancedMenuItem sortDescendingMenuItem;
		private System.Windows.Forms.MenuItem menuItem1;
		private Infralution.Controls.EnhancedMenuItem bestFitMenuItem;
		private Infralution.Controls.EnhancedMenuItem bestFitAllMenuItem;
		private Infralution.Controls.EnhancedMenuItem autoFitMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private Infralution.Controls.EnhancedMenuItem pinnedMenuItem;
		private System.Windows.Forms.MenuItem menuItem3;
		private Infralution.Controls.EnhancedMenuItem customizeMenuItem;
		/// <summary> 必需的设计器变量。</summary>
		private System.ComponentModel.Container components = null;
		#endregion
		//Constructor
		public SummaryView()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			// The tree gets its children and cell text from these handlers on demand, not from
			// stored nodes.
			this.virtualTreeSummary.GetChildren += new GetChildrenHandler(VirtualTree_GetChildren);
            this.virtualTreeSummary.GetCellData += new GetCellDataHandler(VirtualTree_GetCellData);
			this.virtualTreeSummary.SelectionChanged += new EventHandler(virtualTreeSummary_SelectionChanged);
            // An empty list gives the tree a source before any trace is bound.
            this.virtualTreeSummary.DataSource = new ArrayList();
            this.Closing += new CancelEventHandler(SummaryView_Closing);
            this.SizeChanged += new EventHandler(ResizeView);
            
			//display setup
            DockableAreas = DockAreas.Document;
            // The view can only be docked in the document area.
            AllowRedocking = true;
			this.contextMenu_Tree.Popup+=new EventHandler(contextMenu_Tree_Popup);
            // A fixed row height suits the larger bold fonts of the category rows.
            this.virtualTreeSummary.RowHeight = 20;
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SummaryView));
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding1 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding2 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding3 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding4 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding5 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding6 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding7 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding objectCellBinding8 = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            this.columnCategory = new Infralution.Controls.VirtualTree.Column();
            this.columnVal = new Infralution.Controls.VirtualTree.Column();
            this.virtualTreeSummary = new Infralution.Controls.VirtualTree.VirtualTree();
            this.contextMenu_Tree = new System.Windows.Forms.ContextMenu();
            this.copyFunction = new System.Windows.Forms.MenuItem();
            this.menuItem_Line2 = new System.Windows.Forms.MenuItem();
            this.showInFunctionView = new System.Windows.Forms.MenuItem();
            this.menuItem_Line1 = new System.Windows.Forms.MenuItem();
            this.callerCallee = new System.Windows.Forms.MenuItem();
            this.callHistory = new System.Windows.Forms.MenuItem();
            this.viewSource = new System.Windows.Forms.MenuItem();
            this.contextMenu_Header = new System.Windows.Forms.ContextMenu();
            this.sortAscendingMenuItem = new Infralution.Controls.EnhancedMenuItem();
            this.sortDescendingMenuItem = new Infralution.Controls.EnhancedMenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.bestFitMenuItem = new Infralution.Controls.EnhancedMenuItem();
            this.bestFitAllMenuItem = new Infralution.Controls.EnhancedMenuItem();
            this.autoFitMenuItem = new Infralution.Controls.EnhancedMenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.pinnedMenuItem = new Infralution.Controls.EnhancedMenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.customizeMenuItem = new Infralution.Controls.EnhancedMenuItem();
            this.rowBinding1 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
            this.rowBinding2 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
            this.rowBinding3 = new Infralution.Controls.VirtualTree.ObjectRowBinding();
            ((System.ComponentModel.ISupportInitialize)(this.virtualTreeSummary)).BeginInit();
            this.SuspendLayout();
            // 
            // columnCategory
            // 
            this.columnCategory.Caption = "";
            this.columnCategory.Movable = false;
            this.columnCategory.Name = "columnCategory";
            this.columnCategory.Sortable = false;
            this.columnCategory.Width = 750;
            // 
            // columnVal
            // 
            this.columnVal.Caption = "";
            this.columnVal.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Near;
            this.columnVal.Movable = false;
            this.columnVal.Name = "columnVal";
            this.columnVal.Sortable = false;
            this.columnVal.Width = 200;
            // 
            // virtualTreeSummary
            // 
            this.virtualTreeSummary.AllowDrop = true;
            this.virtualTreeSummary.Columns.Add(this.columnCategory);
            this.virtualTreeSummary.Columns.Add(this.columnVal);
            this.virtualTreeSummary.ContextMenu = this.contextMenu_Tree;
            this.virtualTreeSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.virtualTreeSummary.HeaderContextMenu = this.contextMenu_Header;
            this.virtualTreeSummary.Location = new System.Drawing.Point(0, 0);
            this.virtualTreeSummary.MainColumn = this.columnCategory;
            this.virtualTreeSummary.MainColumnScrollOffsetX = 0;
            this.virtualTreeSummary.Name = "virtualTreeSummary";
            this.virtualTreeSummary.RowBindings.Add(this.rowBinding1);
            this.virtualTreeSummary.RowBindings.Add(this.rowBinding2);
            this.virtualTreeSummary.RowBindings.Add(this.rowBinding3);
            this.virtualTreeSummary.ShowRootRow = false;
            this.virtualTreeSummary.Size = new System.Drawing.Size(752, 522);
            this.virtualTreeSummary.TabIndex = 0;
            // 
            // contextMenu_Tree
            // 
            this.contextMenu_Tree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.copyFunction,
            this.menuItem_Line2,
            this.showInFunctionView,
            this.menuItem_Line1,
            this.callerCallee,
            this.callHistory,
            this.viewSource});
            // 
            // copyFunction
            // 
            this.copyFunction.Index = 0;
            this.copyFunction.Text = "Copy &Function";
            this.copyFunction.Click += new System.EventHandler(this.copyFunction_Click);
            // 
            // menuItem_Line2
            // 
            this.menuItem_Line2.Index = 1;
            this.menuItem_Line2.Text = "-";
            // 
            // showInFunctionView
            // 
            this.showInFunctionView.Index = 2;
            this.showInFunctionView.Text = "&Show in Function-View";
            this.showInFunctionView.Click += new System.EventHandler(this.showInFunctionView_Click);
            // 
            // menuItem_Line1
            // 
            this.menuItem_Line1.Index = 3;
            this.menuItem_Line1.Text = "-";
            // 
            // callerCallee
            // 
            this.callerCallee.Index = 4;
            this.callerCallee.Text = "View &Caller/Callee";
            this.callerCallee.Click += new System.EventHandler(this.callerCallee_Click);
            // 
            // callHistory
            // 
            this.callHistory.Index = 5;
            this.callHistory.Text = "View Call &History";
            this.callHistory.Click += new System.EventHandler(this.callHistory_Click);
            // 
            // viewSource
            // 
            this.viewSource.Index = 6;
            this.viewSource.Text = "&View Source";
            this.viewSource.Click += new System.EventHandler(this.viewSource_Click);
            // 
            // contextMenu_Header
            // 
            this.contextMenu_Header.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.sortAscendingMenuItem,
            this.sortDescendingMenuItem,
            this.menuItem1,
            this.bestFitMenuItem,
            this.bestFitAllMenuItem,
            this.autoFitMenuItem,
            this.menuItem2,
            this.pinnedMenuItem,
            this.menuItem3,
            this.customizeMenuItem});
            // 
            // sortAscendingMenuItem
            // 
            this.sortAscendingMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("sortAscendingMenuItem.Icon")));
            this.sortAscendingMenuItem.Index = 0;
            this.sortAscendingMenuItem.Tag = "sortAscendingMenuItem";
            this.sortAscendingMenuItem.Text = "Sort Ascending";
            // 
            // sortDescendingMenuItem
            // 
            this.sortDescendingMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("sortDescendingMenuItem.Icon")));
            this.sortDescendingMenuItem.Index = 1;
            this.sortDescendingMenuItem.Tag = "sortDescendingMenuItem";
            this.sortDescendingMenuItem.Text = "Sort Descending";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // bestFitMenuItem
            // 
            this.bestFitMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("bestFitMenuItem.Icon")));
            this.bestFitMenuItem.Index = 3;
            this.bestFitMenuItem.Tag = "bestFitMenuItem";
            this.bestFitMenuItem.Text = "Best Fit";
            // 
            // bestFitAllMenuItem
            // 
            this.bestFitAllMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("bestFitAllMenuItem.Icon")));
            this.bestFitAllMenuItem.Index = 4;
            this.bestFitAllMenuItem.Tag = "bestFitAllMenuItem";
            this.bestFitAllMenuItem.Text = "Best Fit All";
            // 
            // autoFitMenuItem
            // 
            this.autoFitMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("autoFitMenuItem.Icon")));
            this.autoFitMenuItem.Index = 5;
            this.autoFitMenuItem.Tag = "autoFitMenuItem";
            this.autoFitMenuItem.Text = "Auto Fit (No Scroll)";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 6;
            this.menuItem2.Text = "-";
            // 
            // pinnedMenuItem
            // 
            this.pinnedMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("pinnedMenuItem.Icon")));
            this.pinnedMenuItem.Index = 7;
            this.pinnedMenuItem.Tag = "pinnedMenuItem";
            this.pinnedMenuItem.Text = "Pinned";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 8;
            this.menuItem3.Text = "-";
            // 
            // customizeMenuItem
            // 
            this.customizeMenuItem.Icon = ((System.Drawing.Icon)(resources.GetObject("customizeMenuItem.Icon")));
            this.customizeMenuItem.Index = 9;
            this.customizeMenuItem.Tag = "customizeMenuItem";
            this.customizeMenuItem.Text = "Customize Columns";
            // 
            // rowBinding1
            // 
            objectCellBinding1.Column = this.columnCategory;
            objectCellBinding1.Field = null;
            objectCellBinding1.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            objectCellBinding2.Column = this.columnVal;
            objectCellBinding2.Field = null;
            objectCellBinding2.Style.HorzAlignment = System.Drawing.StringAlignment.Far;
            objectCellBinding3.Field = null;
            this.rowBinding1.CellBindings.Add(objectCellBinding1);
            this.rowBinding1.CellBindings.Add(objectCellBinding2);
            this.rowBinding1.CellBindings.Add(objectCellBinding3);
            this.rowBinding1.Name = "objectRowBinding1";
            // 
            // rowBinding2
            // 
            objectCellBinding4.Column = this.columnCategory;
            objectCellBinding4.Field = null;
            objectCellBinding4.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            objectCellBinding5.Column = this.columnVal;
            objectCellBinding5.Field = null;
            objectCellBinding5.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            objectCellBinding5.Style.HorzAlignment = System.Drawing.StringAlignment.Far;
            objectCellBinding6.Field = null;
            this.rowBinding2.CellBindings.Add(objectCellBinding4);
            this.rowBinding2.CellBindings.Add(objectCellBinding5);
            this.rowBinding2.CellBindings.Add(objectCellBinding6);
            this.rowBinding2.Name = "objectRowBinding2";
            this.rowBinding2.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // rowBinding3
            // 
            objectCellBinding7.Column = this.columnCategory;
            objectCellBinding7.Field = null;
            objectCellBinding7.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            objectCellBinding8.Column = this.columnVal;
            objectCellBinding8.EvenStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            objectCellBinding8.Field = null;
            objectCellBinding8.OddStyle.VertAlignment = System.Drawing.StringAlignment.Far;
            objectCellBinding8.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            objectCellBinding8.Style.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.rowBinding3.CellBindings.Add(objectCellBinding7);
            this.rowBinding3.CellBindings.Add(objectCellBinding8);
            this.rowBinding3.Name = "objectRowBinding3";
            this.rowBinding3.Style.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // SummaryView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(752, 522);
            this.Controls.Add(this.virtualTreeSummary);
            this.HideOnClose = true;
            this.Name = "SummaryView";
            this.Text = "Summary";
            ((System.ComponentModel.ISupportInitialize)(this.virtualTreeSummary)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region IView  接口方法
		/// <summary>
		/// Resets the view so that another trace can be loaded.
		/// </summary>
		public void CleanUp()
		{
			//init vars

            functionBase = new App.ComApi.ColumnComparer();

            // Once the lists are null, VirtualTree_GetChildren returns no rows, even at the top
            // level.
            traceMD = null;
			funcRows=null;
			ownFuncRows=null;
			totalFuncRows=null;

			//clear treeview
			this.virtualTreeSummary.DataSource = null;
			this.virtualTreeSummary.UpdateRows();//do this otherwise there is an exception
		}
        /// <summary>
        /// UpdateUI()
        /// </summary>
        public void Load_UIUpdate(object sender, EventArgs e)
        {
            try
            {
                // With no data set, the tree keeps whatever source it already had.
                if (this.traceMD != null)
                {
                    this.virtualTreeSummary.DataSource = this.traceMD;
                    this.virtualTreeSummary.UpdateRows();
                    //expand root
                    if (virtualTreeSummary.RootRow != null)
                        virtualTreeSummary.RootRow.ExpandChildren(true);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are reported rather than thrown, because this runs as an event
                // handler.
                MainForm.ReportException(ex);
            }
        }

		/// <summary>
		/// Does nothing; this view stores no settings.
		/// </summary>
		public void LoadUISettings(string settingsFile)
		{
			//None yet
		}

		/// <summary>
		/// Does nothing; this view stores no settings.
		/// </summary>
		public void SaveUISettings(string settingsFile)
		{
			//None yet
		}
        /// <summary>
        /// 根据unit改变单位
        /// </summary>
        /// <param name="scl"></param>
        /// <param name="unitStr"></param>
        public void ProcessUnitChange(double scl, string unitStr)
		{
            // A null or empty unit sets scale to 0. For example, (1000, "ms") gives the header
            // "Time [ms]", and (1000, "") gives "Time".
            if (unitStr != null && unitStr.Length > 0)
            {
                scale = scl;
            }
            else
            {
                scale = 0;
            }

			unit = unitStr;

			// Refreshes the cell text without rebuilding the children, so the headers pick up the
			// new unit.
			virtualTreeSummary.UpdateRowData();
		}
		#endregion

        #region 私有方法
        /// <summary>
        /// 取得方法名
        /// </summary>
        /// <param name="funcName"></param>
        /// <returns></returns>
        private string removeUnit(string funcName)
		{
			// Example: "Foo [ms]" has '[' at index 4, so Substring gives "Foo " and TrimEnd gives
			// "Foo". A '[' at index 0 is not cut.
			int index=funcName.IndexOf("[");
			if (index>0)
				funcName = funcName.Substring(0, index);
			return funcName.TrimEnd();
		}

		private void VirtualTree_GetChildren(object sender, GetChildrenEventArgs e)
		{
			try
			{
				// Starts with an empty list, so an early return or an unmatched path gives a row
				// with no children.
				e.Children = new ArrayList();
				// Without call-count rows, the top-level categories are hidden too.
				if (funcRows == null || funcRows.Count==0)
					return;

				// An empty path is the hidden root. The strings added here become path elements,
				// which the checks below and VirtualTree_GetCellData compare against.
				if (e.Row.Path.Count == 0)
				{
					ArrayList children = new ArrayList();
					children.Add("GeneralInfo");
					children.Add("PerformanceInfo");
					e.Children = children;
				}

				else if (e.Row.Path.Count == 1)
				{
					ArrayList children = new ArrayList();
					if (e.Row.Path[0].ToString() == "GeneralInfo")
					{
						children.Add("System");
						children.Add("Trace");
						e.Children = children;
					}
					else if (e.Row.Path[0].ToString() == "PerformanceInfo")
					{
						children.Add("NumberOfCalls");
						children.Add("SumOwnTime");
						children.Add("SumTotalTime");
						e.Children = children;
					}
				}

				else if (e.Row.Path.Count == 2)
				{
					// At depth 2, General Information gets fixed item names, while the performance
					// nodes get the stored lists.
					if (e.Row.Path[0].ToString() == "GeneralInfo")
					{
						string secondLevelNodeCategory=e.Row.Path[1].ToString();
						ArrayList funcs=new ArrayList();
						if (secondLevelNodeCategory=="System")
						{
							funcs.Add("MachineName");
							funcs.Add("ProcessorFrequency");
						}
						else if (secondLevelNodeCategory=="Trace")
						{
							funcs.Add("TargetProcess");
							funcs.Add("StartTime");
							funcs.Add("EndTime");
						}
						e.Children = funcs;
					}
					else if (e.Row.Path[0].ToString() == "PerformanceInfo")
					{
						string secondLevelNodeCategory=e.Row.Path[1].ToString();
						// The stored lists are handed to the tree directly, so their entries are
						// the leaf rows.
						if (secondLevelNodeCategory=="NumberOfCalls")
							e.Children = GetCallCountRows(e);
						else if (secondLevelNodeCategory=="SumOwnTime")
							e.Children = GetOwnTimeRows(e);
						else if (secondLevelNodeCategory=="SumTotalTime")
							e.Children = GetTotalTimeRows(e);
					}
				}
				
			}
            catch (System.Exception ex)
            {
                MainForm.ReportException(ex);
            }
		}

		/// <summary> Gets the rows of the most called functions.</summary>
		///
		/// <returns>An ArrayList with the children.</returns>
		public ArrayList GetCallCountRows(GetChildrenEventArgs e)
		{
			// Ignores e; this is just the field, which may be null after CleanUp.
			return funcRows;
		}
        /// <summary>
        /// 取得总时间最长的函数
        /// </summary>
        /// <param name="e">	<see cref="GetChildrenEventArgs" />.</param>
        /// <returns></returns>
		public ArrayList GetTotalTimeRows(GetChildrenEventArgs e)
		{
			return totalFuncRows;
		}

        /// <summary>
        /// 取得执行函数调用的大致时间
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
		public ArrayList GetOwnTimeRows(GetChildrenEventArgs e)
		{
			return ownFuncRows;
		}

		/// <summary>
		/// Fills one cell at a time: the style depends on depth, and the text depends on the first
		/// path element.
		/// </summary>
		private void VirtualTree_GetCellData(object sender, GetCellDataEventArgs e)
		{
			try
			{
				// Depth 1 is a category row. Only its category column gets text, and it uses
				// rowBinding2's bold style, looked up by column.
				if (e.Row.Path.Count == 1 && e.Column == this.columnCategory)
				{
					e.CellData.EvenStyle=this.rowBinding2.CellBindings[e.Column].Style;
					e.CellData.OddStyle=this.rowBinding2.CellBindings[e.Column].Style;

					string FirstLevelNodeCategory = e.Row.Path[0].ToString();

					if (FirstLevelNodeCategory=="PerformanceInfo")
					{
						e.CellData.Value = "Performance Summary";
					}
					else if (FirstLevelNodeCategory=="GeneralInfo")
					{
						e.CellData.Value = "General Information";
					}
				}

				// Depth 2 uses rowBinding3's style, and anything deeper uses rowBinding1's.
				if (e.Row.Path.Count >= 2)
				{
					if (e.Row.Path.Count == 2)
					{
						e.CellData.EvenStyle=this.rowBinding3.CellBindings[e.Column].Style;
						e.CellData.OddStyle=this.rowBinding3.CellBindings[e.Column].Style;
					}
					else
					{
						e.CellData.EvenStyle=this.rowBinding1.CellBindings[e.Column].Style;
						e.CellData.OddStyle=this.rowBinding1.CellBindings[e.Column].Style;
					}

					string FirstLevelNodeCategory = e.Row.Path[0].ToString();
					
					// GetRange(1, Count-1) drops the category name. For example, [PerformanceInfo,
					// SumOwnTime, x] becomes [SumOwnTime, x], a count of 2, which is a leaf row in
					// FillLeafCellData.
					ArrayList pathList=(ArrayList)e.Row.Path;
					//since the root node does not have text displayed,
					//we need the arrary after the root name.
					if (FirstLevelNodeCategory == "PerformanceInfo")
					{
						this.FillLeafCellData(pathList.GetRange(1,pathList.Count-1), e);
					}
					else if (FirstLevelNodeCategory == "GeneralInfo")
					{
						this.ProcessTextGeneralInfo(pathList.GetRange(1,pathList.Count-1), e);				
					}

				}

			}
            catch (System.Exception ex)
            {
                MainForm.ReportException(ex);
            }

		}

		/// <summary> Processes the text for the Performance Category</summary>
		///
		/// <param name="secondLevel">A node directly under Performance category.</param>
        /// <param name="e">virtualTreeSummary.GetCellData,VirtualTree_GetCellData()</param>
		public void FillLeafCellData(ArrayList secondLevel, GetCellDataEventArgs e)
		{
			// A count of 1 is a header row directly under Performance Summary; it gets a caption
			// in both columns.
			if (secondLevel.Count==1)
			{
				string secondLevelNodeCategory=secondLevel[secondLevel.Count-1].ToString();
				if (secondLevelNodeCategory=="NumberOfCalls")
				{
					if (e.Column==this.columnCategory)
						e.CellData.Value = "Top " + this.t_Num + " - Most Called Functions";
					else if (e.Column==this.columnVal)
						e.CellData.Value = "# of Calls";
				}
				else if (secondLevelNodeCategory=="SumOwnTime")
				{
					if (e.Column==this.columnCategory)
						e.CellData.Value = "Top "+ this.t_Num+
							" - Functions With Most Individual Work";
					else if (e.Column==this.columnVal)
					{
						// Shows the unit in brackets only when ProcessUnitChange has set a nonzero
						// scale.
						if(this.scale == 0)
                            e.CellData.Value = "Time";
                        else
                            e.CellData.Value = "Time [" + this.unit + "]";
					}
				}
				else if(secondLevelNodeCategory=="SumTotalTime")
				{
					if (e.Column==this.columnCategory)
						e.CellData.Value = "Top " + this.t_Num + " - Functions That Take Longest";
					else if (e.Column==this.columnVal)
					{
						if(this.scale == 0)
                            e.CellData.Value = "Time";
                        else
                            e.CellData.Value = "Time [" + this.unit + "]";
					}
				}
			}
			//phase two
			else if (secondLevel.Count==2)
			{
				// A count of 2 is a function row; its text comes from the method for its category.
				string secondLevelNodeCategory=secondLevel[0].ToString();
				if (secondLevelNodeCategory=="NumberOfCalls")
				{
					this.GetNumberofCalls_Text(e);
				}
				else if (secondLevelNodeCategory=="SumOwnTime")
				{
					this.GetSumOwnTime_Text(e);
				}
				else if (secondLevelNodeCategory=="SumTotalTime")
				{
					this.GetSumTotalTime_Text(e);
				}
			}
		}

		private void virtualTreeSummary_SelectionChanged(object sender, EventArgs e)
		{
			// Acts only when exactly one row is selected. The queued work item posts
			// showSourceView back to the UI thread, so this handler returns first.
			if (this.virtualTreeSummary.SelectedItem == null || this.virtualTreeSummary.SelectedItems.Count != 1)
				return;

			//Make call in another thread so that sycronzation subscripton can run.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.Thread_showSourceView));
		}

		private void Thread_showSourceView(Object stateInfo)
		{
			// BeginInvoke queues showSourceView on the UI thread without waiting for it.
			this.BeginInvoke(new EventHandler(showSourceView));
		}

        private void SummaryView_Closing(object sender, CancelEventArgs e)
        {
        }

        private void viewSource_Click(object sender, EventArgs e)
        {
            try
            {
                // Shows the main form's source view; failures are reported, not thrown.
                FormRegistry.FormMain.SourceView.Show();
               
            }
            catch (System.Exception ex)
            {
                MainForm.ReportException(ex);
            }

        }

        private void ResizeView(object sender, EventArgs e)
        {
            // Does nothing while the view is at its minimum size.
            if (base.Size == base.MinimumSize)
                return;

            this.SuspendLayout();
            // Leaves an 8-pixel right margin; for example, with a width of 752 and a left of 0,
            // the tree becomes 744 wide.
            virtualTreeSummary.Width = this.Width - virtualTreeSummary.Left - 8;
            this.ResumeLayout();
        }

		#endregion
	}
}
