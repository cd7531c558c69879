/*
 * Shows a profiled call graph in a virtual tree (myCallTree) and, above it, an editable list of
 * filter rules ordered by priority (myFilter). Data arrives through SetOutputData, which resets
 * all view state and binds the graph root. The tree then pulls rows on demand through the
 * GetChildren, GetBinding and GetCellData handlers, and sorts each node's children with the shared
 * comparer callTreeModel. Filter rules live in sortedRequestDataSource, keyed by priority. Apply
 * Filter hands that list to CallNode.Filter and recomputes totals before redrawing. Search,
 * bookmarks and branch focus all select nodes through SelectNode, and time values in both trees
 * are scaled by timeUnit, which ProcessUnitChange sets.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Data;
using System.Threading;

using Infralution.Controls;
using Infralution.Controls.VirtualTree;
using System.Text;
using System.Collections.Generic;
using WeifenLuo.WinFormsUI;
using App.Ui;
using App.Lookup;
using App.Filters;
using App.Sorting;
using CallTracing;

namespace velnotec.SpeedTrace.TraceAnalyzer
{
    public partial class CallTreeView : WeifenLuo.WinFormsUI.Content, IMainView, IMarkNavigator
    {
        /// <summary>
        /// Backing delegate for ViewPopup, raised by viewFilterMenu_Popup each time the View menu
        /// opens.
        /// </summary>
        private System.EventHandler ViewPopupEvent;
        public event System.EventHandler ViewPopup
        {
            add { ViewPopupEvent += value; }
            remove { ViewPopupEvent -= value; }
        }

        /// <summary>
        /// Backing delegate for LoadProgress. Initial raises it after a failed total computation,
        /// and the copy command passes it to TraceView.CopySelectedRows.
        /// </summary>
        private LoadProgressHandler LoadProgressEvent;
        public event LoadProgressHandler LoadProgress
        {
            add { LoadProgressEvent += value; }
            remove { LoadProgressEvent -= value; }
        }

        /// <summary>
        /// Backing delegate for WasCanceled. It is polled while rows of myCallTree expand and is
        /// handed to the copy command, so a handler that returns true can stop that work.
        /// </summary>
        private WasCanceledHandler WasCanceledEvent;
        public event WasCanceledHandler WasCanceled
        {
            add { WasCanceledEvent += value; }
            remove { WasCanceledEvent -= value; }
        }

        #region Designer

        /// <summary>
        /// Container that owns the main menu and the tooltip, so Dispose releases them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The call graph tree. Its DataSource is either the whole graph root or a node that Focus
        /// on Branch selected.
        /// </summary>
        private CallHistoryTree myCallTree;
        /// <summary>
        /// The filter rule list. It has the same type as the call tree but only shows one flat
        /// level of FilterEntry rows.
        /// </summary>
        private CallHistoryTree myFilter;
        private Column columnThread;
        private Column columnFunctionName;
        private Column columnNumberOfCalls;
        private Column columnSumTotalTime;
        private Column columnSumOwnTime;
        private Column columnMinTotalTime;
        private Column columnMaxTotalTime;
        private Column columnAvgTotalTime;
        private Column columnMinOwnTime;
        private Column columnMaxOwnTime;
        private Column columnAvgOwnTime;
        private Column columnModulePath;
        private Column columnFilterPriority;
        private Column columnFilterIncluded;
        private Column columnFilterExcluded;
        private Column columnFilterFunction;
        private Column columnFilterNumberOfCalls;
        private Column columnFilterThread;
        private Column columnFilterSumTotalTime;
        private Column columnFilterSumOwnTime;
        private Column columnFilterModulePath;
        private CellEditor cellEditor1;
        private CellEditor cellEditor2;
        private CellEditor cellEditor3;
        private System.Windows.Forms.CheckBox checkBox1;
        private UniversalEditBox universalEditBox1;
        private UniversalEditBox universalEditBox2;
        /// <summary>
        /// Row style for nodes whose IsWeakVisible is set: grey text in every column except the
        /// module column.
        /// </summary>
        private ObjectRowBinding objectRowBindingWeakVisible;
        private ThemedButton themedButtonApplyFilter;
        private ThemedButton themedButtonLoadFilter;
        private ThemedButton themedButtonSaveFilter;
        private ThemedButton themedButtonAddFilter;
        private ThemedButton themedButtonRemoveFilter;
        private ThemedButton themedButtonFilterEntryUp;
        private ThemedButton themedButtonFilterEntryDown;
        private System.Windows.Forms.NumericUpDown itemIndentLevel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button filterHelp;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuEdit;
        private System.Windows.Forms.MenuItem item_FindFunction;
        private System.Windows.Forms.MenuItem goForwardItem;
        private System.Windows.Forms.MenuItem goBackwardItem;
        private System.Windows.Forms.MenuItem viewFilterMenu;
        private System.Windows.Forms.MenuItem menuCallStacks;
        private System.Windows.Forms.MenuItem itemCustomizeFilterColumns;
        private System.Windows.Forms.MenuItem itemCustomizeOutputColumns;
        private System.Windows.Forms.MenuItem itemResetToDefaults;
        private System.Windows.Forms.MenuItem menuViewSeparator;
        private System.Windows.Forms.MenuItem menuTools;
        private System.Windows.Forms.MenuItem menuOptions;
        private System.Windows.Forms.MenuItem itemAutoTuneSL;
        private System.Windows.Forms.MenuItem menuOptionsSeparator;
        private System.Windows.Forms.MenuItem itemAutoIncreaseWidth;
        private System.Windows.Forms.ContextMenu contextMenuCallTree;
        private System.Windows.Forms.MenuItem menuCopy;
        private System.Windows.Forms.MenuItem itemCopyFunction;
        private System.Windows.Forms.MenuItem itemCopyCallStack;
        private System.Windows.Forms.MenuItem itemCopyCallStackPattern;
        private System.Windows.Forms.MenuItem menuCopySeparator;
        private System.Windows.Forms.MenuItem itemCopyCompleteInformation;
        private System.Windows.Forms.MenuItem menuSeparator1;
        private System.Windows.Forms.MenuItem menuBookmarks;
        private System.Windows.Forms.MenuItem itemAddBookmark;
        private System.Windows.Forms.MenuItem itemRemoveBookmark;
        private System.Windows.Forms.MenuItem itemClearAllBookmarks;
        private System.Windows.Forms.MenuItem menuBookmarksSeparator;
        private System.Windows.Forms.MenuItem itemNextBookmark;
        private System.Windows.Forms.MenuItem itemPreviousBookmark;
        private System.Windows.Forms.MenuItem menuSeparator2;
        private System.Windows.Forms.MenuItem itemFocusOnBranch;
        private System.Windows.Forms.MenuItem itemLeaveFocus;
        private System.Windows.Forms.MenuItem menuSeparator3;
        private System.Windows.Forms.MenuItem itemExpandAll;
        private System.Windows.Forms.MenuItem itemCollapseAll;
        private System.Windows.Forms.MenuItem menuSeparator4;
        private System.Windows.Forms.MenuItem itemViewCallerCallee;
        private System.Windows.Forms.MenuItem itemShowInFunctionView;
        private System.Windows.Forms.MenuItem menuSeparator5;
        private System.Windows.Forms.MenuItem itemViewCallStackHistory;
        private System.Windows.Forms.MenuItem item_ShowInSource;
        private System.Windows.Forms.ContextMenu menu_myFilterRight;
        private System.Windows.Forms.MenuItem itemClearAllFilters;

        /// <summary>
        /// The designer container is released only when disposing is true; otherwise the call goes
        /// straight to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both trees with their columns and row bindings, the main and context menus, and
        /// the filter buttons. The bookmarked binding paints every cell blue on yellow, and the
        /// weak binding greys the text. A checkbox editor serves Included and Excluded, one edit
        /// box serves the function, call-count and time columns, and another serves thread and
        /// module. Shortcuts: Ctrl+F search, F3 and Shift+F3 next and previous match, F4 and
        /// Shift+F4 bookmarks, Ctrl+C copy complete information. The View and Tools menus carry
        /// merge settings for the host's menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallTreeView));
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuEdit = new System.Windows.Forms.MenuItem();
            this.item_FindFunction = new System.Windows.Forms.MenuItem();
            this.goForwardItem = new System.Windows.Forms.MenuItem();
            this.goBackwardItem = new System.Windows.Forms.MenuItem();
            this.viewFilterMenu = new System.Windows.Forms.MenuItem();
            this.menuCallStacks = new System.Windows.Forms.MenuItem();
            this.itemCustomizeFilterColumns = new System.Windows.Forms.MenuItem();
            this.itemCustomizeOutputColumns = new System.Windows.Forms.MenuItem();
            this.itemResetToDefaults = new System.Windows.Forms.MenuItem();
            this.menuViewSeparator = new System.Windows.Forms.MenuItem();
            this.menuTools = new System.Windows.Forms.MenuItem();
            this.menuOptions = new System.Windows.Forms.MenuItem();
            this.itemAutoTuneSL = new System.Windows.Forms.MenuItem();
            this.menuOptionsSeparator = new System.Windows.Forms.MenuItem();
            this.itemAutoIncreaseWidth = new System.Windows.Forms.MenuItem();
            this.contextMenuCallTree = new System.Windows.Forms.ContextMenu();
            this.menuCopy = new System.Windows.Forms.MenuItem();
            this.itemCopyFunction = new System.Windows.Forms.MenuItem();
            this.itemCopyCallStack = new System.Windows.Forms.MenuItem();
            this.itemCopyCallStackPattern = new System.Windows.Forms.MenuItem();
            this.menuCopySeparator = new System.Windows.Forms.MenuItem();
            this.itemCopyCompleteInformation = new System.Windows.Forms.MenuItem();
            this.menuSeparator1 = new System.Windows.Forms.MenuItem();
            this.menuBookmarks = new System.Windows.Forms.MenuItem();
            this.itemAddBookmark = new System.Windows.Forms.MenuItem();
            this.itemRemoveBookmark = new System.Windows.Forms.MenuItem();
            this.itemClearAllBookmarks = new System.Windows.Forms.MenuItem();
            this.menuBookmarksSeparator = new System.Windows.Forms.MenuItem();
            this.itemNextBookmark = new System.Windows.Forms.MenuItem();
            this.itemPreviousBookmark = new System.Windows.Forms.MenuItem();
            this.menuSeparator2 = new System.Windows.Forms.MenuItem();
            this.itemFocusOnBranch = new System.Windows.Forms.MenuItem();
            this.itemLeaveFocus = new System.Windows.Forms.MenuItem();
            this.menuSeparator3 = new System.Windows.Forms.MenuItem();
            this.itemExpandAll = new System.Windows.Forms.MenuItem();
            this.itemCollapseAll = new System.Windows.Forms.MenuItem();
            this.menuSeparator4 = new System.Windows.Forms.MenuItem();
            this.itemViewCallerCallee = new System.Windows.Forms.MenuItem();
            this.itemShowInFunctionView = new System.Windows.Forms.MenuItem();
            this.menuSeparator5 = new System.Windows.Forms.MenuItem();
            this.itemViewCallStackHistory = new System.Windows.Forms.MenuItem();
            this.item_ShowInSource = new System.Windows.Forms.MenuItem();
            this.menu_myFilterRight = new System.Windows.Forms.ContextMenu();
            this.itemClearAllFilters = new System.Windows.Forms.MenuItem();
            this.themedButtonFilterEntryDown = new Infralution.Controls.ThemedButton();
            this.themedButtonFilterEntryUp = new Infralution.Controls.ThemedButton();
            this.themedButtonRemoveFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonAddFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonSaveFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonLoadFilter = new Infralution.Controls.ThemedButton();
            this.themedButtonApplyFilter = new Infralution.Controls.ThemedButton();
            this.itemIndentLevel = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.filterHelp = new System.Windows.Forms.Button();
            this.myCallTree = new CallHistoryTree();
            this.columnBookmark = new Infralution.Controls.VirtualTree.Column();
            this.columnThread = new Infralution.Controls.VirtualTree.Column();
            this.columnFunctionName = new Infralution.Controls.VirtualTree.Column();
            this.columnNumberOfCalls = new Infralution.Controls.VirtualTree.Column();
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
            this.objectRowBindingWeakVisible = new Infralution.Controls.VirtualTree.ObjectRowBinding();
            this.myFilter = new CallHistoryTree();
            this.columnFilterPriority = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterIncluded = new Infralution.Controls.VirtualTree.Column();
            this.cellEditor1 = new Infralution.Controls.VirtualTree.CellEditor();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.columnFilterExcluded = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterFunction = new Infralution.Controls.VirtualTree.Column();
            this.cellEditor2 = new Infralution.Controls.VirtualTree.CellEditor();
            this.universalEditBox1 = new Infralution.Controls.UniversalEditBox();
            this.columnFilterNumberOfCalls = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterThread = new Infralution.Controls.VirtualTree.Column();
            this.cellEditor3 = new Infralution.Controls.VirtualTree.CellEditor();
            this.universalEditBox2 = new Infralution.Controls.UniversalEditBox();
            this.columnFilterSumTotalTime = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterSumOwnTime = new Infralution.Controls.VirtualTree.Column();
            this.columnFilterModulePath = new Infralution.Controls.VirtualTree.Column();
            ((System.ComponentModel.ISupportInitialize)(this.itemIndentLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myCallTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.myFilter)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuEdit,
            this.viewFilterMenu,
            this.menuTools});
            // 
            // menuEdit
            // 
            this.menuEdit.Index = 0;
            this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.item_FindFunction,
            this.goForwardItem,
            this.goBackwardItem});
            this.menuEdit.Text = "&Edit";
            // 
            // item_FindFunction
            // 
            this.item_FindFunction.Index = 0;
            this.item_FindFunction.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.item_FindFunction.Text = "Find Function/Call Stack ...";
            this.item_FindFunction.Click += new System.EventHandler(this.item_FindFunction_Click);
            // 
            // goForwardItem
            // 
            this.goForwardItem.Index = 1;
            this.goForwardItem.Shortcut = System.Windows.Forms.Shortcut.F3;
            this.goForwardItem.Text = "Find Next";
            this.goForwardItem.Click += new System.EventHandler(this.item_FindNext_Click);
            // 
            // goBackwardItem
            // 
            this.goBackwardItem.Index = 2;
            this.goBackwardItem.Shortcut = System.Windows.Forms.Shortcut.ShiftF3;
            this.goBackwardItem.Text = "Find Previous";
            this.goBackwardItem.Click += new System.EventHandler(this.item_FindPrevious_Click);
            // 
            // viewFilterMenu
            // 
            this.viewFilterMenu.Index = 1;
            this.viewFilterMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuCallStacks,
            this.menuViewSeparator});
            this.viewFilterMenu.MergeOrder = 2;
            this.viewFilterMenu.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.viewFilterMenu.Text = "&View";
            this.viewFilterMenu.Popup += new System.EventHandler(this.viewFilterMenu_Popup);
            // 
            // menuCallStacks
            // 
            this.menuCallStacks.Index = 0;
            this.menuCallStacks.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.itemCustomizeFilterColumns,
            this.itemCustomizeOutputColumns,
            this.itemResetToDefaults});
            this.menuCallStacks.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuCallStacks.Text = "&Call Stacks";
            // 
            // itemCustomizeFilterColumns
            // 
            this.itemCustomizeFilterColumns.Index = 0;
            this.itemCustomizeFilterColumns.Text = "C&ustomize Filter Columns";
            this.itemCustomizeFilterColumns.Click += new System.EventHandler(this.item_ContextMenu_CustomColumns_Click);
            // 
            // itemCustomizeOutputColumns
            // 
            this.itemCustomizeOutputColumns.Index = 1;
            this.itemCustomizeOutputColumns.Text = "C&ustomize Data Columns";
            this.itemCustomizeOutputColumns.Click += new System.EventHandler(this.itemCustomizeOutputColumns_Click);
            // 
            // itemResetToDefaults
            // 
            this.itemResetToDefaults.Index = 2;
            this.itemResetToDefaults.Text = "&Reset to Default Settings";
            this.itemResetToDefaults.Click += new System.EventHandler(this.menu_Tools_Default_Click);
            // 
            // menuViewSeparator
            // 
            this.menuViewSeparator.Index = 1;
            this.menuViewSeparator.MergeOrder = 1;
            this.menuViewSeparator.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuViewSeparator.Text = "-";
            // 
            // menuTools
            // 
            this.menuTools.Index = 2;
            this.menuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuOptions});
            this.menuTools.MergeOrder = 4;
            this.menuTools.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuTools.Text = "&Tools";
            // 
            // menuOptions
            // 
            this.menuOptions.Index = 0;
            this.menuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.itemAutoTuneSL,
            this.menuOptionsSeparator,
            this.itemAutoIncreaseWidth});
            this.menuOptions.Text = "&Options";
            // 
            // itemAutoTuneSL
            // 
            this.itemAutoTuneSL.Index = 0;
            this.itemAutoTuneSL.Text = "Allow &Auto FSL-Shift";
            this.itemAutoTuneSL.Click += new System.EventHandler(this.itemAutoTuneSL_Click);
            // 
            // menuOptionsSeparator
            // 
            this.menuOptionsSeparator.Index = 1;
            this.menuOptionsSeparator.Text = "-";
            // 
            // itemAutoIncreaseWidth
            // 
            this.itemAutoIncreaseWidth.Index = 2;
            this.itemAutoIncreaseWidth.Text = "&Function Column Auto Increase";
            this.itemAutoIncreaseWidth.Click += new System.EventHandler(this.itemAutoIncreaseWidth_Click);
            // 
            // contextMenuCallTree
            // 
            this.contextMenuCallTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuCopy,
            this.menuSeparator1,
            this.menuBookmarks,
            this.menuSeparator2,
            this.itemFocusOnBranch,
            this.itemLeaveFocus,
            this.menuSeparator3,
            this.itemExpandAll,
            this.itemCollapseAll,
            this.menuSeparator4,
            this.itemViewCallerCallee,
            this.itemShowInFunctionView,
            this.menuSeparator5,
            this.itemViewCallStackHistory,
            this.item_ShowInSource});
            this.contextMenuCallTree.Popup += new System.EventHandler(this.contextMenuCallTree_Popup);
            // 
            // menuCopy
            // 
            this.menuCopy.Index = 0;
            this.menuCopy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.itemCopyFunction,
            this.itemCopyCallStack,
            this.itemCopyCallStackPattern,
            this.menuCopySeparator,
            this.itemCopyCompleteInformation});
            this.menuCopy.Text = "Copy";
            // 
            // itemCopyFunction
            // 
            this.itemCopyFunction.Index = 0;
            this.itemCopyFunction.Text = "Copy &Function";
            this.itemCopyFunction.Click += new System.EventHandler(this.itemCopyFunction_Click);
            // 
            // itemCopyCallStack
            // 
            this.itemCopyCallStack.Index = 1;
            this.itemCopyCallStack.Text = "Copy Call &Stack";
            this.itemCopyCallStack.Click += new System.EventHandler(this.itemCopyCallStack_Click);
            // 
            // itemCopyCallStackPattern
            // 
            this.itemCopyCallStackPattern.Index = 2;
            this.itemCopyCallStackPattern.Text = "Copy Call Stack &Pattern";
            this.itemCopyCallStackPattern.Click += new System.EventHandler(this.itemCopyCallStackPattern_Click);
            // 
            // menuCopySeparator
            // 
            this.menuCopySeparator.Index = 3;
            this.menuCopySeparator.Text = "-";
            // 
            // itemCopyCompleteInformation
            // 
            this.itemCopyCompleteInformation.Index = 4;
            this.itemCopyCompleteInformation.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.itemCopyCompleteInformation.Text = "&Copy Complete Information";
            this.itemCopyCompleteInformation.Click += new System.EventHandler(this.itemCopyCompleteInformation_Click);
            // 
            // menuSeparator1
            // 
            this.menuSeparator1.Index = 1;
            this.menuSeparator1.Text = "-";
            // 
            // menuBookmarks
            // 
            this.menuBookmarks.Index = 2;
            this.menuBookmarks.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.itemAddBookmark,
            this.itemRemoveBookmark,
            this.itemClearAllBookmarks,
            this.menuBookmarksSeparator,
            this.itemNextBookmark,
            this.itemPreviousBookmark});
            this.menuBookmarks.Text = "&Bookmarks";
            // 
            // itemAddBookmark
            // 
            this.itemAddBookmark.Index = 0;
            this.itemAddBookmark.Text = "Add &Bookmark";
            this.itemAddBookmark.Click += new System.EventHandler(this.itemAddBookmark_Click);
            // 
            // itemRemoveBookmark
            // 
            this.itemRemoveBookmark.Index = 1;
            this.itemRemoveBookmark.Text = "&Remove Bookmark";
            this.itemRemoveBookmark.Click += new System.EventHandler(this.itemRemoveBookmark_Click);
            // 
            // itemClearAllBookmarks
            // 
            this.itemClearAllBookmarks.Index = 2;
            this.itemClearAllBookmarks.Text = "Clear &All Bookmarks";
            this.itemClearAllBookmarks.Click += new System.EventHandler(this.itemClearAllBookmarks_Click);
            // 
            // menuBookmarksSeparator
            // 
            this.menuBookmarksSeparator.Index = 3;
            this.menuBookmarksSeparator.Text = "-";
            // 
            // itemNextBookmark
            // 
            this.itemNextBookmark.Index = 4;
            this.itemNextBookmark.Shortcut = System.Windows.Forms.Shortcut.F4;
            this.itemNextBookmark.Text = "&Next Bookmark";
            this.itemNextBookmark.Click += new System.EventHandler(this.itemNextBookmark_Click);
            // 
            // itemPreviousBookmark
            // 
            this.itemPreviousBookmark.Index = 5;
            this.itemPreviousBookmark.Shortcut = System.Windows.Forms.Shortcut.ShiftF4;
            this.itemPreviousBookmark.Text = "&Previous Bookmark";
            this.itemPreviousBookmark.Click += new System.EventHandler(this.itemPreviousBookmark_Click);
            // 
            // menuSeparator2
            // 
            this.menuSeparator2.Index = 3;
            this.menuSeparator2.Text = "-";
            // 
            // itemFocusOnBranch
            // 
            this.itemFocusOnBranch.Index = 4;
            this.itemFocusOnBranch.Text = "&Focus on Branch";
            this.itemFocusOnBranch.Click += new System.EventHandler(this.itemFocusOnBranch_Click);
            // 
            // itemLeaveFocus
            // 
            this.itemLeaveFocus.Index = 5;
            this.itemLeaveFocus.Text = "&Leave Focus";
            this.itemLeaveFocus.Click += new System.EventHandler(this.itemLeaveFocus_Click);
            // 
            // menuSeparator3
            // 
            this.menuSeparator3.Index = 6;
            this.menuSeparator3.Text = "-";
            // 
            // itemExpandAll
            // 
            this.itemExpandAll.Index = 7;
            this.itemExpandAll.Text = "E&xpand All Children";
            this.itemExpandAll.Click += new System.EventHandler(this.itemExpandAll_Click);
            // 
            // itemCollapseAll
            // 
            this.itemCollapseAll.Index = 8;
            this.itemCollapseAll.Text = "Colla&pse All Children";
            this.itemCollapseAll.Click += new System.EventHandler(this.itemCollapseAll_Click);
            // 
            // menuSeparator4
            // 
            this.menuSeparator4.Index = 9;
            this.menuSeparator4.Text = "-";
            // 
            // itemViewCallerCallee
            // 
            this.itemViewCallerCallee.Index = 10;
            this.itemViewCallerCallee.Text = "View &Caller/Callee";
            this.itemViewCallerCallee.Click += new System.EventHandler(this.itemViewCallerCallee_Click);
            // 
            // itemShowInFunctionView
            // 
            this.itemShowInFunctionView.Index = 11;
            this.itemShowInFunctionView.Text = "&Show in Function-View";
            this.itemShowInFunctionView.Click += new System.EventHandler(this.itemShowInFunctionView_Click);
            // 
            // menuSeparator5
            // 
            this.menuSeparator5.Index = 12;
            this.menuSeparator5.Text = "-";
            // 
            // itemViewCallStackHistory
            // 
            this.itemViewCallStackHistory.Index = 13;
            this.itemViewCallStackHistory.Text = "View Call Stack &History";
            this.itemViewCallStackHistory.Click += new System.EventHandler(this.itemViewCallStackHistory_Click);
            // 
            // item_ShowInSource
            // 
            this.item_ShowInSource.Index = 14;
            this.item_ShowInSource.Text = "&View Source";
            this.item_ShowInSource.Click += new System.EventHandler(this.item_ShowInSource_Click);
            // 
            // menu_myFilterRight
            // 
            this.menu_myFilterRight.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.itemClearAllFilters});
            // 
            // itemClearAllFilters
            // 
            this.itemClearAllFilters.Index = 0;
            this.itemClearAllFilters.Text = "Clear All";
            this.itemClearAllFilters.Click += new System.EventHandler(this.this_ContextMenu_DeleteFilter_Click);
            // 
            // themedButtonFilterEntryDown
            // 
            this.themedButtonFilterEntryDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonFilterEntryDown.Image = ((System.Drawing.Image)(resources.GetObject("themedButtonFilterEntryDown.Image")));
            this.themedButtonFilterEntryDown.Location = new System.Drawing.Point(875, 74);
            this.themedButtonFilterEntryDown.Name = "themedButtonFilterEntryDown";
            this.themedButtonFilterEntryDown.Size = new System.Drawing.Size(31, 16);
            this.themedButtonFilterEntryDown.TabIndex = 8;
            this.themedButtonFilterEntryDown.Click += new System.EventHandler(this.this_ContextMenu_DownSourceFilter_Click);
            // 
            // themedButtonFilterEntryUp
            // 
            this.themedButtonFilterEntryUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonFilterEntryUp.Image = ((System.Drawing.Image)(resources.GetObject("themedButtonFilterEntryUp.Image")));
            this.themedButtonFilterEntryUp.Location = new System.Drawing.Point(875, 48);
            this.themedButtonFilterEntryUp.Name = "themedButtonFilterEntryUp";
            this.themedButtonFilterEntryUp.Size = new System.Drawing.Size(31, 16);
            this.themedButtonFilterEntryUp.TabIndex = 7;
            this.themedButtonFilterEntryUp.Click += new System.EventHandler(this.this_ContextMenu_UpSourceFilter_Click);
            // 
            // themedButtonRemoveFilter
            // 
            this.themedButtonRemoveFilter.Enabled = false;
            this.themedButtonRemoveFilter.Location = new System.Drawing.Point(72, 129);
            this.themedButtonRemoveFilter.Name = "themedButtonRemoveFilter";
            this.themedButtonRemoveFilter.Size = new System.Drawing.Size(60, 18);
            this.themedButtonRemoveFilter.TabIndex = 6;
            this.themedButtonRemoveFilter.Text = "Remove";
            this.themedButtonRemoveFilter.Click += new System.EventHandler(this.themedButtonRemoveFilter_Click);
            // 
            // themedButtonAddFilter
            // 
            this.themedButtonAddFilter.Location = new System.Drawing.Point(8, 129);
            this.themedButtonAddFilter.Name = "themedButtonAddFilter";
            this.themedButtonAddFilter.Size = new System.Drawing.Size(60, 18);
            this.themedButtonAddFilter.TabIndex = 5;
            this.themedButtonAddFilter.Text = "Add";
            this.themedButtonAddFilter.Click += new System.EventHandler(this.this_ContextMenu_GiveFocus_Click);
            // 
            // themedButtonSaveFilter
            // 
            this.themedButtonSaveFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonSaveFilter.Location = new System.Drawing.Point(803, 129);
            this.themedButtonSaveFilter.Name = "themedButtonSaveFilter";
            this.themedButtonSaveFilter.Size = new System.Drawing.Size(48, 18);
            this.themedButtonSaveFilter.TabIndex = 4;
            this.themedButtonSaveFilter.Text = "Save";
            this.themedButtonSaveFilter.Click += new System.EventHandler(this.themedButtonSaveFilter_Click);
            // 
            // themedButtonLoadFilter
            // 
            this.themedButtonLoadFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.themedButtonLoadFilter.Location = new System.Drawing.Point(755, 129);
            this.themedButtonLoadFilter.Name = "themedButtonLoadFilter";
            this.themedButtonLoadFilter.Size = new System.Drawing.Size(48, 18);
            this.themedButtonLoadFilter.TabIndex = 3;
            this.themedButtonLoadFilter.Text = "Load";
            this.themedButtonLoadFilter.Click += new System.EventHandler(this.themedButtonLoadFilter_Click);
            // 
            // themedButtonApplyFilter
            // 
            this.themedButtonApplyFilter.Location = new System.Drawing.Point(382, 154);
            this.themedButtonApplyFilter.Name = "themedButtonApplyFilter";
            this.themedButtonApplyFilter.Size = new System.Drawing.Size(80, 23);
            this.themedButtonApplyFilter.TabIndex = 2;
            this.themedButtonApplyFilter.Text = "Apply Filter";
            this.themedButtonApplyFilter.Click += new System.EventHandler(this.themedButtonApplyFilter_Click);
            // 
            // itemIndentLevel
            // 
            this.itemIndentLevel.Location = new System.Drawing.Point(43, 169);
            this.itemIndentLevel.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.itemIndentLevel.Name = "numericUpDownMainColumnIndentLevel";
            this.itemIndentLevel.Size = new System.Drawing.Size(59, 20);
            this.itemIndentLevel.TabIndex = 9;
            this.toolTip1.SetToolTip(this.itemIndentLevel, "The FSL value indicates how much the\r\nfunction column is shifted to the right. \r\nThe higher the value the more parent\r\nnodes get offscreen. ");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 171);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "FSL:";
            this.toolTip1.SetToolTip(this.label1, "The FSL value indicates how much the\r\nfunction column is shifted to the right. \r\nThe higher the value the more parent\r\nnodes get offscreen. ");
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipTitle = "Function Shift Level";
            // 
            // filterHelp
            // 
            this.filterHelp.Location = new System.Drawing.Point(136, 129);
            this.filterHelp.Name = "filterHelp";
            this.filterHelp.Size = new System.Drawing.Size(27, 18);
            this.filterHelp.TabIndex = 11;
            this.filterHelp.Text = "?";
            this.filterHelp.UseVisualStyleBackColor = true;
            this.filterHelp.Click += new System.EventHandler(this.filterHelp_Click);
            // 
            // myCallTree
            // 
            this.myCallTree.AllowAutoScrollMainColumn = false;
            this.myCallTree.AllowDrop = true;
            this.myCallTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.myCallTree.ColumnCustomizeFormTitle = "";
            this.myCallTree.Columns.Add(this.columnBookmark);
            this.myCallTree.Columns.Add(this.columnThread);
            this.myCallTree.Columns.Add(this.columnFunctionName);
            this.myCallTree.Columns.Add(this.columnNumberOfCalls);
            this.myCallTree.Columns.Add(this.columnSumTotalTime);
            this.myCallTree.Columns.Add(this.columnSumOwnTime);
            this.myCallTree.Columns.Add(this.columnMinTotalTime);
            this.myCallTree.Columns.Add(this.columnMaxTotalTime);
            this.myCallTree.Columns.Add(this.columnAvgTotalTime);
            this.myCallTree.Columns.Add(this.columnMinOwnTime);
            this.myCallTree.Columns.Add(this.columnMaxOwnTime);
            this.myCallTree.Columns.Add(this.columnAvgOwnTime);
            this.myCallTree.Columns.Add(this.columnModulePath);
            this.myCallTree.Location = new System.Drawing.Point(8, 196);
            this.myCallTree.MainColumn = this.columnFunctionName;
            this.myCallTree.MainColumnScrollOffsetX = 0;
            this.myCallTree.MinLevel = 0;
            this.myCallTree.Name = "myCallTree";
            this.myCallTree.RowBindings.Add(this.objectRowBindingBookmarked);
            this.myCallTree.RowBindings.Add(this.objectRowBindingWeakVisible);
            this.myCallTree.RowSelectedUnfocusedStyle.BackColor = System.Drawing.Color.DimGray;
            this.myCallTree.RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.myCallTree.SelectionMode = Infralution.Controls.VirtualTree.SelectionMode.MultiRow;
            this.myCallTree.Size = new System.Drawing.Size(983, 0);
            this.myCallTree.TabIndex = 0;
            // 
            // columnBookmark
            // 
            this.columnBookmark.Caption = null;
            this.columnBookmark.CellStyle.BackColor = System.Drawing.Color.LightGray;
            this.columnBookmark.CellStyle.BorderColor = System.Drawing.Color.LightGray;
            this.columnBookmark.MinWidth = 18;
            this.columnBookmark.Movable = false;
            this.columnBookmark.Name = "columnBookmark";
            this.columnBookmark.Pinned = true;
            this.columnBookmark.Resizable = false;
            this.columnBookmark.Sortable = false;
            this.columnBookmark.Width = 18;
            // 
            // columnThread
            // 
            this.columnThread.Caption = "Thread";
            this.columnThread.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnThread.Name = "columnThread";
            this.columnThread.Width = 86;
            // 
            // columnFunctionName
            // 
            this.columnFunctionName.Caption = "Function";
            this.columnFunctionName.Name = "columnFunctionName";
            this.columnFunctionName.Width = 86;
            // 
            // columnNumberOfCalls
            // 
            this.columnNumberOfCalls.Caption = "# of Calls";
            this.columnNumberOfCalls.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnNumberOfCalls.Name = "columnNumberOfCalls";
            this.columnNumberOfCalls.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnNumberOfCalls.Width = 86;
            // 
            // columnSumTotalTime
            // 
            this.columnSumTotalTime.Caption = "SUM Total Time";
            this.columnSumTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumTotalTime.Name = "columnSumTotalTime";
            this.columnSumTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumTotalTime.Width = 86;
            // 
            // columnSumOwnTime
            // 
            this.columnSumOwnTime.Caption = "SUM Own Time";
            this.columnSumOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumOwnTime.Name = "columnSumOwnTime";
            this.columnSumOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumOwnTime.Width = 86;
            // 
            // columnMinTotalTime
            // 
            this.columnMinTotalTime.Caption = "MIN Total Time";
            this.columnMinTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinTotalTime.Name = "columnMinTotalTime";
            this.columnMinTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinTotalTime.Width = 86;
            // 
            // columnMaxTotalTime
            // 
            this.columnMaxTotalTime.Caption = "MAX Total Time";
            this.columnMaxTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxTotalTime.Name = "columnMaxTotalTime";
            this.columnMaxTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxTotalTime.Width = 86;
            // 
            // columnAvgTotalTime
            // 
            this.columnAvgTotalTime.Caption = "AVG Total Time";
            this.columnAvgTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgTotalTime.Name = "columnAvgTotalTime";
            this.columnAvgTotalTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgTotalTime.Width = 86;
            // 
            // columnMinOwnTime
            // 
            this.columnMinOwnTime.Caption = "MIN Own Time";
            this.columnMinOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinOwnTime.Name = "columnMinOwnTime";
            this.columnMinOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinOwnTime.Width = 86;
            // 
            // columnMaxOwnTime
            // 
            this.columnMaxOwnTime.Caption = "MAX Own Time";
            this.columnMaxOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxOwnTime.Name = "columnMaxOwnTime";
            this.columnMaxOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxOwnTime.Width = 86;
            // 
            // columnAvgOwnTime
            // 
            this.columnAvgOwnTime.Caption = "AVG Own Time";
            this.columnAvgOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgOwnTime.Name = "columnAvgOwnTime";
            this.columnAvgOwnTime.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgOwnTime.Width = 86;
            // 
            // columnModulePath
            // 
            this.columnModulePath.Active = false;
            this.columnModulePath.Caption = "Module";
            this.columnModulePath.Name = "columnModulePath";
            this.columnModulePath.Width = 200;
            // 
            // objectRowBindingBookmarked
            // 
            objectCellBinding1.Column = this.columnBookmark;
            objectCellBinding1.DrawPreviewBorder = false;
            objectCellBinding1.Field = null;
            objectCellBinding2.Column = this.columnThread;
            objectCellBinding2.Field = null;
            objectCellBinding2.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding2.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding3.Column = this.columnFunctionName;
            objectCellBinding3.Field = null;
            objectCellBinding3.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding3.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding4.Column = this.columnNumberOfCalls;
            objectCellBinding4.Field = null;
            objectCellBinding4.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding4.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding5.Column = this.columnSumTotalTime;
            objectCellBinding5.Field = null;
            objectCellBinding5.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding5.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding6.Column = this.columnSumOwnTime;
            objectCellBinding6.Field = null;
            objectCellBinding6.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding6.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding7.Column = this.columnMinTotalTime;
            objectCellBinding7.Field = null;
            objectCellBinding7.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding7.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding8.Column = this.columnMaxTotalTime;
            objectCellBinding8.Field = null;
            objectCellBinding8.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding8.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding9.Column = this.columnAvgTotalTime;
            objectCellBinding9.Field = null;
            objectCellBinding9.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding9.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding10.Column = this.columnMinOwnTime;
            objectCellBinding10.Field = null;
            objectCellBinding10.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding10.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding11.Column = this.columnMaxOwnTime;
            objectCellBinding11.Field = null;
            objectCellBinding11.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding11.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding12.Column = this.columnAvgOwnTime;
            objectCellBinding12.Field = null;
            objectCellBinding12.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding12.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding13.Column = this.columnModulePath;
            objectCellBinding13.Field = null;
            objectCellBinding13.Style.BackColor = System.Drawing.Color.Yellow;
            objectCellBinding13.Style.ForeColor = System.Drawing.Color.Blue;
            objectCellBinding13.Style.HorzAlignment = System.Drawing.StringAlignment.Near;
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding1);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding2);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding3);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding4);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding5);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding6);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding7);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding8);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding9);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding10);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding11);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding12);
            this.objectRowBindingBookmarked.CellBindings.Add(objectCellBinding13);
            this.objectRowBindingBookmarked.Name = "objectRowBindingBookmarked";
            this.objectRowBindingBookmarked.Style.BackColor = System.Drawing.Color.Yellow;
            this.objectRowBindingBookmarked.Style.ForeColor = System.Drawing.Color.Blue;
            // 
            // objectRowBindingWeakVisible
            // 
            objectCellBinding14.Column = this.columnBookmark;
            objectCellBinding14.Field = null;
            objectCellBinding14.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding15.Column = this.columnThread;
            objectCellBinding15.Field = null;
            objectCellBinding15.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding16.Column = this.columnFunctionName;
            objectCellBinding16.Field = null;
            objectCellBinding16.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding17.Column = this.columnNumberOfCalls;
            objectCellBinding17.Field = null;
            objectCellBinding17.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding18.Column = this.columnSumTotalTime;
            objectCellBinding18.Field = null;
            objectCellBinding18.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding19.Column = this.columnSumOwnTime;
            objectCellBinding19.Field = null;
            objectCellBinding19.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding20.Column = this.columnMinTotalTime;
            objectCellBinding20.Field = null;
            objectCellBinding20.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding21.Column = this.columnMaxTotalTime;
            objectCellBinding21.Field = null;
            objectCellBinding21.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding22.Column = this.columnAvgTotalTime;
            objectCellBinding22.Field = null;
            objectCellBinding22.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding23.Column = this.columnMinOwnTime;
            objectCellBinding23.Field = null;
            objectCellBinding23.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding24.Column = this.columnMaxOwnTime;
            objectCellBinding24.Field = null;
            objectCellBinding24.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            objectCellBinding25.Column = this.columnAvgOwnTime;
            objectCellBinding25.Field = null;
            objectCellBinding25.Style.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding14);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding15);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding16);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding17);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding18);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding19);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding20);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding21);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding22);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding23);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding24);
            this.objectRowBindingWeakVisible.CellBindings.Add(objectCellBinding25);
            this.objectRowBindingWeakVisible.Name = "objectRowBindingWeakVisible";
            // 
            // myFilter
            // 
            this.myFilter.AllowAutoScrollMainColumn = false;
            this.myFilter.AllowDrop = true;
            this.myFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.myFilter.ColumnCustomizeFormTitle = "Customize Columns";
            this.myFilter.Columns.Add(this.columnFilterPriority);
            this.myFilter.Columns.Add(this.columnFilterIncluded);
            this.myFilter.Columns.Add(this.columnFilterExcluded);
            this.myFilter.Columns.Add(this.columnFilterFunction);
            this.myFilter.Columns.Add(this.columnFilterNumberOfCalls);
            this.myFilter.Columns.Add(this.columnFilterThread);
            this.myFilter.Columns.Add(this.columnFilterSumTotalTime);
            this.myFilter.Columns.Add(this.columnFilterSumOwnTime);
            this.myFilter.Columns.Add(this.columnFilterModulePath);
            this.myFilter.Editors.Add(this.cellEditor1);
            this.myFilter.Editors.Add(this.cellEditor2);
            this.myFilter.Editors.Add(this.cellEditor3);
            this.myFilter.Location = new System.Drawing.Point(8, 16);
            this.myFilter.MainColumnScrollOffsetX = 0;
            this.myFilter.MinLevel = 0;
            this.myFilter.Name = "myFilter";
            this.myFilter.RowSelectedUnfocusedStyle.BackColor = System.Drawing.Color.DimGray;
            this.myFilter.RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.myFilter.ShowRowHeaders = true;
            this.myFilter.Size = new System.Drawing.Size(851, 112);
            this.myFilter.TabIndex = 1;
            this.myFilter.SelectionChanged += new System.EventHandler(this.this_FilterViewSelectionChanged);
            // 
            // columnFilterPriority
            // 
            this.columnFilterPriority.Caption = "Priority";
            this.columnFilterPriority.Name = "columnFilterPriority";
            this.columnFilterPriority.Sortable = false;
            this.columnFilterPriority.Width = 60;
            // 
            // columnFilterIncluded
            // 
            this.columnFilterIncluded.Caption = "Included";
            this.columnFilterIncluded.CellEditor = this.cellEditor1;
            this.columnFilterIncluded.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterIncluded.Name = "columnFilterIncluded";
            this.columnFilterIncluded.Sortable = false;
            this.columnFilterIncluded.Width = 60;
            // 
            // cellEditor1
            // 
            this.cellEditor1.Control = this.checkBox1;
            this.cellEditor1.DisplayMode = Infralution.Controls.VirtualTree.CellEditorDisplayMode.Always;
            this.cellEditor1.UseCellHeight = false;
            this.cellEditor1.UseCellWidth = false;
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
            this.columnFilterExcluded.CellEditor = this.cellEditor1;
            this.columnFilterExcluded.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterExcluded.Name = "columnFilterExcluded";
            this.columnFilterExcluded.Sortable = false;
            this.columnFilterExcluded.Width = 60;
            // 
            // columnFilterFunction
            // 
            this.columnFilterFunction.Caption = "Functions";
            this.columnFilterFunction.CellEditor = this.cellEditor2;
            this.columnFilterFunction.Name = "columnFilterFunction";
            this.columnFilterFunction.Sortable = false;
            this.columnFilterFunction.Width = 400;
            // 
            // cellEditor2
            // 
            this.cellEditor2.Control = this.universalEditBox1;
            this.cellEditor2.DisplayMode = Infralution.Controls.VirtualTree.CellEditorDisplayMode.Always;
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
            this.columnFilterNumberOfCalls.CellEditor = this.cellEditor2;
            this.columnFilterNumberOfCalls.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterNumberOfCalls.Name = "columnFilterNumberOfCalls";
            this.columnFilterNumberOfCalls.Sortable = false;
            // 
            // columnFilterThread
            // 
            this.columnFilterThread.Caption = "Thread";
            this.columnFilterThread.CellEditor = this.cellEditor3;
            this.columnFilterThread.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterThread.Name = "columnFilterThread";
            this.columnFilterThread.Sortable = false;
            this.columnFilterThread.Width = 60;
            // 
            // cellEditor3
            // 
            this.cellEditor3.Control = this.universalEditBox2;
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
            this.columnFilterSumTotalTime.CellEditor = this.cellEditor2;
            this.columnFilterSumTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterSumTotalTime.Name = "columnFilterSumTotalTime";
            this.columnFilterSumTotalTime.Sortable = false;
            // 
            // columnFilterSumOwnTime
            // 
            this.columnFilterSumOwnTime.Caption = "SUM Own Time";
            this.columnFilterSumOwnTime.CellEditor = this.cellEditor2;
            this.columnFilterSumOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Center;
            this.columnFilterSumOwnTime.Name = "columnFilterSumOwnTime";
            this.columnFilterSumOwnTime.Sortable = false;
            // 
            // columnFilterModulePath
            // 
            this.columnFilterModulePath.Caption = "Module";
            this.columnFilterModulePath.CellEditor = this.cellEditor3;
            this.columnFilterModulePath.Name = "columnFilterModulePath";
            this.columnFilterModulePath.Width = 200;
            // 
            // CallTreeView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(995, 185);
            this.Controls.Add(this.filterHelp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.itemIndentLevel);
            this.Controls.Add(this.myCallTree);
            this.Controls.Add(this.themedButtonFilterEntryDown);
            this.Controls.Add(this.themedButtonFilterEntryUp);
            this.Controls.Add(this.themedButtonRemoveFilter);
            this.Controls.Add(this.themedButtonAddFilter);
            this.Controls.Add(this.themedButtonSaveFilter);
            this.Controls.Add(this.themedButtonLoadFilter);
            this.Controls.Add(this.themedButtonApplyFilter);
            this.Controls.Add(this.myFilter);
            this.HideOnClose = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "CallTreeView";
            this.TabText = "Call Stacks";
            this.Text = "Call Stacks";
            ((System.ComponentModel.ISupportInitialize)(this.itemIndentLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myCallTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.myFilter)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        /// <summary>
        /// Like stDataTable below, this is only set back to null by CleanUp within this class.
        /// </summary>
        System.Data.DataTable rtDataTable = null;
        System.Data.DataTable stDataTable = null;
        /// <summary>
        /// Cursor over the matches of the last search. Null forces the next Find Next to start a
        /// new search; Apply Filter and CleanUp set it to null.
        /// </summary>
        App.ComApi.Cursor functionCollection = null;

        /// <summary>
        /// These four fields hold the arguments of the last findChildString call under these names.
        /// MarkFollowing compares against them to decide whether to continue or restart.
        /// </summary>
        bool currentCaseSensitive = false;
        bool currentWholeWordsOnly = false;
        string currentFindFunctionSearchString = null;
        bool goBackwards = false;

        /// <summary>
        /// Stack of earlier DataSource roots: Focus on Branch pushes and Leave Focus pops. Its
        /// count also enables the Leave Focus item.
        /// </summary>
        ArrayList historyDataSource = new ArrayList();
        string lastTimeSaveUISettingsPath;
        /// <summary>
        /// Comparer that orders each node's children. Its column and direction follow the tree's
        /// sort column through this_SortColumnChanged.
        /// </summary>
        App.ComApi.ColumnComparer callTreeModel = new App.ComApi.ColumnComparer();
        double lastParseStartTime;
        /// <summary>
        /// Only cleared by CleanUp within this class.
        /// </summary>
        Stack parseTimeStack = new Stack();
        /// <summary>
        /// Filter rules keyed by priority. After renumbering, the keys run 1..n and equal each
        /// row's RowIndex in myFilter; the up/down buttons depend on that.
        /// </summary>
        FilterList<FilterEntry> sortedRequestDataSource = new FilterList<FilterEntry>();
        /// <summary>
        /// Root of the whole call graph from the last SetOutputData. Load_UIUpdate and Clear All
        /// Bookmarks use it regardless of branch focus.
        /// </summary>
        CallNode callStackSource;
        /// <summary>
        /// Declared apart from the other designer fields but created and configured in
        /// InitializeComponent. this_GetBinding chooses it for bookmarked nodes.
        /// </summary>
        ObjectRowBinding objectRowBindingBookmarked;
        Column columnBookmark;

        public CallTreeView()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.myCallTree.ContextMenu = this.contextMenuCallTree;
            // With the root row hidden, only the children of the bound node appear as top rows.
            this.myCallTree.ShowRootRow = false;
            // Stays empty until SetOutputData binds a graph.
            this.myCallTree.DataSource = null;
            // Rows come from these handlers on demand, not from a bound list.
            this.myCallTree.GetBinding += new GetBindingHandler(this.this_GetBinding);
            this.myCallTree.GetChildren += new GetChildrenHandler(this.this_CallTreeGetChildren);
            this.myCallTree.GetCellData += new GetCellDataHandler(this.this_GetCellData);
            this.myCallTree.SelectionChanged += new System.EventHandler(this.this_SelectionChanged);
            this.myCallTree.SortColumnChanged += new System.EventHandler(this.this_SortColumnChanged);
            this.myCallTree.ColumnCustomizeFormTitle = "Call Stack Data, Customize Columns";
            this.myCallTree.ContextMenuResetToDefaults.Click += new EventHandler(this.menuItem_ContextMenu_ResetDataToDefaults);
            this.myCallTree.Paint += new PaintEventHandler(this.this_myCallTree_Paint);


            this.myFilter.ShowRootRow = false;
            // The ArrayList is only a placeholder. Rows come from this_GetChildren, which serves
            // sortedRequestDataSource.
            this.myFilter.DataSource = new ArrayList();
            this.myFilter.GetChildren += new GetChildrenHandler(this.this_GetChildren);
            this.myFilter.GetCellData += new GetCellDataHandler(this.this_FilterGetCellData);
            this.myFilter.SetCellValue += new SetCellValueHandler(this.this_SetCellValue);
            this.myFilter.ContextMenu = this.menu_myFilterRight;
            this.myFilter.ColumnCustomizeFormTitle = "Call Stack Filter, Customize Columns";
            this.myFilter.ContextMenuResetToDefaults.Click += new EventHandler(this.menu_myFilterRight_Reset_Click);

            this.DockableAreas = WeifenLuo.WinFormsUI.DockAreas.Document;
            this.AllowRedocking = true;

            this.SizeChanged += new System.EventHandler(this.CallTreeView_SizeChanged);
            this.Closing += new CancelEventHandler(this.this_Closing);
            // Find Next and Find Previous stay disabled until MarkFirst finds a match.
            this.goBackwardItem.Enabled = false;
            this.goForwardItem.Enabled = false;
            itemIndentLevel.ValueChanged += new EventHandler(this.itemIndentLevel_ValueChanged);
            // Row.ExpandProgress is a static event that every tree shares; this_ExpandProgress
            // filters for myCallTree.
            Row.ExpandProgress += new Row.ExpandProgressHandler(this.this_ExpandProgress);
        }

        //当IDE修改后，清空窗口为修改前的状态
        public void CleanUp()
        {
            rtDataTable = null;
            stDataTable = null;
            functionCollection = null;
            // Clears the branch focus history, which disables Leave Focus.
            historyDataSource.Clear();
            lastTimeSaveUISettingsPath = null;
            // A fresh comparer has no sort column, so this_SortColumnChanged is called next to
            // copy the tree's current sort column back in.
            callTreeModel = new App.ComApi.ColumnComparer();
            this_SortColumnChanged(this, EventArgs.Empty);
            parseTimeStack.Clear();
            callStackSource = null;
            // The filter rows are emptied as well; CallNode.Filter changes only through Apply
            // Filter.
            sortedRequestDataSource.Clear();
            // DataSource is set to null before UpdateRows so the tree redraws empty.
            myCallTree.DataSource = null;
            myCallTree.UpdateRows();
            myFilter.UpdateRows();
        }

        //窗口显示时自动更新
        public void Load_UIUpdate(Object sender, EventArgs e)
        {
            try
            {
                // Does nothing before the first SetOutputData.
                if (callStackSource != null)
                {
                    // Rebinds to the full graph root, whichever branch was focused.
                    myCallTree.DataSource = callStackSource;
                    // Rows are only updated once the tree has built a root row.
                    if (myCallTree.RootRow != null)
                    {
                        myCallTree.UpdateRows();
                    }
                }
            }
            catch (Exception loadUIException)
            {
                MainForm.ReportException(loadUIException);
            }
        }

        #region Load/Save UI settings

        public void LoadUISettings(string directory)
        {
            try
            {
                // The filter tree and the data tree keep their layouts in two separate files in
                // the same directory.
                string filterFile = Path.Combine(directory, "Callstack_Filter.config");
                string dataFile = Path.Combine(directory, "Callstack_Data.config");

                MainForm.LoadVirtualTreeXml(myFilter, filterFile);
                MainForm.LoadVirtualTreeXml(myCallTree, dataFile);
            }
            catch (Exception loadUISettingsException)
            {
                MainForm.ReportException(loadUISettingsException);
                // On any failure, retries once from the default directory. The second call cannot
                // recurse again because directory then equals DefaultConfigDir, so a failure there
                // is only reported.
                if (directory != MainForm.DefaultConfigDir)
                {
                    LoadUISettings(MainForm.DefaultConfigDir);
                }
            }
        }

        public void SaveUISettings(string directory)
        {
            try
            {
                string filterFile = Path.Combine(directory, "Callstack_Filter.config");
                string dataFile = Path.Combine(directory, "Callstack_Data.config");

                // Each tree is written to its own file under its own root element name, using the
                // system default encoding. LoadUISettings reads the same two file names back.
                XmlTextWriter xmlTextWriter = new XmlTextWriter(filterFile, System.Text.Encoding.Default);
                myFilter.WriteXml(xmlTextWriter, "Callstack_Filter");
                xmlTextWriter.Close();

                xmlTextWriter = new XmlTextWriter(dataFile, System.Text.Encoding.Default);
                myCallTree.WriteXml(xmlTextWriter, "Callstack_Data");
                xmlTextWriter.Close();
            }
            catch (Exception saveUISettingsException)
            {
                MainForm.ReportException(saveUISettingsException);
            }

        }
        #endregion

        private string substringBeforeBracket(string text)
        {
            // Cuts at the first '[': "Foo::Bar [x.dll]" becomes "Foo::Bar". A bracket at index 0
            // is not cut, so "[x]" is only trimmed at the end.
            int end = text.IndexOf("[");
            if (end > 0) text = text.Substring(0, end);
            return text.TrimEnd();
        }

        private void itemExpandAll_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (Row selectedRow in myCallTree.SelectedRows)
                {
                    // ExpandChildren(true) opens the descendants, and the selected row itself is
                    // opened separately.
                    selectedRow.ExpandChildren(true);
                    selectedRow.Expanded = true;
                }
            }
            catch (Exception expandException)
            {
                MainForm.ReportException(expandException);
            }
        }

        private void itemCollapseAll_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (Row selectedRow in myCallTree.SelectedRows)
                {
                    // CollapseChildren(true) closes the descendants, and the selected row itself
                    // is closed separately.
                    selectedRow.CollapseChildren(true);
                    selectedRow.Expanded = false;
                }
            }
            catch (Exception hideException)
            {
                MainForm.ReportException(hideException);
            }
        }



        private void item_FindFunction_Click(object sender, System.EventArgs e)
        {
            try
            {
                findFunction();
            }
            catch (Exception findFunctionException)
            {
                MainForm.ReportException(findFunctionException);
            }
        }

        private void findFunction()
        {
            // A new dialog is created each time and given this view as its IMarkNavigator. It
            // starts with an empty item list and the last stored search string.
            findFunctionDialog = new FindDialog(this);
            findFunctionDialog.ItemList = new ArrayList();
            findFunctionDialog.SearchString = currentFindFunctionSearchString;
            // ShowDialog is modal and returns only after the dialog closes.
            findFunctionDialog.ShowDialog();
            findFunctionDialog.BringToFront();
        }
        private FindDialog findFunctionDialog = null;

        private void item_FindNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Passes the stored state of the last search back in. MarkFollowing decides
                // whether to continue the cursor or restart by comparing the pattern and flags.
                MarkNext(currentFindFunctionSearchString, goBackwards, currentWholeWordsOnly, currentCaseSensitive);
            }
            catch (Exception findNextException)
            {
                MainForm.ReportException(findNextException);
            }
        }

        private void item_FindPrevious_Click(object sender, System.EventArgs e)
        {
            try
            {
                MarkPrevious(currentFindFunctionSearchString, goBackwards, currentWholeWordsOnly, currentCaseSensitive);
            }
            catch (Exception findPreviousException)
            {
                MainForm.ReportException(findPreviousException);
            }
        }

        public bool MarkFirst(String searchString, bool goBackwards, bool partialSelect, bool caseSensitiveCompare)
        {
            // Auto-scroll of the main column is on while the match is selected. It is restored at
            // the end to follow the Auto FSL-Shift option.
            myCallTree.AllowAutoScrollMainColumn = true;
            if (!partialSelect) //如果只检索整词，要把搜索字符串变化一下
            {
                searchString = TraceView.WrapWithWildcards(searchString);
            }
            // A positive cursor count means a shown match was selected. Zero covers no bound tree,
            // no match, or matches for which no row exists.
            bool found = (findChildString(searchString, goBackwards, partialSelect, caseSensitiveCompare) > 0);
            if (found)
            {
                goForwardItem.Enabled = true;
                goBackwardItem.Enabled = true;
            }
            else
            {
                goForwardItem.Enabled = false;
                goBackwardItem.Enabled = false;
            }

            myCallTree.Refresh();
            myCallTree.Focus();
            // itemIndentLevel.Enabled is false exactly when Auto FSL-Shift is checked, so this
            // line restores that option's scroll setting.
            myCallTree.AllowAutoScrollMainColumn = !itemIndentLevel.Enabled;
            return found;
        }

        public void StoreRecentSettings(System.Collections.ArrayList historyDataSource)
        {
        }


        private void this_ContextMenu_GiveFocus_Click(object sender, System.EventArgs e)
        {
            try
            {
                myFilter.SuspendLayout();
                myFilter.SelectedRows.Clear();
                myFilter.Update();
                // New rules start as inclusive.
                FilterEntry newFilterItem = new FilterEntry();
                newFilterItem.ExcludeMatches = false;
                // Added under key 0, then refreshPriorityOfFilterItem renumbers every entry 1..n
                // in Values order, so the keys once more equal row indexes.
                sortedRequestDataSource.Add(0, newFilterItem); //priority=0
                refreshPriorityOfFilterItem();

                myFilter.UpdateRows();
                // Selects the new row and then refreshes the Remove and arrow buttons for it.
                myFilter.SelectedItem = newFilterItem;

                this_FilterViewSelectionChanged(this, null);
                myFilter.ResumeLayout(true);

            }
            catch (Exception addNewFilterException)
            {
                MainForm.ReportException(addNewFilterException);
            }

        }
       
        private void refreshPriorityOfFilterItem()
        {
            // The values are copied out first because the list is cleared before they are
            // re-added.
            ArrayList currentItemList = new ArrayList();
            for (int i = 0, max = sortedRequestDataSource.Count; i < max; i++)
            {
                currentItemList.Add(sortedRequestDataSource.Values[i]);
            }
            sortedRequestDataSource.Clear();
            foreach (FilterEntry currentItem in currentItemList)
            {
                // Each key is 1 plus the current count, so entries that had keys 0, 1, 2 get 1, 2,
                // 3 in the same order.
                sortedRequestDataSource.Add(1 + sortedRequestDataSource.Count, currentItem);
            }
        }

        private void Initial()
        {
            try
            {
                // Recomputes totals over the whole graph under the current CallNode.Filter, so
                // callers set the filter first. A null callStackSource also ends up in this catch.
                callStackSource.ComputeTotals(true);
            }
            catch (Exception upInitialException)
            {
                MainForm.ReportException(upInitialException);
                // On failure, listeners of LoadProgress are notified with arguments from
                // EventArgsFactory.
                if (LoadProgressEvent != null)
                {
                    LoadProgressEvent(this, EventArgsFactory.Create());
                }
            }
        }

        private void this_ContextMenu_UpSourceFilter_Click(object sender, System.EventArgs e)
        {
            try
            {
                // With no selection there is nothing to move.
                if (myFilter.SelectedRow == null)
                    return;
                // RowIndex counts from 1 for the first entry, so RowIndex-1 is the selected child
                // index and RowIndex-2 is the entry above. For example, selected row 3 (key 3)
                // swaps with child index 1 (key 2). The button is enabled only for RowIndex > 1.
                FilterEntry upSourceFilter = (FilterEntry)myFilter.RootRow.ChildItems[myFilter.SelectedRow.RowIndex - 1 - 1];
                FilterEntry curSourceFilter = (FilterEntry)myFilter.SelectedItem;
                int sel = myFilter.SelectedRow.RowIndex - 1;

                // The swap works on keys equal to RowIndex: both keys are removed, and each entry
                // is re-added under the other's key.
                sortedRequestDataSource.Remove(myFilter.SelectedRow.RowIndex);
                sortedRequestDataSource.Remove(myFilter.SelectedRow.RowIndex - 1);
                sortedRequestDataSource.Add(myFilter.SelectedRow.RowIndex - 1, curSourceFilter);
                sortedRequestDataSource.Add(myFilter.SelectedRow.RowIndex, upSourceFilter);

                myFilter.UpdateRows();
                // sel-1 is the child index of the moved entry's new place; in the example, child
                // index 1, key 2.
                myFilter.SelectedRow = myFilter.RootRow.ChildRowByIndex(sel - 1);
                this_FilterViewSelectionChanged(this, null);
            }
            catch (Exception filterToUpException)
            {
                MainForm.ReportException(filterToUpException);
            }
        }

        private void this_ContextMenu_DownSourceFilter_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (myFilter.SelectedRow == null)
                    return;
                // Mirror of the up move: the entry below sits at child index RowIndex. For
                // example, row 2 swaps with key 3, and the selection moves to child index 2. The
                // button is enabled only while RowIndex < Count.
                FilterEntry downSourceFilter = (FilterEntry)myFilter.RootRow.ChildItems[myFilter.SelectedRow.RowIndex - 1 + 1];
                FilterEntry curSourceFilter = (FilterEntry)myFilter.SelectedItem;
                int sel = myFilter.SelectedRow.RowIndex + 1;

                sortedRequestDataSource.Remove(myFilter.SelectedRow.RowIndex);
                sortedRequestDataSource.Remove(myFilter.SelectedRow.RowIndex + 1);
                sortedRequestDataSource.Add(myFilter.SelectedRow.RowIndex + 1, curSourceFilter);
                sortedRequestDataSource.Add(myFilter.SelectedRow.RowIndex, downSourceFilter);

                myFilter.UpdateRows();
                myFilter.SelectedRow = myFilter.RootRow.ChildRowByIndex(sel - 1);
                this_FilterViewSelectionChanged(this, null);
            }
            catch (Exception filterToDownException)
            {
                MainForm.ReportException(filterToDownException);
            }
        }

        private void this_FilterViewSelectionChanged(object sender, System.EventArgs e)
        {
            try
            {
                Stream resourceStream;
                // With no selection, all three buttons are disabled and both arrows get their _0
                // images.
                if (myFilter.SelectedRow == null)
                {
                    resourceStream = this.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_0.ico");
                    themedButtonFilterEntryUp.Image = new Bitmap(resourceStream);
                    themedButtonFilterEntryUp.Enabled = false;

                    resourceStream = this.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_0.ico");
                    themedButtonFilterEntryDown.Image = new Bitmap(resourceStream);
                    themedButtonFilterEntryDown.Enabled = false;
                    themedButtonRemoveFilter.Enabled = false;
                    return;
                }
                themedButtonRemoveFilter.Enabled = true;
                // Since RowIndex runs from 1 to Count, up is enabled from the second row on, and
                // down on every row except the last.
                int curIndex = myFilter.SelectedRow.RowIndex;
                themedButtonFilterEntryDown.Enabled = (curIndex < sortedRequestDataSource.Count);
                themedButtonFilterEntryUp.Enabled = (curIndex > 1);

                // The _1 image goes with an enabled arrow and _0 with a disabled one. The images
                // are read again from embedded resources on every call.
                if (themedButtonFilterEntryUp.Enabled)
                {
                    resourceStream = this.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_1.ico");
                    themedButtonFilterEntryUp.Image = new Bitmap(resourceStream);
                    themedButtonFilterEntryUp.Enabled = true;
                }
                else
                {
                    resourceStream = this.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.UpArrow_0.ico");
                    themedButtonFilterEntryUp.Image = new Bitmap(resourceStream);
                    themedButtonFilterEntryUp.Enabled = false;
                }
                if (themedButtonFilterEntryDown.Enabled)
                {
                    resourceStream = this.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_1.ico");
                    themedButtonFilterEntryDown.Image = new Bitmap(resourceStream);
                    themedButtonFilterEntryDown.Enabled = true;
                }
                else
                {
                    resourceStream = this.GetType().Assembly.GetManifestResourceStream("velnotec.SpeedTracePro.TraceAnalyzer.ICON.DownArrow_0.ico");
                    themedButtonFilterEntryDown.Image = new Bitmap(resourceStream);
                    themedButtonFilterEntryDown.Enabled = false;
                }
            }
            catch (Exception filterViewSelectionException)
            {
                MainForm.ReportException(filterViewSelectionException);
            }
        }

        private void this_GetChildren(object sender, GetChildrenEventArgs e)
        {
            try
            {
                e.Children = new ArrayList();
                // Only the hidden root, with an empty path, gets the entries. Every entry gets an
                // empty list, which keeps the list one level deep.
                if (e.Row.Path == null || e.Row.Path.Count == 0)
                {
                    // If this throws, the exception is reported and the empty list set above
                    // remains.
                    e.Children = sortedRequestDataSource.ToArrayList();
                }
            }
            catch (Exception getChildException)
            {
                MainForm.ReportException(getChildException);
            }
        }

        private bool couldUpdateFilterItemView()
        {
            // Counts exclusive and inclusive rules. A rule with ExcludeMatches set counts as
            // exclusive even if IncludeMatches is also set.
            int exCount = 0;
            int inCount = 0;
            foreach (FilterEntry filterItem in sortedRequestDataSource.Values)
            {
                if (filterItem.ExcludeMatches)
                    exCount++;
                else if (filterItem.IncludeMatches)
                    inCount++;
            }
            // Returns false when at least one exclusion meets at most one inclusion. For example,
            // 1 include with 2 excludes gives false, 2 includes with 1 exclude gives true, and no
            // excludes always gives true.
            if (inCount <= 1 && exCount > 0)
                return false;
            return true;
        }

        private double convertStringToDouble(string text)
        {
            // multi stays 0 when no unit suffix matches, so "12" returns 0.
            double multi = 0;
            text = text.TrimEnd();
            // "ns", "µs" and "ms" are tested before the bare "s" because all of them end in "s".
            // "12 ms" becomes 12 × 0.001 = 0.012 seconds.
            if (text.EndsWith("ns"))
            {
                text = text.Replace("ns", "").TrimEnd();
                multi = 0.000000001;
            }
            else if (text.EndsWith("µs"))
            {
                text = text.Replace("µs", "").TrimEnd();
                multi = 0.000001;
            }
            else if (text.EndsWith("ms"))
            {
                text = text.Replace("ms", "").TrimEnd();
                multi = 0.001;
            }
            else if (text.EndsWith("s"))
            {
                text = text.Replace("s", "").TrimEnd();
                multi = 1;
            }
            // double.Parse uses the current culture and throws when the text left after the suffix
            // is removed is not a number.
            return double.Parse(text) * multi;
        }

        private void this_ContextMenu_DeleteFilter_Click(object sender, System.EventArgs e)
        {
            // Removes every rule. Call tree totals are recomputed only when Apply Filter is
            // clicked.
            sortedRequestDataSource.Clear();
            myFilter.UpdateRows();
            this_FilterViewSelectionChanged(this, null);
        }
        private void CallTreeView_SizeChanged(object sender, System.EventArgs e)
        {
            // Nothing is laid out while the view is at its minimum size.
            if (this.Size == this.MinimumSize)
                return;

            SuspendLayout();

            // For example, width 995 with the tree at x=8 gives 979 for the call tree and 929 for
            // the filter list, leaving 50 px on the right for the arrow buttons.
            myCallTree.Width = this.Width - myCallTree.Left - 8;
            myFilter.Width = myCallTree.Width - 50;

            // Save sits 2 px inside the filter's right edge, Load 3 px to the left of Save, and
            // the arrows 10 px to the right of the filter.
            themedButtonSaveFilter.Left = myFilter.Right - 2 - themedButtonSaveFilter.Width;
            themedButtonLoadFilter.Left = themedButtonSaveFilter.Left - 3 - themedButtonLoadFilter.Width;
            themedButtonFilterEntryUp.Left = myFilter.Right + 10;
            themedButtonFilterEntryDown.Left = themedButtonFilterEntryUp.Left;
            // Centres Apply Filter horizontally over the call tree.
            themedButtonApplyFilter.Left = myCallTree.Left + myCallTree.Width / 2 - themedButtonApplyFilter.Width / 2;

            // The call tree fills the remaining height with a 3 px bottom margin.
            myCallTree.Height = this.Height - myCallTree.Top - 3;
            ResumeLayout();
        }

        private void this_Closing(object sender, CancelEventArgs e)
        {
        }

        private void this_SelectionChanged(object sender, System.EventArgs e)
        {
            // Only a single selected node updates the source view; multi-selection is ignored.
            if (myCallTree.SelectedItem == null || myCallTree.SelectedItems.Count != 1)
                return;
            // The work item only posts ReFresh back to the UI thread with BeginInvoke, so the
            // source view is updated after this handler has returned.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.this_SelectionChangedAsync));
        }

        private void this_SelectionChangedAsync(object sender)
        {
            this.BeginInvoke(new System.EventHandler(ReFresh));
        }


        private void item_ShowInSource_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Only shows the source view; the method it shows is set by ReFresh when the
                // selection changes.
                FormRegistry.FormMain.SourceView.Show();
            }
            catch (Exception sourceException)
            {
                MainForm.ReportException(sourceException);
            }
        }

        private void menu_myFilterRight_Reset_Click(object sender, EventArgs e)
        {
            try
            {
                // Reloads only the filter tree's layout from the default file; the data tree is
                // left as it is.
                MainForm.LoadVirtualTreeXml(myFilter, Path.Combine(MainForm.DefaultConfigDir, "Callstack_Filter.config"));
            }
            catch (Exception ResetException)
            {
                MainForm.ReportException(ResetException);
            }
        }

        private void menuItem_ContextMenu_ResetDataToDefaults(object sender, EventArgs e)
        {
            try
            {
                // Reloads only the data tree's layout from the default file; the filter tree is
                // left as it is.
                MainForm.LoadVirtualTreeXml(myCallTree, Path.Combine(MainForm.DefaultConfigDir, "Callstack_Data.config"));
            }
            catch (Exception ResetException)
            {
                MainForm.ReportException(ResetException);
            }
        }

        private void item_ContextMenu_CustomColumns_Click(object sender, EventArgs e)
        {
            myFilter.ShowColumnCustomizeForm();
        }
        private void itemCustomizeOutputColumns_Click(object sender, EventArgs e)
        {
            myCallTree.ShowColumnCustomizeForm();
        }

        private void menu_Tools_Default_Click(object sender, EventArgs e)
        {
            // Resets both trees by loading from the default directory.
            LoadUISettings(MainForm.DefaultConfigDir);
        }
        public void SelectFunction(CallTreeModel.CallTreeNode selTopFuncItem)
        {
            // Passes true as partialSelect, so the full name is searched without wildcard
            // wrapping. The last argument, false, reaches findChildString as inBranch, so the
            // search covers the tree's whole DataSource.
            MarkFirst(selTopFuncItem.FullName, false, true, false);
        }
        private void this_myCallTree_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Copies the tree's MinLevel, which auto-scroll can change, into the FSL box on every
            // paint. NumericUpDown raises ValueChanged only when the value differs, so this does
            // not loop back.
            itemIndentLevel.Value = myCallTree.MinLevel;
        }
        private void itemIndentLevel_ValueChanged(object sender, EventArgs e)
        {
            // Writes the FSL value back as the tree's MinLevel and redraws the row data.
            myCallTree.MinLevel = Convert.ToInt32(itemIndentLevel.Value);
            myCallTree.UpdateRowData();
        }
        private void viewFilterMenu_Popup(object sender, EventArgs e)
        {
            if (ViewPopupEvent != null)
                ViewPopupEvent(sender, e);
        }

        private void itemAutoTuneSL_Click(object sender, EventArgs e)
        {
            itemAutoTuneSL.Checked = !itemAutoTuneSL.Checked;
            // When checked, the shift level is left to the tree's auto-scroll and the manual FSL
            // box is locked; when unchecked, the reverse. MarkFirst reads the box's Enabled to
            // restore this state.
            if (itemAutoTuneSL.Checked)
            {
                myCallTree.AllowAutoScrollMainColumn = true;
                itemIndentLevel.Enabled = false;
            }
            else
            {
                myCallTree.AllowAutoScrollMainColumn = false;
                itemIndentLevel.Enabled = true;
            }
        }

        private void itemAutoIncreaseWidth_Click(object sender, EventArgs e)
        {
            itemAutoIncreaseWidth.Checked = !itemAutoIncreaseWidth.Checked;
            // Switches the function column between the AutoIncrease and Manual size policies.
            if (itemAutoIncreaseWidth.Checked)
            {
                columnFunctionName.AutoSizePolicy = ColumnAutoSizePolicy.AutoIncrease;
            }
            else
            {
                columnFunctionName.AutoSizePolicy = ColumnAutoSizePolicy.Manual;
            }
        }

       

        /// <summary>
        /// Scale returned by TraceView.ShowTimeUnit. It stays 0 until ProcessUnitChange runs, and
        /// every time cell read or edited in either tree uses it.
        /// </summary>
        double timeUnit;

        public void SetOutputData(global::d.a output)
        {
            // CleanUp runs first to drop the old search cursor, focus history and filter rules
            // before the new graph is bound.
            CleanUp();
            // The root is kept in callStackSource and also bound as the tree's data source.
            callStackSource = output.CallGraph;
            myCallTree.DataSource = callStackSource;
        }

        public void ProcessUnitChange(double unitSelector, string newValue)
        {
            // All ten time columns get the new unit, including the two filter time columns. The
            // returned scale is stored before both trees redraw.
            timeUnit = TraceView.ShowTimeUnit(new Column[] { columnSumTotalTime, columnSumOwnTime, columnMinTotalTime, columnMaxTotalTime, columnAvgTotalTime, columnMinOwnTime, columnMaxOwnTime, columnAvgOwnTime, columnFilterSumTotalTime, columnFilterSumOwnTime }, unitSelector, newValue);
            myCallTree.UpdateRows();
            myFilter.UpdateRows();
        }

        public bool MarkNext(String searchString, bool goBackwards, bool partialSelect, bool caseSensitiveCompare)
        {
            // MarkNext and MarkPrevious share MarkFollowing; only the direction flag differs.
            return MarkFollowing(searchString, goBackwards, partialSelect, caseSensitiveCompare, true);
        }

        public bool MarkPrevious(String searchString, bool goBackwards, bool partialSelect, bool caseSensitiveCompare)
        {
            return MarkFollowing(searchString, goBackwards, partialSelect, caseSensitiveCompare, false);
        }

        // the next (or previous) match of the last search that is shown; another search starts anew
        private bool MarkFollowing(String searchString, bool matchCase, bool exactMatch, bool inBranch, bool forward)
        {
            // Builds the pattern the same way MarkFirst does, with wildcards unless exactMatch is
            // set, so it can be compared with the string findChildString stored.
            string pattern = exactMatch ? searchString : TraceView.WrapWithWildcards(searchString);
            // No cursor, a different pattern, or any changed flag restarts with MarkFirst, which
            // selects the first shown match.
            if (functionCollection == null || pattern != currentFindFunctionSearchString || matchCase != goBackwards || exactMatch != currentWholeWordsOnly || inBranch != currentCaseSensitive)
            {
                return MarkFirst(searchString, matchCase, exactMatch, inBranch);
            }
            // Otherwise the cursor moves on from its current place, skipping matches for which
            // SelectNode finds no row. It returns false when the cursor runs out, with no
            // wrap-around.
            while (forward ? functionCollection.MoveNext() : functionCollection.MovePrevious())
            {
                if (SelectNode((CallNode)functionCollection.Current))
                {
                    return true;
                }
            }
            return false;
        }

        public bool MarkAll(String searchString, bool goBackwards, bool partialSelect, bool caseSensitiveCompare)
        {
            bool found = MarkFirst(searchString, goBackwards, partialSelect, caseSensitiveCompare);
            // Bookmarks every match in the cursor, shown or not, not just the selected one. When
            // there was no root, the cursor is a new empty one and nothing is marked.
            foreach (CallNode node in functionCollection)
            {
                node.IsBookMarked = true;
            }
            // Redraws so the bookmarked row binding is applied.
            myCallTree.UpdateRows();
            return found;
        }

        // searches the shown tree (or the selected branch) and selects the first match that is shown
        private int findChildString(string searchString, bool matchCase, bool exactMatch, bool inBranch)
        {
            // Stores the arguments for MarkFollowing, and replaces the cursor, before the root is
            // checked.
            currentFindFunctionSearchString = searchString;
            goBackwards = matchCase;
            currentWholeWordsOnly = exactMatch;
            currentCaseSensitive = inBranch;
            functionCollection = new App.ComApi.Cursor();
            // With inBranch set and a CallNode selected, the search is confined to that node's
            // subtree. Otherwise it covers the current DataSource, which is the focused branch
            // when one is active.
            CallNode root = (inBranch && myCallTree.SelectedItem is CallNode) ? (CallNode)myCallTree.SelectedItem : (CallNode)myCallTree.DataSource;
            if (root == null)
            {
                return 0;
            }
            // Search fills the cursor; matchCase becomes Search's second argument.
            root.Search(searchString, matchCase, -1, ref functionCollection);
            while (functionCollection.MoveNext())
            {
                if (SelectNode((CallNode)functionCollection.Current))
                {
                    // Returns the total match count, not a position. The cursor stays on the
                    // selected match, so MarkFollowing continues from there.
                    return functionCollection.Count;
                }
            }
            return 0;
        }

        private bool SelectNode(CallNode node)
        {
            // The path is built relative to the current DataSource. A null path or no matching row
            // returns false and leaves the selection as it was.
            ArrayList path = node.PathTo((CallNode)myCallTree.DataSource);
            Row row = (path == null) ? null : myCallTree.FindRow(path);
            if (row != null)
            {
                myCallTree.SelectedRow = row;
            }
            return row != null;
        }

        private void this_CallTreeGetChildren(object sender, GetChildrenEventArgs e)
        {
            CallNode node = e.Row.Item as CallNode;
            if (node != null)
            {
                // Visible children are sorted with callTreeModel every time a row asks for them.
                // Rows whose item is not a CallNode leave Children unset.
                ArrayList children = node.VisibleChildren;
                children.Sort(callTreeModel);
                e.Children = children;
            }
        }

        private void this_SortColumnChanged(object sender, EventArgs e)
        {
            Column column = myCallTree.SortColumn;
            // With no sort column, sorting falls back to "ID" ascending. Otherwise the column's
            // Name is the key, Descending maps to -1, and anything else maps to 1.
            callTreeModel.SortColumn = (column == null) ? "ID" : column.Name;
            callTreeModel.SortDirection = (column != null && column.SortDirection == ListSortDirection.Descending) ? -1 : 1;
        }

        private void this_GetBinding(object sender, GetBindingEventArgs e)
        {
            CallNode node = e.Row.Item as CallNode;
            // A bookmark wins over weak visibility. For ordinary nodes, RowBinding is left as the
            // tree supplies it.
            if (node != null && node.IsBookMarked)
                e.RowBinding = objectRowBindingBookmarked;
            else if (node != null && node.IsWeakVisible)
                e.RowBinding = objectRowBindingWeakVisible;
        }

        private void this_GetCellData(object sender, GetCellDataEventArgs e)
        {
            // The column's Name selects the value, scaled by timeUnit. Rows whose item is not a
            // CallNode are passed on as null.
            TraceView.SetCallNodeCell(e.Row.Item as CallNode, e.Column.Name, e.CellData, timeUnit);
        }

        private void this_ExpandProgress(Row row, ref bool cancel)
        {
            // This static event also fires for other trees, but only myCallTree consults
            // WasCanceled. With no handler, cancel stays unchanged.
            if (row.Tree == myCallTree && WasCanceledEvent != null)
                cancel = WasCanceledEvent(this);
        }

        private void ReFresh(object sender, EventArgs e)
        {
            // Reads the selection again when the posted call runs; it may have changed since the
            // event. Nothing happens if it is not a CallNode.
            CallNode node = myCallTree.SelectedItem as CallNode;
            if (node != null)
                FormRegistry.FormMain.SourceView.Method = node.Data.FunctionId;
        }

        private void this_FilterGetCellData(object sender, GetCellDataEventArgs e)
        {
            FilterEntry entry = e.Row.Item as FilterEntry;
            if (entry == null)
                return;
            // The Priority column shows the entry's key, for example 3 for the third rule after
            // renumbering. Other columns come from TraceView with the current time scale.
            if (e.Column.Name == "columnFilterPriority")
                e.CellData.Value = sortedRequestDataSource.Keys[sortedRequestDataSource.IndexOfValue(entry)];
            else
                e.CellData.Value = TraceView.FilterCellValue(entry, e.Column.Name, timeUnit);
        }

        private void this_SetCellValue(object sender, SetCellValueEventArgs e)
        {
            try
            {
                // The edited value is parsed into the entry using the current timeUnit. Any
                // exception, including the cast, is reported instead of propagated.
                TraceView.SetFilterCell((FilterEntry)e.Row.Item, e.Column.Name, e.Value, timeUnit);
                myFilter.UpdateRowData();
            }
            catch (Exception setCellException)
            {
                MainForm.ReportException(setCellException);
            }
        }

        private void themedButtonRemoveFilter_Click(object sender, EventArgs e)
        {
            // Passes the renumbering and the button refresh as callbacks, so priorities and arrows
            // are brought up to date after removal.
            TraceView.RemoveSelectedFilters(myFilter, sortedRequestDataSource, refreshPriorityOfFilterItem, () => this_FilterViewSelectionChanged(this, null));
        }

        private void themedButtonApplyFilter_Click(object sender, EventArgs e)
        {
            try
            {
                // Dropping the cursor makes the next Find Next start a new search against the
                // refiltered tree.
                functionCollection = null;
                sortedRequestDataSource.RefreshCounts();
                // The filter is set on the CallNode type before Initial recomputes totals, so
                // those totals reflect the new rules.
                CallNode.Filter = sortedRequestDataSource;
                Initial();
                myCallTree.UpdateRows();
            }
            catch (Exception applyFilterException)
            {
                MainForm.ReportException(applyFilterException);
            }
        }

        private void themedButtonSaveFilter_Click(object sender, EventArgs e)
        {
            // TraceView.WithFilterFile receives the dialog, the *.xml file filter and SaveFilter
            // as the callback; Load works the same way with LoadFilter.
            TraceView.WithFilterFile(new SaveFileDialog(), "profile filter files (*.xml)|*.xml", SaveFilter);
        }

        private void themedButtonLoadFilter_Click(object sender, EventArgs e)
        {
            TraceView.WithFilterFile(new OpenFileDialog(), "profile filter files (*.xml)|*.xml", LoadFilter);
        }

        // the filter rows in 010's ProfileFilter schema, in priority order (times in seconds, -1: open end)
        internal void SaveFilter(string fileName)
        {
            SaveProfileFilter(fileName, sortedRequestDataSource.Values);
        }

        internal void LoadFilter(string fileName)
        {
            // Replaces every rule. The file's order becomes priorities 1..n.
            sortedRequestDataSource.Clear();
            foreach (FilterEntry rule in LoadProfileFilter(fileName))
                sortedRequestDataSource.Add(1 + sortedRequestDataSource.Count, rule);
            myFilter.UpdateRows();
            this_FilterViewSelectionChanged(this, null);
        }

        // the rules in 010's ProfileFilter schema, which this view and the Functions view share
        internal static void SaveProfileFilter(string fileName, System.Collections.IEnumerable rules)
        {
            // Starts from an empty filter object and fills in one entry per rule, in the order
            // given.
            velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilter filter = velnotec.SpeedTrace.Migration.ProfileFilterMigration.emptyObject();
            List<velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntry> entries = new List<velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntry>();
            foreach (FilterEntry rule in rules)
            {
                velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntry entry = new velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntry();
                entry.Included = rule.IncludeMatches;
                entry.Excluded = rule.ExcludeMatches;
                entry.FunctionPattern = rule.NameFilter;
                entry.ModulePath = rule.ModuleFilter;
                ulong thread;
                // Thread text that is not a number, such as "*", is saved as 0; LoadProfileFilter
                // turns 0 back into "*".
                entry.Thread = ulong.TryParse(rule.ThreadFilter, out thread) ? thread : 0;
                entry.RangeNumberOfCalls = new velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntryRangeNumberOfCalls();
                // The call-count bounds come from DateRange and the SUM total time bounds from
                // DurationRange. Only these fields and the flags, pattern, module and thread are
                // written.
                entry.RangeNumberOfCalls.Minimum = rule.DateRange.MinimumValue;
                entry.RangeNumberOfCalls.Maximum = rule.DateRange.MaximumValue;
                entry.RangeSUMTotalTime = new velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntryRangeSUMTotalTime();
                entry.RangeSUMTotalTime.Minimum = rule.DurationRange.MinimumDuration;
                entry.RangeSUMTotalTime.Maximum = rule.DurationRange.MaximumDuration;
                entries.Add(entry);
            }
            filter.ProfileFilterEntry = entries.ToArray();
            // The using block closes the writer even if Serialize throws.
            using (StreamWriter writer = new StreamWriter(fileName))
                new System.Xml.Serialization.XmlSerializer(typeof(velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilter)).Serialize(writer, filter);
        }

        internal static List<FilterEntry> LoadProfileFilter(string fileName)
        {
            velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilter filter = velnotec.SpeedTrace.Migration.ProfileFilterMigration.fromXml(fileName);
            List<FilterEntry> rules = new List<FilterEntry>();
            // A file with no entry array yields an empty list.
            foreach (velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntry entry in filter.ProfileFilterEntry ?? new velnotec.SpeedTrace.Migration.ProfileFilterV1_1.ProfileFilterProfileFilterEntry[0])
            {
                FilterEntry rule = new FilterEntry();
                rule.IncludeMatches = entry.Included;
                rule.ExcludeMatches = entry.Excluded;
                // A missing function pattern or module path becomes "*".
                rule.NameFilter = entry.FunctionPattern ?? "*";
                rule.ModuleFilter = entry.ModulePath ?? "*";
                rule.ThreadFilter = (entry.Thread == 0) ? "*" : entry.Thread.ToString();
                // Ranges absent from the file leave the FilterEntry defaults in place.
                if (entry.RangeNumberOfCalls != null)
                {
                    rule.DateRange.MinimumValue = entry.RangeNumberOfCalls.Minimum;
                    rule.DateRange.MaximumValue = entry.RangeNumberOfCalls.Maximum;
                }
                if (entry.RangeSUMTotalTime != null)
                {
                    rule.DurationRange.MinimumDuration = entry.RangeSUMTotalTime.Minimum;
                    rule.DurationRange.MaximumDuration = entry.RangeSUMTotalTime.Maximum;
                }
                rules.Add(rule);
            }
            return rules;
        }

        private void contextMenuCallTree_Popup(object sender, EventArgs e)
        {
            // Leave Focus needs a focus to return to, and Focus on Branch needs exactly one
            // selected node.
            itemLeaveFocus.Enabled = historyDataSource.Count > 0;
            itemFocusOnBranch.Enabled = myCallTree.SelectedItems.Count == 1;
        }

        private void itemCopyFunction_Click(object sender, EventArgs e)
        {
            CallNode node = myCallTree.SelectedItem as CallNode;
            // Copies only the name of the selected item, and only when it is a CallNode.
            if (node != null)
                Clipboard.SetDataObject(node.Name);
        }

        private void itemCopyCallStack_Click(object sender, EventArgs e)
        {
            string text = TraceView.GetCallStack(myCallTree.SelectedItem);
            // Empty text leaves the clipboard unchanged.
            if (text.Length > 0)
                Clipboard.SetDataObject(text);
        }

        private void itemCopyCallStackPattern_Click(object sender, EventArgs e)
        {
            string text = null;
            CallNode previous = null;
            // Each selected node adds "{Name}", preceded by "*" whenever its parent is not the
            // previously added node. Selecting A and then its child B gives "*{A}{B}" if A has a
            // parent; two unrelated nodes X and Y give "*{X}*{Y}".
            foreach (CallNode node in myCallTree.SelectedItems)
            {
                if (node.Parent != previous)
                    text += "*";
                text = string.Concat(text, "{", node.Name, "}");
                previous = node;
            }
            // With nothing selected, text stays null and the clipboard is left alone.
            if (text != null)
                Clipboard.SetDataObject(text);
        }

        private void itemCopyCompleteInformation_Click(object sender, EventArgs e)
        {
            // Copies every column except the bookmark column. The progress and cancel events are
            // passed along, and cell text comes from this_GetCellData.
            TraceView.CopySelectedRows<CallNode>(myCallTree, new List<Column> { columnBookmark }, LoadProgressEvent, WasCanceledEvent, this_GetCellData);
        }

        private void itemAddBookmark_Click(object sender, EventArgs e)
        {
            // Redrawing afterwards applies or removes the bookmarked binding.
            foreach (CallNode node in myCallTree.SelectedItems)
                node.IsBookMarked = true;
            myCallTree.UpdateRows();
        }

        private void itemRemoveBookmark_Click(object sender, EventArgs e)
        {
            foreach (CallNode node in myCallTree.SelectedItems)
                node.IsBookMarked = false;
            myCallTree.UpdateRows();
        }

        private void itemClearAllBookmarks_Click(object sender, EventArgs e)
        {
            if (callStackSource == null)
                return;
            // Walks every node, shown or hidden, starting from the full graph root rather than a
            // focused branch.
            foreach (CallNode node in BookmarkedNodes(callStackSource, new ArrayList(), false))
                node.IsBookMarked = false;
            myCallTree.UpdateRows();
        }

        // the bookmarked nodes below node in the order shown (or of all nodes, shown or not)
        private ArrayList BookmarkedNodes(CallNode node, ArrayList list, bool shownOnly)
        {
            // Depth-first, each node before its children; the node passed in is never included
            // itself. Children are sorted with the current comparer so the order matches the
            // display, and a null Children counts as empty.
            ArrayList children = shownOnly ? node.VisibleChildren : new ArrayList(node.Children == null ? (ICollection)new ArrayList() : node.Children.Values);
            children.Sort(callTreeModel);
            foreach (CallNode child in children)
            {
                if (child.IsBookMarked)
                    list.Add(child);
                BookmarkedNodes(child, list, shownOnly);
            }
            return list;
        }

        private void itemNextBookmark_Click(object sender, EventArgs e)
        {
            GoToBookmark(1);
        }

        private void itemPreviousBookmark_Click(object sender, EventArgs e)
        {
            GoToBookmark(-1);
        }

        private void GoToBookmark(int step)
        {
            if (myCallTree.DataSource == null)
                return;
            // Only bookmarks shown under the current DataSource are considered.
            ArrayList marks = BookmarkedNodes((CallNode)myCallTree.DataSource, new ArrayList(), true);
            if (marks.Count == 0)
                return;
            // With 3 bookmarks: an unmarked selection gives -1+1=0 for next and -2 for previous,
            // which becomes 2. From index 2, next gives 3 % 3 = 0, and from 0, previous wraps to
            // 2.
            int index = marks.IndexOf(myCallTree.SelectedItem) + step;
            if (index < 0)
                index = marks.Count - 1;
            SelectNode((CallNode)marks[index % marks.Count]);
        }

        private void itemFocusOnBranch_Click(object sender, EventArgs e)
        {
            CallNode node = myCallTree.SelectedItem as CallNode;
            if (node != null)
            {
                // The current root is pushed so Leave Focus can return to it, and the title shows
                // the branch name.
                historyDataSource.Add(myCallTree.DataSource);
                Text = "Call Stacks - " + node.Name;
                myCallTree.DataSource = node;
            }
        }

        private void itemLeaveFocus_Click(object sender, EventArgs e)
        {
            if (historyDataSource.Count == 0)
                return;
            CallNode previous = (CallNode)myCallTree.DataSource;
            // Pops the previous root. The title drops the branch name once the history is empty.
            myCallTree.DataSource = historyDataSource[historyDataSource.Count - 1];
            historyDataSource.RemoveAt(historyDataSource.Count - 1);
            Text = (historyDataSource.Count == 0) ? "Call Stacks" : "Call Stacks - " + ((CallNode)myCallTree.DataSource).Name;
            // Reselects the branch root that was just left, if it has a row under the restored
            // source.
            SelectNode(previous);
        }

        private void itemViewCallerCallee_Click(object sender, EventArgs e)
        {
            TraceView.ShowSelectedFunction(myCallTree.SelectedItem, (function, thread) => App.Ui.AppContext.FormMain.ShowCallerCallee(function, thread));
        }

        private void itemShowInFunctionView_Click(object sender, EventArgs e)
        {
            TraceView.ShowSelectedFunction(myCallTree.SelectedItem, (function, thread) => App.Ui.AppContext.FormMain.ShowFunctions(function));
        }

        private void itemViewCallStackHistory_Click(object sender, EventArgs e)
        {
            CallNode node = myCallTree.SelectedItem as CallNode;
            foreach (IDockContent content in DockPanel.Contents)
            {
                CallstackHistoryView view = content as CallstackHistoryView;
                // Every CallstackHistoryView docked in the panel receives the node and is shown
                // and activated. With no selected CallNode, nothing happens.
                if (view != null && node != null)
                {
                    view.A(node);
                    view.Show(DockPanel);
                    view.Activate();
                }
            }
        }

        private void filterHelp_Click(object sender, EventArgs e)
        {
            // Shows the design rules text in a plain message box.
            MessageBox.Show(App.Ui.AppContext.DesignRulesText);
        }

       
    }
}
