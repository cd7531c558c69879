/*
 * Shows the per-function rows of a loaded trace in a virtual grid, with a grid of prioritized
 * filter rules above it. SetOutputData stores the trace data set, Load_UIUpdate binds it to the
 * function grid, and the grid pulls its rows, cells and row styles through the GetFunction*
 * handlers. The rules live in htFilteringRules under keys 1..n in priority order. Add, remove,
 * reorder and load all renumber those keys, and Apply Filter passes the rules to
 * TraceDataSet.Filter and rebuilds the grid. Find, Find Next/Previous and Mark All share one
 * cursor of matching rows and the last search options, and bookmarks are a list of row objects
 * that gives those rows a highlighted style.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using Infralution.Controls;
using Infralution.Controls.VirtualTree;
using WeifenLuo.WinFormsUI;
using App.Ui;
using App.Lookup;
using a;
using B;
using C;
using D;
using d;
using AppContext = App.Ui.AppContext;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
    using Keys = System.Windows.Forms.Keys;
    using FilterEntry = App.Filters.FilterEntry;
	/// <summary>
	/// Summary description for FormFunctionView.
	/// </summary>
	public partial class FunctionView : WeifenLuo.WinFormsUI.Content, IMainView, IMarkNavigator
    {
        #region data member
        
        // no data binding variable
        #region no data binding variable

        public event EventHandler ViewPopup;

        // Progress status report delegate to MainForm
        private LoadProgressHandler DoProgress = null;
        /// <summary>
        /// The custom accessors keep subscribers in the private DoProgress delegate so this class
        /// can invoke it directly. Delegate.Combine on a null field yields the added handler, and
        /// removing the last handler leaves null, which is why callers check for null before
        /// invoking.
        /// </summary>
        public event LoadProgressHandler LoadProgress
        {
            add
            {
                DoProgress = (LoadProgressHandler)System.Delegate.Combine(DoProgress, value);
            }
            remove
            {
                DoProgress = (LoadProgressHandler)System.Delegate.Remove(DoProgress, value);
            }
        }
        // Check Cancel Delegate
        private WasCanceledHandler DoCheckCancel = null;
        /// <summary>
        /// Same pattern as LoadProgress: subscribers are chained into DoCheckCancel with
        /// Delegate.Combine and taken out with Delegate.Remove, so the field is null while nobody
        /// listens.
        /// </summary>
        public event WasCanceledHandler WasCanceled
        {
            add
            {
                DoCheckCancel = (WasCanceledHandler)System.Delegate.Combine(DoCheckCancel, value);
            }
            remove
            {
                DoCheckCancel = (WasCanceledHandler)System.Delegate.Remove(DoCheckCancel, value);
            }
        }
        private DataTable m_ThreadTable = null;
        private DataTable m_FunctionTable = null;
        /// <summary>
        /// Assigned to ShowRootRow in the constructor, so the function grid hides its root row and
        /// shows the functions as top-level rows.
        /// </summary>
        private const bool ENABLE_ROOT_CALL = false;
        /// <summary>
        /// An empty array makes string.TrimEnd remove trailing white-space, so every TrimEnd(TRIMS)
        /// here strips trailing blanks.
        /// </summary>
        private static readonly char[] TRIMS = new char[0];
        private FindDialog m_oFindDialog = null;
        /// <summary>
        /// Cursor over the rows that matched the last search, in search order. Null means no search
        /// is ready, which makes the next Find Next or Find Previous search anew instead of
        /// stepping.
        /// </summary>
        private App.ComApi.Cursor oclFunctionList = null;
        /// <summary>
        /// Data set of the current output; null until SetOutputData runs and again after CleanUp,
        /// in which case Load_UIUpdate and GenerateFilteredData do nothing.
        /// </summary>
        private TraceDataSet       m_oTraceFile          = null;
        /// <summary>
        /// Sort order of the function rows; FunctionTableSortColumnChanged keeps its column and
        /// direction in step with the grid's sort column.
        /// </summary>
        private App.ComApi.ColumnComparer m_oFunctionDataColumnComparer = new App.ComApi.ColumnComparer();
        /// <summary>
        /// The pattern of the last search as matchItem stored it, after any wildcard wrapping. An
        /// empty value makes F3 do nothing.
        /// </summary>
        private string m_strMarkWhat = string.Empty;
        private string Item;
        /// <summary>
        /// These three flags hold the options of the last search. MarkFollowing compares them,
        /// together with the pattern, to decide whether to step the cursor or to search again.
        /// </summary>
        private bool _IsCaseComparison = false;
        private bool _IsPartialComparison = false;
        private bool _IsBackwardSearch = false;
        /// <summary>
        /// Bookmarked row objects, compared with Contains and Remove. They are the grid's own
        /// items, so they only make sense for the rows currently loaded.
        /// </summary>
        private ArrayList bookmarkTable = new ArrayList();
        #endregion // no data binding variable

        // the key of htFilteringRules is index of filter rule item
        private SortedList htFilteringRules = new SortedList();

        /// <summary>
        /// Factor passed to every time cell of the function rows; it starts at 1 and is replaced by
        /// the value ProcessUnitChange gets from TraceView.ShowTimeUnit.
        /// </summary>
        private double dZoomFactor = 1;
        #endregion // data member

        #region controls
        private System.ComponentModel.IContainer components;
        private Column columnFunctionName;
        private Column columnSumTotalTime;
        private Column columnSumOwnTime;
        private Column columnMinTotalTime;
        private Column columnMaxTotalTime;
        private Column columnAvgTotalTime;
        private Column columnMinOwnTime;
        private Column columnMaxOwnTime;
        private Column columnAvgOwnTime;
        private Column columnNumberOfCalls;
        private Column columnThread;
        private System.Windows.Forms.ContextMenu FunctionDataContextMenu;
        private System.Windows.Forms.MenuItem viewSourceMenu;
        private System.Windows.Forms.MenuItem NullMenu;
        private System.Windows.Forms.MainMenu MainMenu1;
        private System.Windows.Forms.MenuItem editMenu;
        private System.Windows.Forms.MenuItem viewCallerCallee;
        private System.Windows.Forms.MenuItem copyFunctionName;
        private System.Windows.Forms.MenuItem menuItem11;
        private ThemedButton themedButtonMoveDown;
        private ThemedButton themedButtonMoveUp;
        private ThemedButton themedButtonRemoveFilter;
        private ThemedButton themedButtonAddFilter;
        private ThemedButton themedButtonSaveFilter;
        private ThemedButton themedButtonLoadFilter;
        private ThemedButton themedButtonApplyFilter;
        private CallHistoryTree myFilter;
        private Column columnFilterPriority;
        private Column columnFilterIncluded;
        private Column columnFilterExcluded;
        private Column columnFilterFunction;
        private Column columnFilterNumberOfCalls;
        private Column columnFilterThread;
        private Column columnFilterSumTotalTime;
        private Column columnFilterSumOwnTime;
        private CellEditor _cellEditFilterIncluded;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.ContextMenu FunctionFilterContextMenu;
        private System.Windows.Forms.MenuItem clearAllMenu;
        private System.Windows.Forms.MenuItem findFunction;
        private System.Windows.Forms.MenuItem findNext;
        private System.Windows.Forms.MenuItem findPrevious;
        private System.Windows.Forms.MenuItem menuItem12;
        private System.Windows.Forms.MenuItem bookmarkAddMenu;
        private System.Windows.Forms.MenuItem bookmarkRemoveMenu;
        private System.Windows.Forms.MenuItem bookmarkClearAllMenu;
        private System.Windows.Forms.MenuItem bookmarkNextMenu;
        private System.Windows.Forms.MenuItem bookmarkPreviousMenu;
        private CellEditor _celleditFilterFunction;
        private UniversalEditBox universalEditBox1;
        private ObjectRowBinding objectRowBindingBookmarked;
        private System.Windows.Forms.MenuItem viewCallHistory;
        private System.Windows.Forms.MenuItem viewMenu;
        private System.Windows.Forms.MenuItem viewMenu2;
        private System.Windows.Forms.MenuItem viewFunctionMenu;
        private System.Windows.Forms.MenuItem customizeDataMenuItem;
        private System.Windows.Forms.MenuItem resetToDefaultFunctionView;
        private Column columnBookmarker;
        private System.Windows.Forms.MenuItem menuItem7;
        private Column columnNumberOfRecursiveCalls;
        private System.Windows.Forms.MenuItem bookmarkMenu;
        private System.Windows.Forms.MenuItem menuItem9;
        private Column columnFilterModulePath;
        private Column columnModulePath;
        private CellEditor _cellEditFilterThread;
        private UniversalEditBox universalEditBox2;
        private System.Windows.Forms.MenuItem copyMenu;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem copyComplete;
        private System.Windows.Forms.Button buttonFilterHelp;
        private CallHistoryTree myFunctionTree;
        #endregion // controls

        #region constructor/destructor
        
        /// <summary>
        /// Wires both virtual grids to this class. The function grid asks GetFunctionChildren for
        /// its rows, GetFunctionCellData for its cells and GetFunctionBinding for each row's style.
        /// The filter grid reads rules through myFilter_GetChildren and myFilter_GetCellData and
        /// writes edits back through myFilter_SetCellValue.
        /// </summary>
        public FunctionView()
        {
            InitializeComponent();
            myFunctionTree.GetBinding += this.GetFunctionBinding;
            myFunctionTree.GetChildren += this.GetFunctionChildren;
            myFunctionTree.GetCellData += this.GetFunctionCellData;
            myFunctionTree.SortColumnChanged += this.FunctionTableSortColumnChanged;
            myFunctionTree.SelectionChanged += this.SelectionChanged;
            myFunctionTree.ShowRootRow = ENABLE_ROOT_CALL;
            myFunctionTree.ContextMenu = FunctionDataContextMenu;
            myFunctionTree.ColumnCustomizeFormTitle = "Functions Data, Customize Columns";
            FunctionDataContextMenu.Popup += new EventHandler(FunctionDataContextMenu_Popup);
			myFunctionTree.ContextMenuResetToDefaults.Click += new EventHandler(myFunctionTree_ResetToDefaults_Click);

            myFilter.KeyDown += new KeyEventHandler(this.myFilter_KeyDown);
            myFilter.ShowRootRow = false;
            // Gives the filter grid a non-null data source; its rows still come from
            // myFilter_GetChildren.
            myFilter.DataSource = new ArrayList();
            myFilter.GetChildren += new GetChildrenHandler(this.myFilter_GetChildren);
            myFilter.GetCellData += new GetCellDataHandler(this.myFilter_GetCellData);
            myFilter.SetCellValue += new Infralution.Controls.VirtualTree.SetCellValueHandler(this.myFilter_SetCellValue);
            myFilter.ContextMenu = FunctionFilterContextMenu;
            myFilter.SelectionChanged += new EventHandler(myFilter_SelectionChanged);
            myFilter.ColumnCustomizeFormTitle = "Functions Filter, Customize Columns";
            myFilter.ContextMenuResetToDefaults.Click += new EventHandler(myFilter_ResetToDefaults_Click);

            DockableAreas = DockAreas.Document;
            this.AllowRedocking = true;
            this.SizeChanged += new EventHandler(FilteringWindow_SizeChanged);
			this.Closing += new System.ComponentModel.CancelEventHandler(FilteringWindow_Closing);
            
            // Find Next and Find Previous stay disabled until MarkFirst finds at least one match.
            findNext.Enabled = false;
            findPrevious.Enabled = false;
            // Call history is offered only when AppContext.GetTrace is true; the context menu's
            // Popup handler applies the same check again.
            viewCallHistory.Enabled = AppContext.GetTrace;
        }
        /// <summary>
        /// Clean Up any Resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // With disposing false the method returns without calling the base class; cleanup runs
            // only on an explicit Dispose.
            if( !disposing ) return;
            base.Dispose( disposing );
        }
        #endregion // constructor/destructor

        #region windows form design code
        /// <summary>
        /// Designer layout. Include and Exclude share the check-box editor. Function, call count
        /// and both time rules share edit box 1, and Thread and Module share edit box 2. The
        /// function grid has 14 columns, of which MIN/MAX times and Module start inactive.
        /// objectRowBindingBookmarked paints bookmarked rows yellow on blue. Shortcuts: Ctrl+C
        /// copies the full line, F4/Shift+F4 step through bookmarks, Ctrl+F finds, and F3/Shift+F3
        /// step through matches.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager r = new System.ComponentModel.ComponentResourceManager(typeof(FunctionView));
            Infralution.Controls.VirtualTree.ObjectCellBinding cellBookmarker_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellThread_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellFunction_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellNumberOfCalls_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellNumberOfRecursiveCalls_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellTotalTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellOwnTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellMinTotalTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellMaxTotalTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellAvgTotalTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellMinOwnTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellMaxOwnTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellAvgOwnTime_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            Infralution.Controls.VirtualTree.ObjectCellBinding cellModule_BookMark = new Infralution.Controls.VirtualTree.ObjectCellBinding();
            this.FunctionDataContextMenu = new System.Windows.Forms.ContextMenu();
            this.copyMenu = new System.Windows.Forms.MenuItem();
            this.viewSourceMenu = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.bookmarkMenu = new System.Windows.Forms.MenuItem();
            this.bookmarkAddMenu = new System.Windows.Forms.MenuItem();
            this.bookmarkRemoveMenu = new System.Windows.Forms.MenuItem();
            this.bookmarkClearAllMenu = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.bookmarkNextMenu = new System.Windows.Forms.MenuItem();
            this.bookmarkPreviousMenu = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.viewCallerCallee = new System.Windows.Forms.MenuItem();
            this.viewCallHistory = new System.Windows.Forms.MenuItem();
            this.copyComplete = new System.Windows.Forms.MenuItem();
            this.copyFunctionName = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.NullMenu = new System.Windows.Forms.MenuItem();
            this.MainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.editMenu = new System.Windows.Forms.MenuItem();
            this.findFunction = new System.Windows.Forms.MenuItem();
            this.findNext = new System.Windows.Forms.MenuItem();
            this.findPrevious = new System.Windows.Forms.MenuItem();
            this.viewMenu = new System.Windows.Forms.MenuItem();
            this.viewMenu2 = new System.Windows.Forms.MenuItem();
            this.viewFunctionMenu = new System.Windows.Forms.MenuItem();
            this.customizeDataMenuItem = new System.Windows.Forms.MenuItem();
            this.resetToDefaultFunctionView = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.FunctionFilterContextMenu = new System.Windows.Forms.ContextMenu();
            this.clearAllMenu = new System.Windows.Forms.MenuItem();
            this.themedButtonMoveDown = new Infralution.Controls.ThemedButton();
            this.themedButtonMoveUp = new Infralution.Controls.ThemedButton();
            this.themedButtonRemoveFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonAddFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonSaveFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonLoadFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonApplyFilter = new Infralution.Controls.ThemedButton();
            this.buttonFilterHelp = new System.Windows.Forms.Button();
            this.myFilter = new CallHistoryTree();
            this.columnFilterPriority = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterIncluded = new Infralution.Controls.VirtualTree.Column();
            this._cellEditFilterIncluded = new Infralution.Controls.VirtualTree.CellEditor();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.columnFilterExcluded = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterFunction = new Infralution.Controls.VirtualTree.Column();
            this._celleditFilterFunction = new Infralution.Controls.VirtualTree.CellEditor();
            this.universalEditBox1 = new Infralution.Controls.UniversalEditBox();
            this.columnFilterNumberOfCalls = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterThread = new Infralution.Controls.VirtualTree.Column();
            this._cellEditFilterThread = new Infralution.Controls.VirtualTree.CellEditor();
            this.universalEditBox2 = new Infralution.Controls.UniversalEditBox();
            this.columnFilterSumTotalTime = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterSumOwnTime = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterModulePath = new Infralution.Controls.VirtualTree.Column();
            this.myFunctionTree = new CallHistoryTree();
            this.columnBookmarker = new Infralution.Controls.VirtualTree.Column();
            this.columnThread = new Infralution.Controls.VirtualTree.Column();
            this.columnFunctionName = new Infralution.Controls.VirtualTree.Column();
            this.columnNumberOfCalls = new Infralution.Controls.VirtualTree.Column();
            this.columnNumberOfRecursiveCalls = new Infralution.Controls.VirtualTree.Column();
            this.columnSumTotalTime = new Infralution.Controls.VirtualTree.Column();
            this.columnSumOwnTime = new Infralution.Controls.VirtualTree.Column();
            this.columnMinTotalTime = new Infralution.Controls.VirtualTree.Column();
            this.columnMaxTotalTime = new Infralution.Controls.VirtualTree.Column();
            this.columnAvgTotalTime = new Infralution.Controls.VirtualTree.Column();
            this.columnMinOwnTime = new Infralution.Controls.VirtualTree.Column();
            this.columnMaxOwnTime = new Infralution.Controls.VirtualTree.Column();
            this.columnAvgOwnTime = new Infralution.Controls.VirtualTree.Column();
            this.columnModulePath = new Infralution.Controls.VirtualTree.Column();
            this.objectRowBindingBookmarked = new Infralution.Controls.VirtualTree.ObjectRowBinding();
            ((System.ComponentModel.ISupportInitialize)(this.myFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myFunctionTree)).BeginInit();
            this.SuspendLayout();
            // 
            // FunctionDataContextMenu
            // 
            this.FunctionDataContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                    this.copyMenu,
                                                                                                    this.menuItem11,
                                                                                                    this.bookmarkMenu,
                                                                                                    this.menuItem12,
                                                                                                    this.viewCallerCallee,
                                                                                                    this.viewCallHistory,
                                                                                                    this.viewSourceMenu});
            // 
            // copyMenu
            // 
            this.copyMenu.Index = 0;
            this.copyMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.copyFunctionName,
                                                                                     this.menuItem16,
                                                                                     this.copyComplete});
            this.copyMenu.Text = "&Copy";
            // 
            // copyFunctionName
            // 
            this.copyFunctionName.Index = 0;
            this.copyFunctionName.Text = "Copy &Function Name";
            this.copyFunctionName.Click += new System.EventHandler(this.CopyFunctionItem_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 1;
            this.menuItem16.Text = "-";
            // 
            // copyComplete
            // 
            this.copyComplete.Index = 2;
            this.copyComplete.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.copyComplete.Text = "&Copy Complete Information";
            this.copyComplete.Click += new System.EventHandler(this.CopyCompleteLine_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 1;
            this.menuItem11.Text = "-";
            // 
            // bookmarkMenu
            // 
            this.bookmarkMenu.Index = 2;
            this.bookmarkMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.bookmarkAddMenu,
                                                                                         this.bookmarkRemoveMenu,
                                                                                         this.bookmarkClearAllMenu,
                                                                                         this.menuItem9,
                                                                                         this.bookmarkNextMenu,
                                                                                         this.bookmarkPreviousMenu});
            this.bookmarkMenu.Text = "&Bookmarks";
            // 
            // bookmarkAddMenu
            // 
            this.bookmarkAddMenu.Index = 0;
            this.bookmarkAddMenu.Text = "Add &Bookmark";
            this.bookmarkAddMenu.Click += new System.EventHandler(this.BookmarkAdd_Click);
            // 
            // bookmarkRemoveMenu
            // 
            this.bookmarkRemoveMenu.Index = 1;
            this.bookmarkRemoveMenu.Text = "&Remove Bookmark";
            this.bookmarkRemoveMenu.Click += new System.EventHandler(this.RemoveBookmark_Click);
            // 
            // bookmarkClearAllMenu
            // 
            this.bookmarkClearAllMenu.Index = 2;
            this.bookmarkClearAllMenu.Text = "Clear &All Bookmarks";
            this.bookmarkClearAllMenu.Click += new System.EventHandler(this.BookmarkClearAllMenu_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 3;
            this.menuItem9.Text = "-";
            // 
            // bookmarkNextMenu
            // 
            this.bookmarkNextMenu.Index = 4;
            this.bookmarkNextMenu.Shortcut = System.Windows.Forms.Shortcut.F4;
            this.bookmarkNextMenu.Text = "&Next Bookmark";
            this.bookmarkNextMenu.Click += new System.EventHandler(this.bookmarkNextMenu_Click);
            // 
            // bookmarkPreviousMenu
            // 
            this.bookmarkPreviousMenu.Index = 5;
            this.bookmarkPreviousMenu.Shortcut = System.Windows.Forms.Shortcut.ShiftF4;
            this.bookmarkPreviousMenu.Text = "&Previous Bookmark";
            this.bookmarkPreviousMenu.Click += new System.EventHandler(this.bookmarkPreviousMenu_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 3;
            this.menuItem12.Text = "-";
            // 
            // viewCallerCallee
            // 
            this.viewCallerCallee.Index = 4;
            this.viewCallerCallee.Text = "View &Caller/Callee";
            this.viewCallerCallee.Click += new System.EventHandler(this.viewCallerDataItem_Click);
            // 
            // viewCallHistory
            // 
            this.viewCallHistory.Index = 5;
            this.viewCallHistory.Text = "View Call &History";
            this.viewCallHistory.Click += new System.EventHandler(this.viewCallHistory_Click);
            // 
            // viewSourceMenu
            // 
            this.viewSourceMenu.Index = 6;
            this.viewSourceMenu.Text = "View &Source";
            this.viewSourceMenu.Click += new System.EventHandler(this.ViewSourceMenu_Click);
            // 
            // NullMenu
            // 
            this.NullMenu.Index = -1;
            this.NullMenu.Text = "";
            // 
            // MainMenu1
            // 
            this.MainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.editMenu,
                                                                                      this.viewMenu});
            // 
            // editMenu
            // 
            this.editMenu.Index = 0;
            this.editMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.findFunction,
                                                                                     this.findNext,
                                                                                     this.findPrevious});
            this.editMenu.Text = "&Edit";
            // 
            // findFunction
            // 
            this.findFunction.Index = 0;
            this.findFunction.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.findFunction.Text = "&Find Function ...";
            this.findFunction.Click += new System.EventHandler(this.mnuFind_Click);
            // 
            // findNext
            // 
            this.findNext.Index = 1;
            this.findNext.Shortcut = System.Windows.Forms.Shortcut.F3;
            this.findNext.Text = "Find &Next";
            this.findNext.Click += new System.EventHandler(this.mnuFindNext_Click);
            // 
            // findPrevious
            // 
            this.findPrevious.Index = 2;
            this.findPrevious.Shortcut = System.Windows.Forms.Shortcut.ShiftF3;
            this.findPrevious.Text = "Find &Previous";
            this.findPrevious.Click += new System.EventHandler(this.mnuFindPrevious_Click);
            // 
            // viewMenu
            // 
            this.viewMenu.Index = 1;
            this.viewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                     this.viewMenu2,
                                                                                     this.menuItem7});
            this.viewMenu.MergeOrder = 2;
            this.viewMenu.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.viewMenu.Text = "&View";
            this.viewMenu.Popup += new System.EventHandler(this.viewMenu_Popup);
            // 
            // viewMenu2
            // 
            this.viewMenu2.Index = 0;
            this.viewMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.viewFunctionMenu,
                                                                                      this.customizeDataMenuItem,
                                                                                      this.resetToDefaultFunctionView});
            this.viewMenu2.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.viewMenu2.Text = "&Functions";
            // 
            // viewFunctionMenu
            // 
            this.viewFunctionMenu.Index = 0;
            this.viewFunctionMenu.Text = "C&ustomize Filter Columns";
            this.viewFunctionMenu.Click += new System.EventHandler(this.customizeFunctionMenuItem_Click);
            // 
            // customizeDataMenuItem
            // 
            this.customizeDataMenuItem.Index = 1;
            this.customizeDataMenuItem.Text = "C&ustomize Data Columns";
            this.customizeDataMenuItem.Click += new System.EventHandler(this.customizeDataMenuItem_Click);
            // 
            // resetToDefaultFunctionView
            // 
            this.resetToDefaultFunctionView.Index = 2;
            this.resetToDefaultFunctionView.Text = "&Reset to Default Settings";
            this.resetToDefaultFunctionView.Click += new System.EventHandler(this.resetToDefaultFunctionView_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            this.menuItem7.MergeOrder = 1;
            this.menuItem7.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuItem7.Text = "-";
            // 
            // FunctionFilterContextMenu
            // 
            this.FunctionFilterContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                      this.clearAllMenu});
            // 
            // clearAllMenu
            // 
            this.clearAllMenu.Index = 0;
            this.clearAllMenu.Text = "Clear All";
            this.clearAllMenu.Click += new System.EventHandler(this.clearAllMenu_Click);
            // 
            // themedButtonMoveDown
            // 
            this.themedButtonMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonMoveDown.Image = ((System.Drawing.Image)(r.GetObject("themedButtonFilterEntryDown.Image")));
            this.themedButtonMoveDown.Location = new System.Drawing.Point(815, 74);
            this.themedButtonMoveDown.Name = "themedButtonFilterEntryDown";
            this.themedButtonMoveDown.Size = new System.Drawing.Size(31, 16);
            this.themedButtonMoveDown.TabIndex = 18;
            this.themedButtonMoveDown.Click += new System.EventHandler(this.buttonFilterEntryDown_Click);
            // 
            // themedButtonMoveUp
            // 
            this.themedButtonMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonMoveUp.Image = ((System.Drawing.Image)(r.GetObject("themedButtonFilterEntryUp.Image")));
            this.themedButtonMoveUp.Location = new System.Drawing.Point(815, 48);
            this.themedButtonMoveUp.Name = "themedButtonFilterEntryUp";
            this.themedButtonMoveUp.Size = new System.Drawing.Size(31, 16);
            this.themedButtonMoveUp.TabIndex = 17;
            this.themedButtonMoveUp.Click += new System.EventHandler(this.button5_Click);
            // 
            // themedButtonRemoveFilter
            // 
            this.themedButtonRemoveFilter.Enabled = false;
            this.themedButtonRemoveFilter.Location = new System.Drawing.Point(72, 129);
            this.themedButtonRemoveFilter.Name = "themedButtonRemoveFilter";
            this.themedButtonRemoveFilter.Size = new System.Drawing.Size(60, 18);
            this.themedButtonRemoveFilter.TabIndex = 16;
            this.themedButtonRemoveFilter.Text = "Remove";
            this.themedButtonRemoveFilter.Click += new System.EventHandler(this.themedButtonRemoveFilter_Click);
            // 
            // themedButtonAddFilter
            // 
            this.themedButtonAddFilter.Location = new System.Drawing.Point(8, 129);
            this.themedButtonAddFilter.Name = "themedButtonAddFilter";
            this.themedButtonAddFilter.Size = new System.Drawing.Size(60, 18);
            this.themedButtonAddFilter.TabIndex = 15;
            this.themedButtonAddFilter.Text = "Add";
            this.themedButtonAddFilter.Click += new System.EventHandler(this.themedButtonAddFilter_Click);
            // 
            // themedButtonSaveFilter
            // 
            this.themedButtonSaveFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonSaveFilter.Location = new System.Drawing.Point(743, 129);
            this.themedButtonSaveFilter.Name = "themedButtonSaveFilter";
            this.themedButtonSaveFilter.Size = new System.Drawing.Size(47, 18);
            this.themedButtonSaveFilter.TabIndex = 14;
            this.themedButtonSaveFilter.Text = "Save";
            this.themedButtonSaveFilter.Click += new System.EventHandler(this.themedButtonSaveFilter_Click);
            // 
            // themedButtonLoadFilter
            // 
            this.themedButtonLoadFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonLoadFilter.Location = new System.Drawing.Point(695, 129);
            this.themedButtonLoadFilter.Name = "themedButtonLoadFilter";
            this.themedButtonLoadFilter.Size = new System.Drawing.Size(48, 18);
            this.themedButtonLoadFilter.TabIndex = 13;
            this.themedButtonLoadFilter.Text = "Load";
            this.themedButtonLoadFilter.Click += new System.EventHandler(this.themedButtonLoadFilter_Click);
            // 
            // themedButtonApplyFilter
            // 
            this.themedButtonApplyFilter.Location = new System.Drawing.Point(400, 154);
            this.themedButtonApplyFilter.Name = "themedButtonApplyFilter";
            this.themedButtonApplyFilter.Size = new System.Drawing.Size(80, 23);
            this.themedButtonApplyFilter.TabIndex = 12;
            this.themedButtonApplyFilter.Text = "Apply Filter";
            this.themedButtonApplyFilter.Click += new System.EventHandler(this.FilteringOKButton_Click);
            // 
            // buttonFilterHelp
            // 
            this.buttonFilterHelp.Location = new System.Drawing.Point(136, 129);
            this.buttonFilterHelp.Name = "filterHelp";
            this.buttonFilterHelp.Size = new System.Drawing.Size(27, 18);
            this.buttonFilterHelp.TabIndex = 19;
            this.buttonFilterHelp.Text = "?";
            this.buttonFilterHelp.UseVisualStyleBackColor = true;
            this.buttonFilterHelp.Click += new System.EventHandler(this.buttonFilterHelp_Click);
            // 
            // myFilter
            // 
            this.myFilter.AllowAutoScrollMainColumn = false;
            this.myFilter.AllowDrop = true;
            this.myFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.myFilter.ColumnCustomizeFormTitle = "";
            this.myFilter.Columns.Add(this.columnFilterPriority);
            this.myFilter.Columns.Add(this.columnFilterIncluded);
            this.myFilter.Columns.Add(this.columnFilterExcluded);
            this.myFilter.Columns.Add(this.columnFilterFunction);
            this.myFilter.Columns.Add(this.columnFilterNumberOfCalls);
            this.myFilter.Columns.Add(this.columnFilterThread);
            this.myFilter.Columns.Add(this.columnFilterSumTotalTime);
            this.myFilter.Columns.Add(this.columnFilterSumOwnTime);
            this.myFilter.Columns.Add(this.columnFilterModulePath);
            this.myFilter.Editors.Add(this._cellEditFilterIncluded);
            this.myFilter.Editors.Add(this._celleditFilterFunction);
            this.myFilter.Editors.Add(this._cellEditFilterThread);
            this.myFilter.Location = new System.Drawing.Point(8, 16);
            this.myFilter.MainColumnScrollOffsetX = 0;
            this.myFilter.MinLevel = 0;
            this.myFilter.Name = "myFilter";
            this.myFilter.RowSelectedUnfocusedStyle.BackColor = System.Drawing.Color.DimGray;
            this.myFilter.RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.myFilter.ShowRowHeaders = true;
            this.myFilter.Size = new System.Drawing.Size(791, 112);
            this.myFilter.TabIndex = 11;
            // 
            // columnFilterPriority
            // 
            this.columnFilterPriority.Caption = "Priority";
            this.columnFilterPriority.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterPriority.Name = "columnFilterPriority";
            this.columnFilterPriority.Sortable = false;
            this.columnFilterPriority.Width = 60;
            // 
            // columnFilterIncluded
            // 
            this.columnFilterIncluded.Caption = "Included";
            this.columnFilterIncluded.CellEditor = this._cellEditFilterIncluded;
            this.columnFilterIncluded.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterIncluded.Name = "columnFilterIncluded";
            this.columnFilterIncluded.Sortable = false;
            this.columnFilterIncluded.Width = 60;
            // 
            // _cellEditFilterIncluded
            // 
            this._cellEditFilterIncluded.Control = this.checkBox1;
            this._cellEditFilterIncluded.DisplayMode = Infralution.Controls.VirtualTree.CellEditorDisplayMode.Always;
            this._cellEditFilterIncluded.UseCellHeight = false;
            this._cellEditFilterIncluded.UseCellWidth = false;
            // 
            // checkBox1
            // 
            this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.checkBox1.Location = new System.Drawing.Point(0, 0);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(13, 13);
            this.checkBox1.TabIndex = 0;
            // 
            // columnFilterExcluded
            // 
            this.columnFilterExcluded.Caption = "Excluded";
            this.columnFilterExcluded.CellEditor = this._cellEditFilterIncluded;
            this.columnFilterExcluded.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterExcluded.Name = "columnFilterExcluded";
            this.columnFilterExcluded.Sortable = false;
            this.columnFilterExcluded.Width = 60;
            // 
            // columnFilterFunction
            // 
            this.columnFilterFunction.Caption = "Functions";
            this.columnFilterFunction.CellEditor = this._celleditFilterFunction;
            this.columnFilterFunction.Name = "columnFilterFunction";
            this.columnFilterFunction.Sortable = false;
            this.columnFilterFunction.Width = 400;
            // 
            // _celleditFilterFunction
            // 
            this._celleditFilterFunction.Control = this.universalEditBox1;
            this._celleditFilterFunction.DisplayMode = Infralution.Controls.VirtualTree.CellEditorDisplayMode.Always;
            // 
            // universalEditBox1
            // 
            this.universalEditBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.universalEditBox1.Location = new System.Drawing.Point(0, 0);
            this.universalEditBox1.Name = "universalEditBox1";
            this.universalEditBox1.ShowPreview = false;
            this.universalEditBox1.Size = new System.Drawing.Size(195, 13);
            this.universalEditBox1.TabIndex = 0;
            // 
            // columnFilterNumberOfCalls
            // 
            this.columnFilterNumberOfCalls.Caption = "# of Calls";
            this.columnFilterNumberOfCalls.CellEditor = this._celleditFilterFunction;
            this.columnFilterNumberOfCalls.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterNumberOfCalls.Name = "columnFilterNumberOfCalls";
            this.columnFilterNumberOfCalls.Sortable = false;
            // 
            // columnFilterThread
            // 
            this.columnFilterThread.Caption = "Thread";
            this.columnFilterThread.CellEditor = this._cellEditFilterThread;
            this.columnFilterThread.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterThread.Name = "columnFilterThread";
            this.columnFilterThread.Sortable = false;
            this.columnFilterThread.Width = 60;
            // 
            // _cellEditFilterThread
            // 
            this._cellEditFilterThread.Control = this.universalEditBox2;
            // 
            // universalEditBox2
            // 
            this.universalEditBox2.Location = new System.Drawing.Point(0, 0);
            this.universalEditBox2.Name = "universalEditBox2";
            this.universalEditBox2.Size = new System.Drawing.Size(195, 20);
            this.universalEditBox2.TabIndex = 0;
            // 
            // columnFilterSumTotalTime
            // 
            this.columnFilterSumTotalTime.Caption = "SUM Total Time";
            this.columnFilterSumTotalTime.CellEditor = this._celleditFilterFunction;
            this.columnFilterSumTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterSumTotalTime.Name = "columnFilterSumTotalTime";
            this.columnFilterSumTotalTime.Sortable = false;
            this.columnFilterSumTotalTime.Width = 140;
            // 
            // columnFilterSumOwnTime
            // 
            this.columnFilterSumOwnTime.Caption = "SUM Own Time";
            this.columnFilterSumOwnTime.CellEditor = this._celleditFilterFunction;
            this.columnFilterSumOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterSumOwnTime.Name = "columnFilterSumOwnTime";
            this.columnFilterSumOwnTime.Sortable = false;
            this.columnFilterSumOwnTime.Width = 140;
            // 
            // columnFilterModulePath
            // 
            this.columnFilterModulePath.Caption = "Module";
            this.columnFilterModulePath.CellEditor = this._cellEditFilterThread;
            this.columnFilterModulePath.Name = "columnFilterModulePath";
            this.columnFilterModulePath.Sortable = false;
            this.columnFilterModulePath.Width = 200;
            // 
            // myFunctionTree
            // 
            this.myFunctionTree.AllowAutoScrollMainColumn = false;
            this.myFunctionTree.AllowDrop = true;
            this.myFunctionTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.myFunctionTree.ColumnCustomizeFormTitle = "";
            this.myFunctionTree.Columns.Add(this.columnBookmarker);
            this.myFunctionTree.Columns.Add(this.columnThread);
            this.myFunctionTree.Columns.Add(this.columnFunctionName);
            this.myFunctionTree.Columns.Add(this.columnNumberOfCalls);
            this.myFunctionTree.Columns.Add(this.columnNumberOfRecursiveCalls);
            this.myFunctionTree.Columns.Add(this.columnSumTotalTime);
            this.myFunctionTree.Columns.Add(this.columnSumOwnTime);
            this.myFunctionTree.Columns.Add(this.columnMinTotalTime);
            this.myFunctionTree.Columns.Add(this.columnMaxTotalTime);
            this.myFunctionTree.Columns.Add(this.columnAvgTotalTime);
            this.myFunctionTree.Columns.Add(this.columnMinOwnTime);
            this.myFunctionTree.Columns.Add(this.columnMaxOwnTime);
            this.myFunctionTree.Columns.Add(this.columnAvgOwnTime);
            this.myFunctionTree.Columns.Add(this.columnModulePath);
            this.myFunctionTree.Location = new System.Drawing.Point(8, 187);
            this.myFunctionTree.MainColumnScrollOffsetX = 0;
            this.myFunctionTree.MinLevel = 0;
            this.myFunctionTree.Name = "myFunctionTree";
            this.myFunctionTree.RowBindings.Add(this.objectRowBindingBookmarked);
            this.myFunctionTree.RowSelectedUnfocusedStyle.BackColor = System.Drawing.Color.DimGray;
            this.myFunctionTree.RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.myFunctionTree.ShowRootRow = false;
            this.myFunctionTree.Size = new System.Drawing.Size(907, 4);
            this.myFunctionTree.TabIndex = 0;
            // 
            // columnBookmarker
            // 
            this.columnBookmarker.Caption = null;
            this.columnBookmarker.CellStyle.BackColor = System.Drawing.Color.LightGray;
            this.columnBookmarker.CellStyle.BorderColor = System.Drawing.Color.LightGray;
            this.columnBookmarker.CellStyle.ForeColor = System.Drawing.Color.LightGray;
            this.columnBookmarker.MinWidth = 18;
            this.columnBookmarker.Movable = false;
            this.columnBookmarker.Name = "columnBookmarker";
            this.columnBookmarker.Pinned = true;
            this.columnBookmarker.Resizable = false;
            this.columnBookmarker.Sortable = false;
            this.columnBookmarker.Width = 18;
            // 
            // columnThread
            // 
            this.columnThread.Caption = "Thread";
            this.columnThread.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnThread.Name = "columnThread";
            // 
            // columnFunctionName
            // 
            this.columnFunctionName.Caption = "Function";
            this.columnFunctionName.Name = "columnFunctionName";
            this.columnFunctionName.Width = 400;
            // 
            // columnNumberOfCalls
            // 
            this.columnNumberOfCalls.Caption = "# of Calls";
            this.columnNumberOfCalls.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnNumberOfCalls.Name = "columnNumberOfCalls";
            this.columnNumberOfCalls.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            // 
            // columnNumberOfRecursiveCalls
            // 
            this.columnNumberOfRecursiveCalls.Caption = "# of recursive Calls";
            this.columnNumberOfRecursiveCalls.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnNumberOfRecursiveCalls.Name = "columnNumberOfRecursiveCalls";
            this.columnNumberOfRecursiveCalls.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnNumberOfRecursiveCalls.Width = 120;
            // 
            // columnSumTotalTime
            // 
            this.columnSumTotalTime.Caption = "SUM Total Time";
            this.columnSumTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumTotalTime.Name = "columnSumTotalTime";
            this.columnSumTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumTotalTime.Width = 140;
            // 
            // columnSumOwnTime
            // 
            this.columnSumOwnTime.Caption = "SUM Own Time";
            this.columnSumOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumOwnTime.Name = "columnSumOwnTime";
            this.columnSumOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumOwnTime.Width = 140;
            // 
            // columnMinTotalTime
            // 
            this.columnMinTotalTime.Active = false;
            this.columnMinTotalTime.Caption = "MIN Total Time";
            this.columnMinTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinTotalTime.Name = "columnMinTotalTime";
            this.columnMinTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinTotalTime.Width = 140;
            // 
            // columnMaxTotalTime
            // 
            this.columnMaxTotalTime.Active = false;
            this.columnMaxTotalTime.Caption = "MAX Total Time";
            this.columnMaxTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxTotalTime.Name = "columnMaxTotalTime";
            this.columnMaxTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxTotalTime.Width = 140;
            // 
            // columnAvgTotalTime
            // 
            this.columnAvgTotalTime.Caption = "AVG Total Time";
            this.columnAvgTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgTotalTime.Name = "columnAvgTotalTime";
            this.columnAvgTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgTotalTime.Width = 140;
            // 
            // columnMinOwnTime
            // 
            this.columnMinOwnTime.Active = false;
            this.columnMinOwnTime.Caption = "MIN Own Time";
            this.columnMinOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinOwnTime.Name = "columnMinOwnTime";
            this.columnMinOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinOwnTime.Width = 140;
            // 
            // columnMaxOwnTime
            // 
            this.columnMaxOwnTime.Active = false;
            this.columnMaxOwnTime.Caption = "MAX Own Time";
            this.columnMaxOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxOwnTime.Name = "columnMaxOwnTime";
            this.columnMaxOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxOwnTime.Width = 140;
            // 
            // columnAvgOwnTime
            // 
            this.columnAvgOwnTime.Caption = "AVG Own Time";
            this.columnAvgOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgOwnTime.Name = "columnAvgOwnTime";
            this.columnAvgOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgOwnTime.Width = 140;
            // 
            // columnModulePath
            // 
            this.columnModulePath.Active = false;
            this.columnModulePath.Caption = "Module";
            this.columnModulePath.Name = "columnModulePath";
            this.columnModulePath.Width = 200;
            // 
            // cellBookmarker_BookMark
            // 
            cellBookmarker_BookMark.Column = this.columnBookmarker;
            cellBookmarker_BookMark.Field = null;
            cellBookmarker_BookMark.Style.BackColor = System.Drawing.Color.LightGray;
            cellBookmarker_BookMark.Style.BorderColor = System.Drawing.Color.LightGray;
            cellBookmarker_BookMark.Style.ForeColor = System.Drawing.Color.LightGray;
            // 
            // cellThread_BookMark
            // 
            cellThread_BookMark.Column = this.columnThread;
            cellThread_BookMark.Field = null;
            cellThread_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellThread_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellFunction_BookMark
            // 
            cellFunction_BookMark.Column = this.columnFunctionName;
            cellFunction_BookMark.Field = null;
            cellFunction_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellFunction_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellNumberOfCalls_BookMark
            // 
            cellNumberOfCalls_BookMark.Column = this.columnNumberOfCalls;
            cellNumberOfCalls_BookMark.Field = null;
            cellNumberOfCalls_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellNumberOfCalls_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellNumberOfRecursiveCalls_BookMark
            // 
            cellNumberOfRecursiveCalls_BookMark.Column = this.columnNumberOfRecursiveCalls;
            cellNumberOfRecursiveCalls_BookMark.Field = null;
            cellNumberOfRecursiveCalls_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellNumberOfRecursiveCalls_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellTotalTime_BookMark
            // 
            cellTotalTime_BookMark.Column = this.columnSumTotalTime;
            cellTotalTime_BookMark.Field = null;
            cellTotalTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellTotalTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellOwnTime_BookMark
            // 
            cellOwnTime_BookMark.Column = this.columnSumOwnTime;
            cellOwnTime_BookMark.Field = null;
            cellOwnTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellOwnTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellMinTotalTime_BookMark
            // 
            cellMinTotalTime_BookMark.Column = this.columnMinTotalTime;
            cellMinTotalTime_BookMark.Field = null;
            cellMinTotalTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellMinTotalTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellMaxTotalTime_BookMark
            // 
            cellMaxTotalTime_BookMark.Column = this.columnMaxTotalTime;
            cellMaxTotalTime_BookMark.Field = null;
            cellMaxTotalTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellMaxTotalTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellAvgTotalTime_BookMark
            // 
            cellAvgTotalTime_BookMark.Column = this.columnAvgTotalTime;
            cellAvgTotalTime_BookMark.Field = null;
            cellAvgTotalTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellAvgTotalTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellMinOwnTime_BookMark
            // 
            cellMinOwnTime_BookMark.Column = this.columnMinOwnTime;
            cellMinOwnTime_BookMark.Field = null;
            cellMinOwnTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellMinOwnTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellMaxOwnTime_BookMark
            // 
            cellMaxOwnTime_BookMark.Column = this.columnMaxOwnTime;
            cellMaxOwnTime_BookMark.Field = null;
            cellMaxOwnTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellMaxOwnTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellAvgOwnTime_BookMark
            // 
            cellAvgOwnTime_BookMark.Column = this.columnAvgOwnTime;
            cellAvgOwnTime_BookMark.Field = null;
            cellAvgOwnTime_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellAvgOwnTime_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // cellModule_BookMark
            // 
            cellModule_BookMark.Column = this.columnModulePath;
            cellModule_BookMark.Field = null;
            cellModule_BookMark.Style.BackColor = System.Drawing.Color.Yellow;
            cellModule_BookMark.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // objectRowBindingBookmarked
            // 
            this.objectRowBindingBookmarked.CellBindings.Add(cellBookmarker_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellThread_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellFunction_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellNumberOfCalls_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellNumberOfRecursiveCalls_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellTotalTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellOwnTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellMinTotalTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellMaxTotalTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellAvgTotalTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellMinOwnTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellMaxOwnTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellAvgOwnTime_BookMark);
            this.objectRowBindingBookmarked.CellBindings.Add(cellModule_BookMark);
            this.objectRowBindingBookmarked.Name = "objectRowBindingBookmarked";
            this.objectRowBindingBookmarked.Style.BackColor = System.Drawing.Color.Yellow;
            this.objectRowBindingBookmarked.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // FunctionView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(919, 193);
            this.Controls.Add(this.buttonFilterHelp);
            this.Controls.Add(this.themedButtonMoveDown);
            this.Controls.Add(this.themedButtonMoveUp);
            this.Controls.Add(this.themedButtonRemoveFilter);
            this.Controls.Add(this.themedButtonAddFilter);
            this.Controls.Add(this.themedButtonSaveFilter);
            this.Controls.Add(this.themedButtonLoadFilter);
            this.Controls.Add(this.themedButtonApplyFilter);
            this.Controls.Add(this.myFilter);
            this.Controls.Add(this.myFunctionTree);
            this.HideOnClose = true;
            this.Icon = ((System.Drawing.Icon)(r.GetObject("$this.Icon")));
            this.Menu = this.MainMenu1;
            this.Name = "FunctionView";
            this.TabText = "Functions";
            this.Text = "Functions";
            ((System.ComponentModel.ISupportInitialize)(this.myFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myFunctionTree)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region CleanUp method
        /// <summary>
        /// Reset all component contents to initialized status
        /// </summary>
        public void CleanUp()
        {
            // Resetting the view drops the data, bookmarks and rules, and the new sort comparer
            // follows the sort the grid shows. The grids are then refreshed so they show empty
            // lists.
            m_FunctionTable = null;
            m_ThreadTable = null;
            // Dropping the cursor forces the next Find Next or Find Previous to run a fresh search
            // against the new data.
            oclFunctionList = null;
            // Bookmarks refer to row objects of the old data, so they cannot survive a reset.
            bookmarkTable.Clear();
            m_oFunctionDataColumnComparer = new App.ComApi.ColumnComparer();
            FunctionTableSortColumnChanged(this, EventArgs.Empty);
            m_oTraceFile = null;
            htFilteringRules.Clear();
            myFunctionTree.DataSource = null;
            myFunctionTree.UpdateRows();
            myFilter.UpdateRows();
        }
        #endregion // CleanUp method

        #region public method implementation
		#region do update UI after loading data

        /// <summary>
        /// Update UI after loading data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Load_UIUpdate(object sender, System.EventArgs e)
		{
            try
            {
                // Binding happens only after SetOutputData has stored a data set. The grid then
                // builds its rows through GetFunctionChildren.
                if (m_oTraceFile != null)
                    myFunctionTree.DataSource = m_oTraceFile;
			}
			catch (Exception exception)
			{
                MainForm.ReportException(exception);
			}
		}
		#endregion // do update UI after loading data

        #region loading and saving
        /// <summary>
        /// Loads the layout of both grids from the two config files in folder s. If either load
        /// throws, the exception is reported and the defaults are loaded instead.
        /// </summary>
        public void LoadUISettings(string s)
        {
            try
            {
                MainForm.LoadVirtualTreeXml(this.myFunctionTree, Path.Combine(s, "Functions_Data.config"));
                MainForm.LoadVirtualTreeXml(this.myFilter, Path.Combine(s, "Functions_Filter.config"));
            }
            catch (Exception exception)
            {
				MainForm.ReportException(exception);
                // The comparison ends the retry when the default folder itself fails, so a broken
                // default config is reported once instead of recursing.
                if (s != MainForm.DefaultConfigDir)
                    this.LoadUISettings(MainForm.DefaultConfigDir);
            }
        }

        //根据全路径，保存功能运行界面的UI设置
        public void SaveUISettings(string path)
        { 
			//保存功能数据界面显示方案
			try
			{
                string filedatafunction = Path.Combine(path, "Functions_Data.config");
                string filefilterfunction = Path.Combine(path, "Functions_Filter.config");

                // Encoding.Default is the system's ANSI code page, so the files are written in the
                // machine's default encoding. Each grid is written to its own file and the writer
                // is closed before the next file is opened.
                System.Xml.XmlTextWriter xwriterfunction = new System.Xml.XmlTextWriter(filedatafunction, System.Text.Encoding.Default);

                this.myFunctionTree.WriteXml(xwriterfunction, "Functions_Data");

                xwriterfunction.Close();
			    
                xwriterfunction = new System.Xml.XmlTextWriter(filefilterfunction, System.Text.Encoding.Default);

                this.myFilter.WriteXml(xwriterfunction, "Functions_Filter");

                xwriterfunction.Close();
			}
			catch (Exception exception)
			{
                MainForm.ReportException(exception);
			}
        }
        #endregion // loading and saving

		#region filtering

        // split the full path function name from external C++ Profiler format
        // "PrimePath::FindPrimeNumbers(int primeBase,int startingPoint,int *number,int *count)[2~A01030000]"
        // to 
        // "PrimePath::FindPrimeNumbers(int primeBase,int startingPoint,int *number,int *count)"
        private string SplitFunctionFullPathName(string funcName)
        {
            int bracketIndex = funcName.IndexOf("[");
            // The check is > 0 rather than >= 0, so a name that starts with "[" is kept whole.
            // Only the text before the first "[" survives, and trailing blanks are then trimmed.
            if (bracketIndex > 0)
            {
                funcName = funcName.Substring(0, bracketIndex);
            }
            return funcName.TrimEnd(TRIMS);
        }

        // show filtering result
		private void GetFunctionChildren(object sender, GetChildrenEventArgs e)
		{
			try
			{
                // Every row gets an empty child list first, so function rows have no children and
                // the grid stays a flat list.
                e.Children = new ArrayList();

				// Only the hidden root row, whose path is empty, gets the functions of the data
				// set as children.
				if (e.Row.Path.Count == 0)
				{
                    // show filtering result
                    ArrayList _functionList = m_oTraceFile.FunctionList();

                    // The list is sorted with the comparer only when the grid has a sort column;
                    // otherwise it keeps the order FunctionList returned.
                    if( myFunctionTree.SortColumn!= null ) {
                        _functionList.Sort( m_oFunctionDataColumnComparer );
                    }

                    e.Children = _functionList;
				}
			}
			catch (Exception exception)
			{
                MainForm.ReportException(exception);
			}
		}
        // filtering functions by pressing the key of Ctrl+F or F3
        private void FilteringWindow_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Ctrl+F always opens the find dialog. F3 acts only after a search has stored a
                // pattern, with Shift+F3 stepping back, and each handled key sets Handled so it
                // goes no further.
                e.Handled = false;

                if (e.KeyCode == Keys.F && e.Modifiers == Keys.Control)
                {
                    EditFindFunction();
                    e.Handled = true;
                }
                if (e.KeyCode == Keys.F3 && m_strMarkWhat != string.Empty)
                {
                    if (e.Modifiers == Keys.Shift)
                    {
                        MarkPrevious(m_strMarkWhat, _IsCaseComparison, _IsPartialComparison, _IsBackwardSearch);
                        e.Handled = true;
                    }
                    else
                    {
                        MarkNext(m_strMarkWhat, _IsCaseComparison, _IsPartialComparison, _IsBackwardSearch);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }

        void mnuFind_Click(object sender, System.EventArgs e)
        {
            try
            {
                EditFindFunction();
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }

        private void EditFindFunction()
        {
            // A new dialog is made on every call and pre-filled with the last pattern. ShowDialog
            // blocks until the user closes it, and searches run through this view's Mark* methods.
            m_oFindDialog = new FindDialog(this);
            m_oFindDialog.ItemList = new ArrayList();
            m_oFindDialog.SearchString = this.m_strMarkWhat;
            m_oFindDialog.ShowDialog();
            m_oFindDialog.BringToFront();
        }
        void mnuFindNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                MarkNext(m_strMarkWhat, _IsCaseComparison, _IsPartialComparison, _IsBackwardSearch);
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }
		void mnuFindPrevious_Click(object sender, System.EventArgs e)
		{
			try
			{
				MarkPrevious(m_strMarkWhat, _IsCaseComparison, _IsPartialComparison, _IsBackwardSearch);
			}
			catch (Exception ex)
			{
				MainForm.ReportException(ex);
			}
		}

        // find and mark the target item in the whole set of routine data item
        // true: means find the target specified
        // false: means not find the corespondent target
        // case comparison
        // partial comparison
        // backward searching
        public bool MarkFirst(string target, bool ignoreCase, bool partialSearch, bool backwardSearch)
        {
            // With the third flag false the target is wrapped by TraceView.WrapWithWildcards
            // before matching; with it true the target is used as given. The second flag is passed
            // on as matchItem's matchCase, where true compares case-sensitively.
            if (partialSearch == false)
                target = TraceView.WrapWithWildcards(target); 

            bool result = (matchItem(target, ignoreCase, partialSearch, backwardSearch) > 0);

            // Both step commands are enabled exactly when the search matched at least one row, and
            // disabled otherwise.
            if (result == true)
            {
                findNext.Enabled = true;
                findPrevious.Enabled = true;
            }
            else
            {
                findNext.Enabled = false;
                findPrevious.Enabled = false;
            }
            return result;
        }

        public void StoreRecentSettings(ArrayList strList)
        {
        }

        #endregion // filtering

        #endregion // public method implementation

        #region event handler
        /// <summary>
        /// Everything is disabled first and then enabled from the current state. Copy Complete
        /// Information is not touched and keeps its designer state.
        /// </summary>
        private void FunctionDataContextMenu_Popup(object sender, System.EventArgs e)
        {
            bookmarkAddMenu.Enabled = false;
            bookmarkRemoveMenu.Enabled = false;
            bookmarkNextMenu.Enabled = false;
            bookmarkPreviousMenu.Enabled = false;
            bookmarkClearAllMenu.Enabled = false;
            copyFunctionName.Enabled = false;
            viewCallHistory.Enabled = false;
            viewSourceMenu.Enabled = false;
            viewCallerCallee.Enabled = false;
            // Next, Previous, Remove and Clear All are offered whenever any bookmark exists, even
            // with nothing selected.
            if (bookmarkTable.Count > 0)
            {
                bookmarkPreviousMenu.Enabled = true;
                bookmarkNextMenu.Enabled = true;
                bookmarkClearAllMenu.Enabled = true;
                bookmarkRemoveMenu.Enabled = true;
            }
            // Without a selection the menu stops here, leaving Add Bookmark and all single-row
            // commands off.
            if (myFunctionTree.SelectedItem == null)
            {
                bookmarkAddMenu.Enabled = false;
                copyFunctionName.Enabled = false;
                return;
            }
            else
            {
                bookmarkAddMenu.Enabled = true;
                // Caller/callee, copy name, view source and call history need exactly one selected
                // row; call history also needs AppContext.GetTrace.
                if (myFunctionTree.SelectedItems.Count == 1)
                {
                    viewCallerCallee.Enabled = true;
                    copyFunctionName.Enabled = true;
                    viewSourceMenu.Enabled = true;
                    if (AppContext.GetTrace)
                    {
                        viewCallHistory.Enabled = true;
                    }                    
                }
            }
        }
        /// <summary>
        /// Inserts an empty rule that includes its matches at priority 1, selects it, and refreshes
        /// the button states.
        /// </summary>
        private void themedButtonAddFilter_Click(object sender, System.EventArgs e)
        {
            try
            {
                myFilter.SuspendLayout();
                myFilter.SelectedRows.Clear();
                myFilter.Update();

                FilterEntry ffa = new FilterEntry();

                ffa.ExcludeMatches = false;
                // Existing keys always run 1..n, so key 0 is free and sorts ahead of every
                // existing rule.
                htFilteringRules.Add(0, ffa);

                // moveToHead renumbers the rules to 1..n in sorted order. The new rule moves from
                // key 0 to key 1 and every other rule shifts down by one.
                this.moveToHead();

                myFilter.UpdateRows();
                // The rows must be rebuilt before the new entry can be selected, and the button
                // states are recomputed by hand because the selection is set in code.
                myFilter.SelectedItem = ffa;

                myFilter_SelectionChanged(this, null);

                myFilter.ResumeLayout(true);
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }
        private void themedButtonRemoveFilter_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (myFilter.SelectedItems.Count == 0)
                {
                    return;
                }
                // Rebuilds the rules in a fresh SortedList from a clone, keeping every rule that
                // is not selected in its old order under keys 1..n. For example, with rules 1..4
                // and rule 2 selected, the result is old 1, 3 and 4 under keys 1, 2 and 3.
                SortedList sl = (SortedList) htFilteringRules.Clone();

                htFilteringRules = new SortedList();

                for (int j = 0 ; j < sl.Count ; j++)
                {
                    FilterEntry it = (FilterEntry)sl.GetByIndex(j);

                    if (myFilter.SelectedItems.Contains(it) == false)
                    {
                        // 1 + Count gives the next free key, so the kept rules are renumbered
                        // without gaps.
                        htFilteringRules.Add(1 + htFilteringRules.Count, it);
                    }
                }
                myFilter.UpdateRows();

                myFilter_SelectionChanged(this, null);
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }
        /// <summary>
        /// Drains the list from its lowest key, then re-adds the entries under keys 1..n. Keys 0, 1
        /// and 2 become 1, 2 and 3 in the same order.
        /// </summary>
        private void moveToHead()
        {
            ArrayList al = new ArrayList();
            int count = htFilteringRules.Count;
            for (int i = 0 ; i < count ; i++)
            {
                object to = htFilteringRules.GetKey(0);
                object where = htFilteringRules[to];

                al.Add(where);

                htFilteringRules.Remove(to);
            }

            foreach (object o in al)
            {
                htFilteringRules.Add(1 + htFilteringRules.Count, o);
            }
        }
        /// <summary>
        /// Applies the rules and rebuilds the function rows. If any step throws, the exception is
        /// reported and subscribers get a cancel status, which ends any progress display they run.
        /// </summary>
        private void FilteringOKButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The old cursor points at rows that may no longer exist, so the next search
                // starts anew.
                oclFunctionList = null;
                TraceDataSet.Filter( htFilteringRules );
                this.GenerateFilteredData();

                myFunctionTree.UpdateRows();
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
                if (DoProgress != null)
                {
                    this.DoProgress(this, EventArgsFactory.CancelStatus());
                }
            }
        }

        private void GenerateFilteredData()
        {
            try
            {
                // Without a loaded data set there is nothing to filter, and the method returns
                // quietly.
                if (m_oTraceFile == null)
                {
                    return;
                }
                m_oTraceFile.FilterFunctionCallTree( true );
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
                if (DoProgress != null)
                {
                    this.DoProgress(this, EventArgsFactory.CancelStatus());
                }
            }
        }

        /// <summary>
        /// Swaps the selected rule with the one above it. RowIndex is 1-based and equals the rule's
        /// key, while ChildItems is 0-based, so ChildItems[RowIndex - 2] is the rule above. For a
        /// rule at row 3, the rule at ChildItems[1], key 2, is swapped with it.
        /// </summary>
        private void button5_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (myFilter.SelectedRow == null)
                {
                    return;
                }
                FilterEntry fi1 = (FilterEntry)myFilter.RootRow.ChildItems[myFilter.SelectedRow.RowIndex - 1 - 1];
                FilterEntry fi2 = (FilterEntry)myFilter.SelectedItem;

                int current = myFilter.SelectedRow.RowIndex - 1;

                // Both keys are removed before either is re-added, since SortedList.Add throws on
                // a key that is still present.
                htFilteringRules.Remove(myFilter.SelectedRow.RowIndex);
				htFilteringRules.Remove(myFilter.SelectedRow.RowIndex - 1);
                
                htFilteringRules.Add(myFilter.SelectedRow.RowIndex - 1, fi2);
                htFilteringRules.Add(myFilter.SelectedRow.RowIndex, fi1);

                myFilter.UpdateRows();
                // ChildRowByIndex is 0-based, so current - 1, which is RowIndex - 2, selects the
                // moved rule at its new row. Row 3 moving up is selected as row 2.
                myFilter.SelectedRow = myFilter.RootRow.ChildRowByIndex(current - 1);
                myFilter_SelectionChanged(this, null);
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }
        /// <summary>
        /// Mirror of the move-up handler: ChildItems[RowIndex] is the rule below the selected one,
        /// and their keys RowIndex and RowIndex + 1 are swapped.
        /// </summary>
        private void buttonFilterEntryDown_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (myFilter.SelectedRow == null)
                {
                    return;
                }
                FilterEntry fi1 = (FilterEntry)myFilter.RootRow.ChildItems[myFilter.SelectedRow.RowIndex - 1 + 1];
                FilterEntry fi2 = (FilterEntry)myFilter.SelectedItem;

                int current = myFilter.SelectedRow.RowIndex + 1;

                htFilteringRules.Remove(myFilter.SelectedRow.RowIndex);
                htFilteringRules.Remove(myFilter.SelectedRow.RowIndex + 1);
                
                htFilteringRules.Add(myFilter.SelectedRow.RowIndex + 1, fi2);
                htFilteringRules.Add(myFilter.SelectedRow.RowIndex, fi1);

                myFilter.UpdateRows();
                // current - 1 equals the old RowIndex. As a 0-based index it selects the moved
                // rule at its new 1-based row RowIndex + 1.
                myFilter.SelectedRow = myFilter.RootRow.ChildRowByIndex(current - 1);
                myFilter_SelectionChanged(this, null);
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }

        // the selected itme in the FilterWindow is changed by mouse clicking
        // setup the corespondent button's disabled/enabled status
        private void myFilter_SelectionChanged(object sender, System.EventArgs e)
        {
            // Called with null arguments after every list change as well as on clicks. It sets
            // Remove and the two arrow buttons from the selected row, and swaps each arrow's
            // embedded icon between its enabled and disabled image.
            try
            {
                Stream oMS = null;
                if (myFilter.SelectedRow == null)
                {
                    oMS = base.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_0.ico");
                    themedButtonMoveUp.Image = new Bitmap(oMS);
                    themedButtonMoveUp.Enabled = false;
                    oMS = base.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_0.ico");
                    themedButtonMoveDown.Image = new Bitmap(oMS);
                    themedButtonMoveDown.Enabled = false;
                    themedButtonRemoveFilter.Enabled = false;
                    return;
                }
                themedButtonRemoveFilter.Enabled = true;
                int current = myFilter.SelectedRow.RowIndex;

                // The bounds follow from keys 1..n: with three rules, row 1 can only move down,
                // row 3 only up, and row 2 either way.
                themedButtonMoveDown.Enabled = current < htFilteringRules.Count;
                themedButtonMoveUp.Enabled = current > 1;

                if (themedButtonMoveUp.Enabled)
                {
                    oMS = base.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_1.ico");
                    themedButtonMoveUp.Image = new Bitmap(oMS);
                    themedButtonMoveUp.Enabled = true;
                }
                else
                {
                    oMS = base.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_0.ico");
                    themedButtonMoveUp.Image = new Bitmap(oMS);
                    themedButtonMoveUp.Enabled = false;
                }

                if (themedButtonMoveDown.Enabled)
                {
                    oMS = base.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_1.ico");
                    themedButtonMoveDown.Image = new Bitmap(oMS);
                    themedButtonMoveDown.Enabled = true;
                }
                else
                {
                    oMS = base.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_0.ico");
                    themedButtonMoveDown.Image = new Bitmap(oMS);
                    themedButtonMoveDown.Enabled = false;
                }
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }

        /// <summary>
        /// Ctrl+F and F3 pressed in the rule grid go to the same handler as in the function view.
        /// F3 is passed on only once a search pattern exists.
        /// </summary>
        private void myFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                e.Handled = false;
                if (e.KeyCode == Keys.F && e.Modifiers == Keys.Control)
                {
                    FilteringWindow_KeyDown(sender, e);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.F3 && m_strMarkWhat != string.Empty)
                {
                    FilteringWindow_KeyDown(sender, e);
                    e.Handled = true;
                }
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }

        private void myFilter_GetChildren(object sender, Infralution.Controls.VirtualTree.GetChildrenEventArgs e)
        {
            try
            {
                e.Children = new ArrayList();

                if (e.Row.Path == null || e.Row.Path.Count == 0)
                {
                    // GetValueList lists the rules in key order, which is their priority order.
                    // Because the remove handler replaces htFilteringRules with a new instance,
                    // the grid must re-query through UpdateRows after such changes.
                    e.Children = htFilteringRules.GetValueList();
                }
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }

        // if no boolean AND filter applies, return false. otherwise, return ture
        private bool CanApplyFilter()
        {
			// Counts the exclude rules and the include rules; a rule with both flags counts only
			// as an exclude. The result is false when there is at least one exclude and no more
			// than one include. With 1 include and 2 excludes it is false; with 2 includes and 1
			// exclude, or with no rules, it is true.
			int andCount = 0;
			int orCount = 0;

            foreach (FilterEntry item in htFilteringRules.Values)
            {
                if (item.ExcludeMatches)
                {
					andCount ++;
                }
                else if (item.IncludeMatches)
                {
                    orCount ++;
                }
            }

			if (orCount <= 1 && andCount > 0)
			{
				return false;
			}
			else
			{
				return true;
			}
        }

        /// <summary>
        /// Converts a time text with a unit suffix into seconds: "12 ms" loses its suffix and
        /// trailing blank, becomes 12, and is multiplied by 0.001 to give 0.012.
        /// </summary>
        private double GetTimeInSeconds(string r)
        {
            double result = 0;
            r = r.TrimEnd(TRIMS);
            // "ns", "µs" and "ms" are tested before the plain "s" because all of them end in "s".
            if (r.EndsWith("ns"))
            {
                r = r.Replace("ns", "").TrimEnd(TRIMS);
                result = 0.000000001;
            }
            else if (r.EndsWith("µs"))
            {
                r = r.Replace("µs", "").TrimEnd(TRIMS);
                result = 0.000001;
            }
            else if (r.EndsWith("ms"))
            {
                r = r.Replace("ms", "").TrimEnd(TRIMS);
                result = 0.001;
            }
            else if (r.EndsWith("s"))
            {
                r = r.Replace("s", "").TrimEnd(TRIMS);
                result = 1;
            }
            // Double.Parse uses the current culture, so the decimal separator must match the
            // user's settings or the call throws.
            return System.Double.Parse(r) * result;
        }

        // clear all items
        private void clearAllMenu_Click(object sender, System.EventArgs e)
        {
            // Empties the rule list and refreshes the rule grid and its buttons; the function rows
            // stay as they are until the filter is applied again.
            htFilteringRules.Clear();
            myFilter.UpdateRows();
            myFilter_SelectionChanged(this, null);
        }

        /// <summary>
        /// Lays out the controls by hand when the window is resized, and skips the work when Size
        /// equals MinimumSize. With Width 1000 the data grid is 984 wide and the rule grid 934,
        /// ending at 942. Save then sits at 893, Load at 842, the arrow buttons at 952 and Apply
        /// Filter at 460.
        /// </summary>
        private void FilteringWindow_SizeChanged(object sender, System.EventArgs e)
        {
            if (Size == MinimumSize)
            {
                return;
            }

            SuspendLayout();

            myFunctionTree.Width = Width - myFunctionTree.Left - 8;
            myFilter.Width = myFunctionTree.Width - 50;

            themedButtonSaveFilter.Left = myFilter.Right - 2 - themedButtonSaveFilter.Width;
            themedButtonLoadFilter.Left = themedButtonSaveFilter.Left - 3 - themedButtonLoadFilter.Width;

            themedButtonMoveUp.Left = myFilter.Right + 10;
            themedButtonMoveDown.Left = themedButtonMoveUp.Left;
            themedButtonApplyFilter.Left = myFunctionTree.Left + (myFunctionTree.Width / 2) - (themedButtonApplyFilter.Width / 2);

            myFunctionTree.Height = Height - myFunctionTree.Top - 3;

            ResumeLayout();
        }
        private void FilteringWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Nothing happens unless exactly one row is selected.
        /// </summary>
        private void SelectionChanged(object sender, System.EventArgs e)
        {
            if ( (myFunctionTree.SelectedItem == null) || myFunctionTree.SelectedItems.Count != 1 )
            {
                return;
            }

            // The hop to the thread pool and back through BeginInvoke defers the source update
            // until after the selection event returns. The work itself then runs on the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(this.DoThread_SelectionChanged));
        }
        /// <summary>
        /// Runs on a pool thread and only posts DoThreadWork_SelectionChanged to the control's
        /// thread, which owns the grid and the source view.
        /// </summary>
        private void DoThread_SelectionChanged(object unUse)
        {
            this.BeginInvoke(new System.EventHandler(this.DoThreadWork_SelectionChanged));
        }

        #region new function in C++ AST, call/callee structure, function source code, recent search string
        /// <summary>
        /// Only brings up the source view; which function it shows is set by the selection handler.
        /// </summary>
        private void ViewSourceMenu_Click(object sender, System.EventArgs e)
        {
            try
            {
                FormRegistry.FormMain.SourceView.Show();
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }

        private void customizeFunctionMenuItem_Click(object sender, System.EventArgs e)
        {
            myFilter.ShowColumnCustomizeForm();
        }
        private void customizeDataMenuItem_Click(object sender, System.EventArgs e)
        {
            myFunctionTree.ShowColumnCustomizeForm();
        }
        /// <summary>
        /// Reloads both grids' layouts from the default config folder.
        /// </summary>
        private void resetToDefaultFunctionView_Click(object sender, System.EventArgs e)
        { 
            LoadUISettings( MainForm.DefaultConfigDir );
        }
        /// <summary>
        /// Restores only the rule grid's layout from the default config, leaving the function grid
        /// unchanged.
        /// </summary>
        private void myFilter_ResetToDefaults_Click(object sender, System.EventArgs e)
        {
            try
            {
                MainForm.LoadVirtualTreeXml(this.myFilter, Path.Combine(MainForm.DefaultConfigDir, "Functions_Filter.config"));
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }
        private void myFunctionTree_ResetToDefaults_Click(object sender, System.EventArgs e)
        {
            try
            {
                MainForm.LoadVirtualTreeXml(this.myFunctionTree, Path.Combine(MainForm.DefaultConfigDir, "Functions_Data.config"));
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }
        #endregion new function in C++ AST

        /// <summary>
        /// Passes the view menu's popup on to ViewPopup subscribers with the original sender,
        /// letting them adjust the merged menu.
        /// </summary>
        private void viewMenu_Popup(object sender, System.EventArgs e)
        {
            if (this.ViewPopup != null)
            {
                this.ViewPopup(sender, e);
            }
        }

		private void buttonFilterHelp_Click(object sender, System.EventArgs e)
		{
            MessageBox.Show(AppContext.DesignRulesText);
		}

        #region output data, rows and cells
        // the function rows of the new output; Load_UIUpdate shows them
        public void SetOutputData(global::d.a output)
        {
            m_oTraceFile = output.DataSet;
        }

        // dZoomFactor holds the time unit (0: automatic); the time columns show it in their caption
        public void ProcessUnitChange(double unit, string unitName)
        {
            // The eight time columns get the unit's caption through TraceView.ShowTimeUnit.
            // UpdateRowData then redraws the cells with the new factor without rebuilding the
            // rows.
            dZoomFactor = TraceView.ShowTimeUnit(new Column[] { columnSumTotalTime, columnSumOwnTime, columnMinTotalTime, columnMaxTotalTime, columnAvgTotalTime, columnMinOwnTime, columnMaxOwnTime, columnAvgOwnTime }, unit, unitName);
            myFunctionTree.UpdateRowData();
        }

        /// <summary>
        /// Bookmarked rows get the yellow/blue binding; others keep the default, so a change to
        /// bookmarkTable needs UpdateRowData to show.
        /// </summary>
        private void GetFunctionBinding(object sender, GetBindingEventArgs e)
        {
            if (bookmarkTable.Contains(e.Row.Item))
                e.RowBinding = objectRowBindingBookmarked;
        }

        /// <summary>
        /// Rows that are not CallNode items, such as the hidden root, are left blank. Every column
        /// except the recursive-call count is filled by TraceView.SetCallNodeCell, which receives
        /// the zoom factor for the time values.
        /// </summary>
        private void GetFunctionCellData(object sender, GetCellDataEventArgs e)
        {
            CallTracing.CallNode node = e.Row.Item as CallTracing.CallNode;
            if (node == null)
                return;
            // the recursive calls are a column of this view only
            if (e.Column.Name == "columnNumberOfRecursiveCalls")
                e.CellData.Value = node.Data.RecursiveCalls;
            else
                TraceView.SetCallNodeCell(node, e.Column.Name, e.CellData, dZoomFactor);
        }

        /// <summary>
        /// With no sort column the comparer sorts by "ID" ascending. Otherwise it uses the column's
        /// name, with -1 for a descending column and 1 for an ascending one, so
        /// "columnSumTotalTime" descending becomes ("columnSumTotalTime", -1).
        /// </summary>
        private void FunctionTableSortColumnChanged(object sender, EventArgs e)
        {
            Column column = myFunctionTree.SortColumn;
            m_oFunctionDataColumnComparer.SortColumn = (column == null) ? "ID" : column.Name;
            m_oFunctionDataColumnComparer.SortDirection = (column != null && column.SortDirection == ListSortDirection.Descending) ? -1 : 1;
        }

        // the selected function becomes the one the Source view shows
        private void DoThreadWork_SelectionChanged(object sender, EventArgs e)
        {
            // The selection is read when this runs, not when it was queued, so only the row
            // selected at that moment reaches the source view.
            CallTracing.CallNode node = myFunctionTree.SelectedItem as CallTracing.CallNode;
            if (node != null)
                FormRegistry.FormMain.SourceView.Method = node.Data.FunctionId;
        }

        /// <summary>
        /// Selects the first row of the function (Show in Function-View of the other views).
        /// </summary>
        public void A(uint functionId)
        {
            // Walks the top-level rows in display order and selects the first one whose FunctionId
            // matches; with no match, or no rows, the selection is left as is.
            if (myFunctionTree.RootRow == null)
                return;
            foreach (CallTracing.CallNode node in myFunctionTree.RootRow.ChildItems)
            {
                if (node.Data.FunctionId == functionId)
                {
                    myFunctionTree.SelectedItem = node;
                    return;
                }
            }
        }
        #endregion

        #region filter grid
        private void myFilter_GetCellData(object sender, GetCellDataEventArgs e)
        {
            // The priority shown is the rule's 1-based position in key order, which equals its key
            // while keys run 1..n.
            FilterEntry entry = e.Row.Item as FilterEntry;
            if (entry == null)
                return;
            // the rules' times are in seconds here, whatever the unit of the function rows
            if (e.Column.Name == "columnFilterPriority")
                e.CellData.Value = htFilteringRules.IndexOfValue(entry) + 1;
            else
                e.CellData.Value = TraceView.FilterCellValue(entry, e.Column.Name, 0);
        }

        // an invalid range throws, and the row keeps its old value
        private void myFilter_SetCellValue(object sender, SetCellValueEventArgs e)
        {
            // Edits go through TraceView.SetFilterCell with unit 0. A function pattern is first
            // cut at its first "[" and right-trimmed, and a null value becomes an empty string
            // through Convert.ToString.
            try
            {
                // a function pattern is taken without a "[...]" suffix in this view
                object value = (e.Column.Name == "columnFilterFunction") ? SplitFunctionFullPathName(Convert.ToString(e.Value)) : e.Value;
                TraceView.SetFilterCell((FilterEntry)e.Row.Item, e.Column.Name, value, 0);
                myFilter.UpdateRowData();
            }
            catch (Exception exception)
            {
                MainForm.ReportException(exception);
            }
        }

        /// <summary>
        /// TraceView.WithFilterFile gets the dialog, the *.xml filter and SaveFilter as the
        /// callback that takes the chosen file name.
        /// </summary>
        private void themedButtonSaveFilter_Click(object sender, EventArgs e)
        {
            TraceView.WithFilterFile(new SaveFileDialog(), "profile filter files (*.xml)|*.xml", SaveFilter);
        }

        private void themedButtonLoadFilter_Click(object sender, EventArgs e)
        {
            TraceView.WithFilterFile(new OpenFileDialog(), "profile filter files (*.xml)|*.xml", LoadFilter);
        }

        // the rules in 010's ProfileFilter schema, in priority order (times in seconds, -1: open end)
        internal void SaveFilter(string fileName)
        {
            CallTreeView.SaveProfileFilter(fileName, htFilteringRules.Values);
        }

        /// <summary>
        /// Replaces all rules with those in the file, numbered 1..n in file order, then rebuilds
        /// the rule grid and its buttons.
        /// </summary>
        internal void LoadFilter(string fileName)
        {
            htFilteringRules.Clear();
            foreach (FilterEntry rule in CallTreeView.LoadProfileFilter(fileName))
                htFilteringRules.Add(1 + htFilteringRules.Count, rule);
            myFilter.UpdateRows();
            myFilter_SelectionChanged(this, null);
        }
        #endregion

        #region find, bookmarks, copy and navigation
        // the rows whose function name matches the pattern, in the order shown (reversed for a
        // backward search); the first of them is selected
        private int matchItem(string target, bool matchCase, bool exactMatch, bool backwardSearch)
        {
            // The search options are stored before anything else, so MarkFollowing later sees this
            // search as the current one even when no rows exist.
            m_strMarkWhat = target;
            _IsCaseComparison = matchCase;
            _IsPartialComparison = exactMatch;
            _IsBackwardSearch = backwardSearch;
            // A new, empty cursor is made on every search, so the result count is 0 when the grid
            // has no root row.
            oclFunctionList = new App.ComApi.Cursor();
            if (myFunctionTree.RootRow == null)
                return 0;
            bool canExtend = true;
            foreach (CallTracing.CallNode node in myFunctionTree.RootRow.ChildItems)
            {
                // Without case matching both the pattern and the name are lowercased, so "Find*"
                // also matches "FINDPRIME".
                if (CallTracing.PatternMatcher.Match(matchCase ? target : target.ToLower(), matchCase ? node.Name : node.Name.ToLower(), ref canExtend))
                    oclFunctionList.Add(node);
            }
            // A backward search reverses the list, so stepping forward through the cursor walks
            // the rows from the bottom up.
            if (backwardSearch)
                oclFunctionList.Reverse();
            // Hands over to MarkNext with the same arguments, which moves the selection onto a
            // match through the cursor just built.
            MarkNext(target, matchCase, exactMatch, backwardSearch);
            return oclFunctionList.Count;
        }

        /// <summary>
        /// Steps to the next match in search order, or starts a new search when the text or options
        /// differ from the last one.
        /// </summary>
        public bool MarkNext(string target, bool ignoreCase, bool partialSearch, bool backwardSearch)
        {
            return MarkFollowing(target, ignoreCase, partialSearch, backwardSearch, true);
        }

        public bool MarkPrevious(string target, bool ignoreCase, bool partialSearch, bool backwardSearch)
        {
            return MarkFollowing(target, ignoreCase, partialSearch, backwardSearch, false);
        }

        // the next (or previous) match of the last search; another text or option is searched anew
        // from the selected row on: the first match at or after it (Find Previous: at or before it),
        // else round the list's end
        private bool MarkFollowing(string target, bool matchCase, bool exactMatch, bool backwardSearch, bool forward)
        {
            // The pattern is built the same way MarkFirst builds it, so an unchanged search
            // compares equal to the stored m_strMarkWhat.
            string pattern = exactMatch ? target : TraceView.WrapWithWildcards(target);
            // An unchanged search only steps the cursor and selects its current row. It returns
            // false when the cursor cannot move further that way.
            if (oclFunctionList != null && pattern == m_strMarkWhat && matchCase == _IsCaseComparison && exactMatch == _IsPartialComparison && backwardSearch == _IsBackwardSearch)
            {
                if (!(forward ? oclFunctionList.MoveNext() : oclFunctionList.MovePrevious()))
                    return false;
                myFunctionTree.SelectedItem = oclFunctionList.Current;
                return true;
            }
            IList rows = (myFunctionTree.RootRow == null) ? null : myFunctionTree.RootRow.ChildItems;
            // The selected row's index is read before MarkFirst, because MarkFirst already moves
            // the selection onto a match. A value of -1 means nothing is selected.
            int selected = (rows == null) ? -1 : rows.IndexOf(myFunctionTree.SelectedItem);
            if (!MarkFirst(target, matchCase, exactMatch, backwardSearch))
                return false;
            // MarkFirst stands on the first match; the nearest match the search's way from the
            // selected row is picked (Find Previous looks from the list's end)
            int count = oclFunctionList.Count, way = (forward != backwardSearch) ? 1 : -1, pick = forward ? 0 : count - 1;
            // The cursor list is scanned for the first match at or past the selected row in the
            // search's direction. Forward on rows 2, 5 and 9 with row 4 selected gives pick 1, row
            // 5; Find Previous gives row 2. With no hit, pick keeps its start value: the first
            // match forward or the last match backward.
            for (int step = 0; step < count; step++)
            {
                int i = forward ? step : count - 1 - step;
                // way flips the comparison, so a forward search takes matches at or below the
                // selected row and a backward one takes matches at or above it. A negative
                // selected accepts the first candidate tried.
                if (selected < 0 || way * (rows.IndexOf(oclFunctionList[i]) - selected) >= 0)
                {
                    pick = i;
                    break;
                }
            }
            // The cursor is advanced pick times from where MarkFirst left it; pick 1 means one
            // MoveNext.
            while (pick-- > 0)
                oclFunctionList.MoveNext();
            myFunctionTree.SelectedItem = oclFunctionList.Current;
            return true;
        }

        // bookmarks every row that matches
        public bool MarkAll(string target, bool ignoreCase, bool partialSearch, bool backwardSearch)
        {
            // matchItem always assigns a new cursor, so the loop below runs even when nothing
            // matched; it then simply adds no bookmarks.
            bool result = MarkFirst(target, ignoreCase, partialSearch, backwardSearch);
            foreach (object node in oclFunctionList)
            {
                if (!bookmarkTable.Contains(node))
                    bookmarkTable.Add(node);
            }
            myFunctionTree.UpdateRowData();
            return result;
        }

        /// <summary>
        /// Adds each selected row once; rows that are already bookmarked are skipped, so the list
        /// holds no duplicates.
        /// </summary>
        private void BookmarkAdd_Click(object sender, EventArgs e)
        {
            foreach (object node in myFunctionTree.SelectedItems)
            {
                if (!bookmarkTable.Contains(node))
                    bookmarkTable.Add(node);
            }
            myFunctionTree.UpdateRowData();
        }

        /// <summary>
        /// Remove ignores rows that carry no bookmark, so a mixed selection is handled without
        /// checks.
        /// </summary>
        private void RemoveBookmark_Click(object sender, EventArgs e)
        {
            foreach (object node in myFunctionTree.SelectedItems)
                bookmarkTable.Remove(node);
            myFunctionTree.UpdateRowData();
        }

        private void BookmarkClearAllMenu_Click(object sender, EventArgs e)
        {
            bookmarkTable.Clear();
            myFunctionTree.UpdateRowData();
        }

        private void bookmarkNextMenu_Click(object sender, EventArgs e)
        {
            GotoBookmark(1);
        }

        private void bookmarkPreviousMenu_Click(object sender, EventArgs e)
        {
            GotoBookmark(-1);
        }

        // selects the next bookmarked row below (step 1) or above (step -1) the selected one, round the end
        private void GotoBookmark(int step)
        {
            // Tries each row at most once, starting beside the selected one and wrapping round the
            // list. With no selection, start is -1, so stepping forward begins at the first row.
            if (bookmarkTable.Count == 0 || myFunctionTree.RootRow == null)
                return;
            IList rows = myFunctionTree.RootRow.ChildItems;
            int start = rows.IndexOf(myFunctionTree.SelectedItem);
            for (int i = 1; i <= rows.Count; i++)
            {
                // The double modulo keeps the index non-negative. With 10 rows, start 0 and step
                // -1, (0 - 1) % 10 is -1, and (-1 + 10) % 10 gives 9, the last row.
                object node = rows[((start + step * i) % rows.Count + rows.Count) % rows.Count];
                if (bookmarkTable.Contains(node))
                {
                    myFunctionTree.SelectedItem = node;
                    return;
                }
            }
        }

        private void CopyFunctionItem_Click(object sender, EventArgs e)
        {
            CallTracing.CallNode node = myFunctionTree.SelectedItem as CallTracing.CallNode;
            // Passing true to SetDataObject keeps the name on the clipboard after the application
            // exits.
            if (node != null)
                Clipboard.SetDataObject(node.Name, true);
        }

        /// <summary>
        /// The copy reads cells through GetFunctionCellData, the same handler the grid uses, with
        /// an empty column list.
        /// </summary>
        private void CopyCompleteLine_Click(object sender, EventArgs e)
        {
            if (myFunctionTree.SelectedRow != null)
                TraceView.CopyRowCells<CallTracing.CallNode>(myFunctionTree.SelectedRow, new System.Collections.Generic.List<Column>(), new GetCellDataHandler(GetFunctionCellData));
        }

        /// <summary>
        /// Opens the caller/callee view for the selected function, passing its FunctionId together
        /// with its thread key.
        /// </summary>
        private void viewCallerDataItem_Click(object sender, EventArgs e)
        {
            CallTracing.CallNode node = myFunctionTree.SelectedItem as CallTracing.CallNode;
            if (node != null)
                AppContext.FormMain.ShowCallerCallee(node.Data.FunctionId, node.Data.ThreadKey);
        }

        /// <summary>
        /// Call history is requested by FunctionId alone; the thread of the row is not passed.
        /// </summary>
        private void viewCallHistory_Click(object sender, EventArgs e)
        {
            CallTracing.CallNode node = myFunctionTree.SelectedItem as CallTracing.CallNode;
            if (node != null)
                AppContext.FormMain.ShowCallHistory(node.Data.FunctionId);
        }
        #endregion
        #endregion // event handler
    }
}
