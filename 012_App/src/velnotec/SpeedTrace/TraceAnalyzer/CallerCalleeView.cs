/*
 * Shows one profiled function in a dockable window as three stacked grids: its callers on top, the
 * function itself in a one-row grid with thread and function editors, and its callees below. Every
 * route that changes the shown function (the public entry by function and thread, double-clicks,
 * Set Function and the editors) sets functionRecord first and then calls
 * ExpandContractOrRestoreChildList, whose data binding lets the GetChildren handlers read that
 * field. Records are found in recordIndex under "thread_function" keys. Cell text comes from
 * TraceView.SetCallNodeCell, with column names mapped to the Functions view's names. Column
 * layouts are saved to and loaded from three XML files per config folder.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI;
using Infralution.Controls.VirtualTree;
using App.Ui;
using App.Lookup;
using App.Model;
using App.Profiling;
using App.Indexing;
using App.Progress;


namespace velnotec.SpeedTrace.TraceAnalyzer
{
    public partial class CallerCalleeView : WeifenLuo.WinFormsUI.Content, IMainView
    {
        /// <summary>
        /// Base names of the three layout files; ".config" is appended, and the same name is passed
        /// to WriteXml when saving.
        /// </summary>
        private const string CALLER_CALLEE_TREE_PARENTS = "CallerCallee_Parents_Data";
        private const string CALLER_CALLEE_TREE_FOR_SELF = "CallerCallee_This_Data";
        private const string CALLER_CALLEE_TREE_CHILDREN = "CallerCallee_Children_Data";

        /// <summary>
        /// Builds the controls, then wires the grids, which supply their rows and cells through the
        /// handlers below rather than through bound data.
        /// </summary>
        public CallerCalleeView()
        {
            //
            // Required for Designer support
            //

            CreateDesignerGeneratedStuff();

            //
            // user initialization
            //
            this.treeParents.ShowRootRow = false;
            // The function grid shows its single record as a top-level row, so the hidden root row
            // keeps it to one visible line.
            this.treeFunction.ShowRootRow = false;
            this.treeFunction.ShowColumnHeaders = true;
            this.treeFunction.ContextMenu = this.myContextMenu;
            // Each grid records itself on Enter so that Copy Complete Information and
            // GetSelectedRecord know which grid was last focused.
            this.treeFunction.Enter += new EventHandler(this.myVirtualTree_Enter);
            this.treeFunction.ColumnCustomizeFormTitle =
                "Caller/Callee-Function, Customize Columns";
            //
            this.treeChildren.ShowRootRow = false;
            // The callee grid is filled on demand: GetChildren gives the rows and GetCellData
            // gives each cell from the row's call node.
            this.treeChildren.GetCellData += new GetCellDataHandler(this.
                treeChildren_GetCellData);
            this.treeChildren.GetChildren += new GetChildrenHandler(this.
                treeChildren_GetChildren);
            // A header click on a caller or callee grid only changes that grid's comparer; the new
            // order is applied the next time GetChildren sorts its list.
            this.treeChildren.SortColumnChanged += new EventHandler(
                this.treeChildren_SortColumnChanged);
            this.treeChildren.ContextMenu = this.myContextMenu;
            this.treeChildren.Enter += new EventHandler(this.myVirtualTree_Enter);
            this.treeChildren.ColumnCustomizeFormTitle =
                "Caller/Callee-Children, Customize Columns";
            // All three grids share one reset handler, which tells them apart by the menu item
            // that was clicked.
            this.treeChildren.ContextMenuResetToDefaults.Click += new
                EventHandler(this.myResetToDefault_Click);
            //
            this.treeParents.GetChildren += new GetChildrenHandler(this.
                treeParents_GetChildren);
            this.treeParents.GetCellData += new GetCellDataHandler(this.
                treeParents_GetCellData);
            this.treeParents.SortColumnChanged += new EventHandler(this.
                treeParents_SortColumnChanged);
            this.treeParents.ContextMenu = this.myContextMenu;
            this.treeParents.Enter += new EventHandler(this.myVirtualTree_Enter);
            this.treeParents.ColumnCustomizeFormTitle = 
                "Caller/Callee-Parents, Customize Columns";
            this.treeParents.ContextMenuResetToDefaults.Click += new
                EventHandler(this.myResetToDefault_Click);
            //
            this.treeFunction.GetChildren += new GetChildrenHandler(this.
                treeFunction_GetChildren);
            // The function grid has its own cell handler because its row holds a FunctionRecord
            // rather than a bare call node.
            this.treeFunction.GetCellData += new GetCellDataHandler(this.
                treeFunction_GetCellData);
            this.treeFunction.SetCellValue += new SetCellValueHandler(this.
                treeFunction_SetCellValue);
            this.treeFunction.ContextMenuResetToDefaults.Click += new
                EventHandler(this.myResetToDefault_Click);
            
            // The context menu greys out its single-row items when it opens without exactly one
            // selected row.
            this.myContextMenu.Popup += new EventHandler(this.
                myContextMenu_Popup);

            // The window can float or be docked as a document, and it opens floating.
            this.DockableAreas = WeifenLuo.WinFormsUI.DockAreas.Float |
                WeifenLuo.WinFormsUI.DockAreas.Document;
            this.ShowHint = WeifenLuo.WinFormsUI.DockState.Float;
            this.AllowRedocking = true;

            this.SizeChanged += new EventHandler(this.CallerCalleeView_SizeChanged);
            this.Closing += new CancelEventHandler(this.CallerCalleeView_Closing);
            // The converter is static, so it always works against the most recently constructed
            // view and that view's selected thread.
            RecordNameConverter.View = this;
            // Registers the converter for every FunctionRecord across the whole process, so text
            // typed into the function editor is turned into a record through
            // RecordNameConverter.ConvertFrom.
            TypeDescriptor.AddAttributes(typeof(FunctionRecord), new TypeConverterAttribute(typeof(RecordNameConverter)));
        }

        /// <summary>
        /// Takes the records of the new output; a function is shown once it is asked for by A.
        /// </summary>
        public void SetOutputData(global::d.a output)
        {
            // Only stores the index; the grids keep the previous function until one is picked, and
            // the index is read by every later lookup.
            recordIndex = output.Records;
        }

        /// <summary>
        /// Shows a function of a thread; for thread 0, or a thread the function did not run on, the
        /// thread that called it most often.
        /// </summary>
        public void A(uint functionId, uint threadKey)
        {
            // Before any output has been set there is nothing to look up, so the call is ignored.
            if (recordIndex == null)
                return;
            // Keys have the form "thread_function"; for example thread 3 and function 42 give
            // "3_42". A miss leaves record null.
            FunctionRecord record = (FunctionRecord)recordIndex.Lookup(threadKey + "_" + functionId);
            // Only the records the index returns for key 0 are scanned to find a replacement.
            foreach (FunctionRecord other in recordIndex.GetRecords(0))
            {
                // With a real thread and a direct hit, the loop ends at once, so the direct lookup
                // wins.
                if (threadKey != 0 && record != null)
                    break;
                // Keeps the candidate with the most calls; for example copies with 5 and 9 calls
                // give the one with 9. Ties keep the earlier one, because the comparison is
                // strict.
                if (other.Node.Data.FunctionId == functionId && (record == null || other.Node.Data.Calls > record.Node.Data.Calls))
                    record = other;
            }
            // When nothing matches, the grids keep showing the previous function.
            if (record != null)
            {
                functionRecord = record;
                ExpandContractOrRestoreChildList();
            }
        }

        /// <summary>
        /// Shows functionRecord in the three tables (their rows come from GetChildren) and keeps it
        /// in the list of shown records.
        /// </summary>
        private void ExpandContractOrRestoreChildList()
        {
            // Reads functionRecord, so every caller must assign it before this call.
            FunctionRecord record = (FunctionRecord)functionRecord;
            // Each shown record is added, including repeats of one already shown.
            runtimeProfileCollection.Add(record);
            // The thread editor follows the shown record, so a later typed thread number is
            // compared against this value.
            selectedThreadIdx = (int)record.Node.Data.ThreadKey;
            this.Text = "Caller/Callee: " + record.ToDisplayString();
            // All three grids get the same record as data source; their GetChildren handlers
            // ignore it and read functionRecord.
            treeParents.DataSource = treeFunction.DataSource = treeChildren.DataSource = record;
        }

        /// <summary>
        /// Shows the same function on the thread typed into the thread selector, if it ran there.
        /// </summary>
        private void ProcessSelectedThreadChanged()
        {
            // Here selectedThreadIdx already holds the newly typed thread, while functionRecord
            // still holds the old function.
            FunctionRecord record = (FunctionRecord)functionRecord;
            // Looks up the same function under the new thread, e.g. "7_42" for thread 7 and
            // function 42.
            object found = (record == null) ? null : recordIndex.Lookup(selectedThreadIdx + "_" + record.Node.Data.FunctionId);
            if (found != null)
            {
                // The found record replaces the shown one, and the grids are rebound for it.
                functionRecord = (IDisplayable)found;
                ExpandContractOrRestoreChildList();
            }
            else
            {
                // With no record on that thread, the user is told and the thread number goes back
                // to the shown record's thread (0 when nothing is shown).
                Dialogs.ShowMessage("The function was not called on thread " + selectedThreadIdx);
                selectedThreadIdx = (record == null) ? 0 : (int)record.Node.Data.ThreadKey;
                // Repaints the function row so the thread editor shows the restored number instead
                // of the rejected one.
                treeFunction.UpdateRowData();
            }
        }

        /// <summary>
        /// The function grid's single row holds a FunctionRecord; any other item gives empty cells.
        /// </summary>
        private void treeFunction_GetCellData(object sender, GetCellDataEventArgs e)
        {
            FunctionRecord record = e.Row.Item as FunctionRecord;
            if (record == null)
                return;
            // the function selector shows the record; the other columns are named as in the
            // Functions view
            if (e.Column.Name == "columnFunctionName")
                e.CellData.Value = record;
            else
                TraceView.SetCallNodeCell(record.Node, e.Column.Name, e.CellData, unit);
        }

        /// <summary>
        /// Caller rows are call nodes taken from the shown record's callers table.
        /// </summary>
        private void treeParents_GetCellData(object sender, GetCellDataEventArgs e)
        {
            SetRowCellData(e.Row.Item as CallTracing.CallNode, e.Column, e.CellData);
        }

        /// <summary>
        /// Callee rows are call nodes taken from the shown record's callees table.
        /// </summary>
        private void treeChildren_GetCellData(object sender, GetCellDataEventArgs e)
        {
            SetRowCellData(e.Row.Item as CallTracing.CallNode, e.Column, e.CellData);
        }

        // a caller's or callee's cell: its column is named as in the Functions view, with "Of..."
        // after it
        private void SetRowCellData(CallTracing.CallNode row, Column column, CellData cellData)
        {
            // Maps, for example, "columnSumTotalTimeOfChild" to "columnSumTotalTime", so caller,
            // callee and function grids all format cells the same way, scaled by unit.
            TraceView.SetCallNodeCell(row, "column" + GetColumnKey(column.Name), cellData, unit);
        }

        private void treeParents_SortColumnChanged(object sender, EventArgs e)
        {
            // Keeps parentsComparer in step with the sort column the caller grid shows.
            SetSortColumn(parentsComparer, treeParents.SortColumn);
        }

        private void treeChildren_SortColumnChanged(object sender, EventArgs e)
        {
            // Keeps childrenComparer in step with the sort column the callee grid shows.
            SetSortColumn(childrenComparer, treeChildren.SortColumn);
        }

        // the comparer's column names are those of the Functions view, e.g. "columnSumTotalTime"
        private void SetSortColumn(RowsSortComparer comparer, Column column)
        {
            // A grid with no sort column leaves the comparer unchanged.
            if (column == null)
                return;
            // For example "columnNumberOfCallsOfParent" becomes "columnNumberOfCalls".
            comparer.SortColumn = "column" + GetColumnKey(column.Name);
            // Descending maps to -1 and anything else, ascending included, to 1.
            comparer.SortDirection = (column.SortDirection == ListSortDirection.Descending) ? -1 : 1;
        }

        // the selected row of the table the context menu was opened on, else of the last focused one
        private CallTracing.CallNode GetSelectedRecord()
        {
            // A context menu opened on a grid names it as its source control; a keyboard shortcut
            // has none, so the last focused grid is used instead.
            VirtualTree tree = getSourceTree(myContextMenu);
            if (tree == null)
                tree = lastFocusedTreeOnContext as VirtualTree;
            if (tree == null)
                return null;
            // The function grid's row is a FunctionRecord and is unwrapped to its call node;
            // caller and callee rows already are call nodes.
            FunctionRecord record = tree.SelectedItem as FunctionRecord;
            return (record != null) ? record.Node : tree.SelectedItem as CallTracing.CallNode;
        }

        private void miCopyLeafFunc_Click(object sender, EventArgs e)
        {
            // Returns null with no grid or no selection, in which case the clipboard is left as it
            // is.
            CallTracing.CallNode record = GetSelectedRecord();
            if (record != null)
                Clipboard.SetDataObject(record.Name, true);
        }

        // every row of the table, a line each, the active columns separated by tabs
        private void copyAllOfVirtualTreeView(VirtualTree tree)
        {
            // Only the grid's top-level items are copied; the caller and callee grids have no
            // deeper levels, since their GetChildren returns nothing below the root.
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            foreach (object item in tree.RootRow.ChildItems)
            {
                // The function grid's cell handler needs a Row, so one is looked up for the item;
                // the other grids are formatted straight from the item.
                Row row = tree.FindRow(new object[] { item });
                foreach (Column column in tree.Columns)
                {
                    // Hidden columns are left out, so the copy follows the user's column choice.
                    if (!column.Active)
                        continue;
                    // A fresh CellData per cell keeps values from one column leaking into the
                    // next.
                    CellData cellData = new CellData(column);
                    if (tree == treeFunction)
                        treeFunction_GetCellData(tree, new GetCellDataEventArgs(row, column, cellData));
                    else
                        SetRowCellData(item as CallTracing.CallNode, column, cellData);
                    // Every value, the last one of a line included, is followed by a tab.
                    text.Append(cellData.Value).Append('\t');
                }
                text.Append(Environment.NewLine);
            }
            // An empty grid leaves the clipboard unchanged.
            if (text.Length > 0)
                Clipboard.SetDataObject(text.ToString(), true);
        }

        // posted by PostSourceRequest: the Source view shows the function
        private void SetSourceFunction(object sender, uint functionId)
        {
            // Runs on the UI thread through BeginInvoke, so it happens after the handler that
            // asked for it has returned.
            FormRegistry.FormMain.SourceView.Method = functionId;
        }

        /// <summary>
        /// Turns a function name typed into the function selector into its record on the shown thread.
        /// </summary>
        private class RecordNameConverter : ToStringConverter
        {
            /// <summary>
            /// Set by the constructor; ConvertFrom reads the record index and the selected thread
            /// from this view.
            /// </summary>
            internal static CallerCalleeView View;

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // Only typed text is converted; every other source type is left to the base
                // converter.
                return sourceType == typeof(string);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                // Only the selected thread is searched, so a name that exists on another thread is
                // not found.
                foreach (FunctionRecord record in View.recordIndex.GetRecords((uint)View.selectedThreadIdx))
                {
                    // The first record whose display string matches exactly is returned; the match
                    // is case-sensitive and ignores no spaces.
                    if (record.ToDisplayString() == (string)value)
                        return record;
                }
                // The exception reaches the editor when the typed name does not match any record
                // on that thread.
                throw new ArgumentException("Function not found: " + value);
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which holds the main menu.
        /// </summary>
        protected override void Dispose (bool disposing) 
        {
            if ( disposing ) 
                if (components != null)
                    components.Dispose();
            base.Dispose( disposing );
        }

        /// <summary>
        /// .net specifics: when CallIndex is changing, switch CallIndex to 
        /// new handles to function statistics
        /// </summary>
        public void CleanUp()
        {
            // Drops every reference into the current output so that records of a new index can be
            // bound afresh.
            parentsDataSource = null;
            childrenDataSource = null;
            functionRecord = null;
            recordIndex = null;
            // The shown-record list starts empty for the next output.
            runtimeProfileCollection = new RuntimeProfileCollection();
            // The new comparers follow the sort the callers' and callees' grids show.
            parentsComparer = new RowsSortComparer();
            childrenComparer = new RowsSortComparer();
            // Passing this view as sender is enough, since the handlers read only the grids' sort
            // columns.
            treeParents_SortColumnChanged(this, EventArgs.Empty);
            treeChildren_SortColumnChanged(this, EventArgs.Empty);
            // Unbinding all three grids and then updating their rows leaves them empty until a
            // function is shown again.
            this.treeFunction.DataSource = null;
            this.treeParents.DataSource = null;
            this.treeChildren.DataSource = null;

            this.treeFunction.UpdateRows();
            this.treeParents.UpdateRows();
            this.treeChildren.UpdateRows();

            // Forgets the last focused grid, so Copy Complete Information does nothing until a
            // grid gets focus again.
            lastFocusedTreeOnContext = null;
        }

        #region Caller/callee property

        /// <summary>
        /// Raised when the View menu this window merges into the main menu opens.
        /// </summary>
        public event EventHandler ViewPopup;

        /// <summary>
        /// Subscribers are kept in loadProgress; the accessors only add to and remove from that
        /// field.
        /// </summary>
        public event LoadProgressHandler LoadProgress
        {
            add
            {
                loadProgress += value;
            }
            remove
            {
                loadProgress -= value;
            }
        }
        /// <summary>
        /// Subscribers are kept in canceled, in the same way as LoadProgress.
        /// </summary>
        public event WasCanceledHandler WasCanceled
        {
            add
            {
                canceled += value;
            }
            remove
            {
                canceled -= value;
            }
        }


        /// <summary>
        /// ExpandContractOrRestoreChildList sets the title to "Caller/Callee: " plus the record's
        /// name.
        /// </summary>
        public override string Text
        {
            get
            {
                // An empty or null title reads as "Caller/Callee".
                if ((base.Text == null) || (base.Text.Length == 0))
                    return "Caller/Callee";
                else
                    return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        #endregion

        #region Void LoadUISettings

        /// <summary>
        /// Applies the saved column layout (widths, order, visibility) of each grid from its file
        /// in the given folder.
        /// </summary>
        public void LoadUISettings(string strConfigDir)
        {
            //
            // 1. load state of a columns(width, display order)
            //
            try
            {
                //
                // build target config files
                //
                string strTreeParents = Path.Combine(strConfigDir, CALLER_CALLEE_TREE_PARENTS + ".config");
                // File for the single-row function grid.
                string strTreeMyself = Path.Combine(strConfigDir, CALLER_CALLEE_TREE_FOR_SELF + ".config");
                // File for the callee grid.
                string strTreeChildren = Path.Combine(strConfigDir, CALLER_CALLEE_TREE_CHILDREN + ".config");

                XmlTextReader xmlReader = null;
                // A missing file leaves that grid as it is, so a folder may hold any of the three
                // files.
                if (File.Exists(strTreeParents))
                {
                    xmlReader = new XmlTextReader(strTreeParents);
                    // With no resolver, external entities and DTDs named in the file are not
                    // fetched.
                    xmlReader.XmlResolver = null;
                    treeParents.ReadXml(xmlReader);
                    xmlReader.Close();
                }
                //
                if (File.Exists(strTreeMyself))
                {
                    xmlReader = new XmlTextReader(strTreeMyself);
                    xmlReader.XmlResolver = null;
                    treeFunction.ReadXml(xmlReader);
                    xmlReader.Close();
                }
                //
                if (File.Exists(strTreeChildren))
                {
                    xmlReader = new XmlTextReader(strTreeChildren);
                    xmlReader.XmlResolver = null;
                    treeChildren.ReadXml(xmlReader);
                    xmlReader.Close();
                }
            }
            catch (Exception ex)
            {
                // On failure it retries once from the default folder; the check stops it recursing
                // when the default folder itself fails. The error is reported in both cases.
                if (strConfigDir != MainForm.DefaultConfigDir)
                    LoadUISettings(MainForm.DefaultConfigDir);
                MainForm.ReportException(ex);
            }

        }
        #endregion

        #region Void SaveUISettings
        /// <summary>
        /// Writes each grid's column layout to its own file in the folder, overwriting any earlier
        /// file.
        /// </summary>
        public void SaveUISettings(string strConfigDir)
        {
            //
            // 1. save a state(column width, display order) col parent, this, child
            //
            try
            {
                //
                // build target config files
                //
                string strTreeParents = Path.Combine(strConfigDir, CALLER_CALLEE_TREE_PARENTS + ".config");
                string strTreeMyself = Path.Combine(strConfigDir, CALLER_CALLEE_TREE_FOR_SELF + ".config");
                string strTreeChildren = Path.Combine(strConfigDir, CALLER_CALLEE_TREE_CHILDREN + ".config");

                // Files are written in the system's default ANSI code page; the root name passed
                // to WriteXml is the file's base name.
                XmlTextWriter xmlWriter = new XmlTextWriter(strTreeParents, System.Text.Encoding.Default);
                treeParents.WriteXml(xmlWriter, CALLER_CALLEE_TREE_PARENTS);
                xmlWriter.Close();
                //
                xmlWriter = new XmlTextWriter(strTreeMyself, System.Text.Encoding.Default);
                treeFunction.WriteXml(xmlWriter, CALLER_CALLEE_TREE_FOR_SELF);
                xmlWriter.Close();
                //
                xmlWriter = new XmlTextWriter(strTreeChildren, System.Text.Encoding.Default);
                treeChildren.WriteXml(xmlWriter, CALLER_CALLEE_TREE_CHILDREN);
                xmlWriter.Close();
            }
            catch (Exception ex)
            {
                // An error stops the remaining files from being written, and it is reported.
                MainForm.ReportException(ex);
            }

        }
        #endregion

        #region Void Load_UIUpdate
        /// <summary>
        /// Event handler that redraws the rows of all three grids, reporting any error instead of
        /// letting it escape.
        /// </summary>
        public void Load_UIUpdate(object sender, EventArgs e)
        {
            try
            {
                treeParents.UpdateRows();
                treeChildren.UpdateRows();
                treeFunction.UpdateRows();
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }
        #endregion

        #region void ProcessUnitChange

        /// <summary>
        /// Sets the factor used to scale times in every grid and appends the unit to each time
        /// column's caption.
        /// </summary>
        public void ProcessUnitChange(double unit, string unitName)
        {
            try
            {
                // Stays null when no unit name is given, and adding null to a string adds nothing,
                // so the captions lose their unit suffix.
                string strUnit = null;
                //
                if ((unitName != null) && (unitName.Length > 0))
                {
                    strUnit = " [" + unitName + "]";
                    // For an empty unit name the factor becomes 0.0 rather than keeping the
                    // previous value.
                    this.unit = unit;
                }
                else
                    this.unit = 0.0;

                // update columns title
                this.columnSumOwnTime.Caption = this.RestoreCaption(this.columnSumOwnTime.Caption) + strUnit;
                // Each caption is first stripped of an earlier " [unit]", so repeated changes do
                // not pile up suffixes; for example "SUM Own Time [ms]" with "us" becomes "SUM Own
                // Time [us]".
                this.columnSumOwnTimeOfChild.Caption = this.RestoreCaption(this.columnSumOwnTimeOfChild.Caption) + strUnit;
                this.columnSumOwnTimeOfParent.Caption = this.RestoreCaption(this.columnSumOwnTimeOfParent.Caption) + strUnit;
                //
                this.columnMaxTotalTimeOfSelf.Caption = this.RestoreCaption(this.columnMaxTotalTimeOfSelf.Caption) + strUnit;
                this.columnMaxTotalTimeOfChild.Caption = this.RestoreCaption(this.columnMaxTotalTimeOfChild.Caption) + strUnit;
                this.columnMaxTotalTimeOfParent.Caption = this.RestoreCaption(this.columnMaxTotalTimeOfParent.Caption) + strUnit;
                //
                this.columnMinTotalTimeOfSelf.Caption = this.RestoreCaption(this.columnMinTotalTimeOfSelf.Caption) + strUnit;
                this.columnMinTotalTimeOfChild.Caption = this.RestoreCaption(this.columnMinTotalTimeOfChild.Caption) + strUnit;
                this.columnMinTotalTimeOfParent.Caption = this.RestoreCaption(this.columnMinTotalTimeOfParent.Caption) + strUnit;
                //
                this.columnSumTotalTime.Caption = this.RestoreCaption(this.columnSumTotalTime.Caption) + strUnit;
                this.columnSumTotalTimeOfChild.Caption = this.RestoreCaption(this.columnSumTotalTimeOfChild.Caption) + strUnit;
                this.columnSumTotalTimeOfParent.Caption = this.RestoreCaption(this.columnSumTotalTimeOfParent.Caption) + strUnit;
                //
                this.columnMinOwnTimeOfSelf.Caption = this.RestoreCaption(this.columnMinOwnTimeOfSelf.Caption) + strUnit;
                this.columnMinOwnTimeOfChild.Caption = this.RestoreCaption(this.columnMinOwnTimeOfChild.Caption) + strUnit;
                this.columnMinOwnTimeOfParent.Caption = this.RestoreCaption(this.columnMinOwnTimeOfParent.Caption) + strUnit;
                //
                this.columnMaxOwnTimeOfSelf.Caption = this.RestoreCaption(this.columnMaxOwnTimeOfSelf.Caption) + strUnit;
                this.columnMaxOwnTimeOfChild.Caption = this.RestoreCaption(this.columnMaxOwnTimeOfChild.Caption) + strUnit;
                this.columnMaxOwnTimeOfParent.Caption = this.RestoreCaption(this.columnMaxOwnTimeOfParent.Caption) + strUnit;
                //
                this.columnAvgOwnTimeOfSelf.Caption = this.RestoreCaption(this.columnAvgOwnTimeOfSelf.Caption) + strUnit;
                this.columnAvgOwnTimeOfChild.Caption = this.RestoreCaption(this.columnAvgOwnTimeOfChild.Caption) + strUnit;
                this.columnAvgOwnTimeOfParent.Caption = this.RestoreCaption(this.columnAvgOwnTimeOfParent.Caption) + strUnit;
                //
                this.columnAvgTotalTimeOfSelf.Caption = this.RestoreCaption(this.columnAvgTotalTimeOfSelf.Caption) + strUnit;
                this.columnAvgTotalTimeOfChild.Caption = this.RestoreCaption(this.columnAvgTotalTimeOfChild.Caption) + strUnit;
                this.columnAvgTotalTimeOfParent.Caption = this.RestoreCaption(this.columnAvgTotalTimeOfParent.Caption) + strUnit;

                //
                this.columnFunctionNameOfSelf.CellEditor.Control.Refresh();
                //
                this.treeChildren.UpdateRowData();
                // Redraws cell values so that times already on screen are formatted with the new
                // factor.
                this.treeParents.UpdateRowData();
                this.treeFunction.UpdateRowData();
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Returns the caption without its unit suffix: "MAX Total Time [ms]" has "[" at 15, keeps
        /// the first 15 characters and trims the space to give "MAX Total Time".
        /// </summary>
        private string RestoreCaption(string col)
        {
            //  check unit: "..[xxx]"
            int idxOfUnit = col.IndexOf("[");

            // A "[" at position 0, or none at all, leaves the caption whole apart from trailing
            // spaces.
            if (idxOfUnit > 0)
            {
                col = col.Substring(0, idxOfUnit);
            }
            //  
            return col.TrimEnd();
        }

        #region Hidden Designer-Code

        #region .net mld C++ Create DesignerGeneratedStuff

        /// <summary>
        /// Builds the controls in code: one context menu shared by all grids, a View menu merged
        /// into the main window's menu, and the three grids with their columns and the thread and
        /// function editors.
        /// </summary>
        private void CreateDesignerGeneratedStuff()
        {
            //
            // components
            //
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new 
                ComponentResourceManager(typeof(CallerCalleeView));

            this.myContextMenu = new System.Windows.Forms.ContextMenu();
            this.miCopy = new System.Windows.Forms.MenuItem();
            this.miCopyLeafFunc = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.miCopyAll = new System.Windows.Forms.MenuItem();
            this.menuItemSpacer0 = new System.Windows.Forms.MenuItem();
            this.menuItemSetFunction = new System.Windows.Forms.MenuItem();
            this.menuItemSpacer1 = new System.Windows.Forms.MenuItem();
            this.menuItemShowInFunctionView = new System.Windows.Forms.MenuItem();
            this.menuItemSpacer2 = new System.Windows.Forms.MenuItem();
            this.menuItemViewSource = new System.Windows.Forms.MenuItem();
            // The main menu is put in the component container, so Dispose releases it.
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemCallerCallee = new System.Windows.Forms.MenuItem();
            this.miCustomizeParent = new System.Windows.Forms.MenuItem();
            this.miCustomizeThis = new System.Windows.Forms.MenuItem();
            this.miCustomizeChild = new System.Windows.Forms.MenuItem();
            this.miReset = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.treeChildren = new CallHistoryTree();
            this.columnFunctionNameOfChild = new Column();
            this.columnNumberOfCallsOfChild = new Column();
            this.columnSumTotalTimeOfChild = new Column();
            this.columnSumOwnTimeOfChild = new Column();
            this.columnMinTotalTimeOfChild = new Column();
            this.columnMaxTotalTimeOfChild = new Column();
            this.columnAvgTotalTimeOfChild = new Column();
            this.columnMinOwnTimeOfChild = new Column();
            this.columnMaxOwnTimeOfChild = new Column();
            this.columnAvgOwnTimeOfChild = new Column();
            this.treeFunction = new CallHistoryTree();
            this.columnThread = new Column();
            this.threadSelector = new CellEditor();
            this.threadEditBox = new Infralution.Controls.UniversalEditBox();
            this.columnFunctionNameOfSelf = new Column();
            this.columnNumberOfCallsOfSelf = new Column();
            this.columnSumTotalTime = new Column();
            this.columnSumOwnTime = new Column();
            this.columnMinTotalTimeOfSelf = new Column();
            this.columnMaxTotalTimeOfSelf = new Column();
            this.columnAvgTotalTimeOfSelf = new Column();
            this.columnMinOwnTimeOfSelf = new Column();
            this.columnMaxOwnTimeOfSelf = new Column();
            this.columnAvgOwnTimeOfSelf = new Column();
            this.treeParents = new CallHistoryTree();
            this.columnFunctionNameOfParent = new Column();
            this.columnNumberOfCallsOfParent = new Column();
            this.columnSumTotalTimeOfParent = new Column();
            this.columnSumOwnTimeOfParent = new Column();
            this.columnMinTotalTimeOfParent = new Column();
            this.columnMaxTotalTimeOfParent = new Column();
            this.columnAvgTotalTimeOfParent = new Column();
            this.columnMinOwnTimeOfParent = new Column();
            this.columnMaxOwnTimeOfParent = new Column();
            this.columnAvgOwnTimeOfParent = new Column();
            ((System.ComponentModel.ISupportInitialize)(this.treeChildren)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeFunction)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeParents)).BeginInit();
            this.SuspendLayout();
            //
            // myContextMenu
            //
            this.myContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miCopy,
            this.menuItemSpacer0,
            this.menuItemSetFunction,
            this.menuItemSpacer1,
            this.menuItemShowInFunctionView,
            this.menuItemSpacer2,
            this.menuItemViewSource});
            //
            // miCopy
            //
            this.miCopy.Index = 0;
            this.miCopy.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miCopyLeafFunc,
            this.menuItem5,
            this.miCopyAll});
            // Copy opens a submenu holding Copy Function Name and Copy Complete Information.
            this.miCopy.Text = "&Copy";
            //
            // miCopyLeafFunc
            //
            this.miCopyLeafFunc.Index = 0;
            this.miCopyLeafFunc.Text = "Copy &Function Name";
            this.miCopyLeafFunc.Click += new System.EventHandler(
                this.miCopyLeafFunc_Click);
            //
            // menuItem5
            //
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            //
            // miCopyAll
            //
            this.miCopyAll.Index = 2;
            // Ctrl+C copies the whole last focused grid rather than the selected row.
            this.miCopyAll.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
            this.miCopyAll.Text = "&Copy Complete Information";
            this.miCopyAll.Click += new System.EventHandler(
                this.miCopyAll_Click);
            //
            // menuItemSpacer0
            //
            this.menuItemSpacer0.Index = 1;
            this.menuItemSpacer0.Text = "-";
            //
            // menuItemSetFunction
            //
            this.menuItemSetFunction.Index = 2;
            // Makes the selected caller or callee the shown function, as a double-click does.
            this.menuItemSetFunction.Text = "Set Func&tion";
            this.menuItemSetFunction.Click += new
                EventHandler(this.menuItemSetFunction_Click);
            //
            // menuItemSpacer1
            //
            this.menuItemSpacer1.Index = 3;
            this.menuItemSpacer1.Text = "-";
            //
            // menuItemShowInFunctionView
            //
            this.menuItemShowInFunctionView.Index = 4;
            this.menuItemShowInFunctionView.Text = "&Show in Function-View";
            this.menuItemShowInFunctionView.Click += new EventHandler(this.
                menuItemShowInFunctionView_Click);
            //
            // menuItemSpacer2
            //
            this.menuItemSpacer2.Index = 5;
            this.menuItemSpacer2.Text = "-";
            //
            // menuItemViewSource
            //
            this.menuItemViewSource.Index = 6;
            this.menuItemViewSource.Text = "&View Source";
            this.menuItemViewSource.Click += new EventHandler(this.
                menuItemViewSource_Click);
            //
            // mainMenu1
            //
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem2});
            //
            // menuItem2
            //
            this.menuItem2.Index = 0;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCallerCallee,
            this.menuItem3});
            // The View item merges with the main window's View menu; MergeOrder sets where it
            // lands among the merged items.
            this.menuItem2.MergeOrder = 2;
            this.menuItem2.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuItem2.Text = "&View";
            // Opening the merged View menu raises ViewPopup.
            this.menuItem2.Popup += new EventHandler(this.menuItem2_Popup);
            //
            // menuItemCallerCallee
            //
            this.menuItemCallerCallee.Index = 0;
            this.menuItemCallerCallee.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miCustomizeParent,
            this.miCustomizeThis,
            this.miCustomizeChild,
            this.miReset});
            this.menuItemCallerCallee.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            // Submenu for column customizing of each grid and for resetting all layouts.
            this.menuItemCallerCallee.Text = "Caller/Call&ee";
            //
            // miCustomizeParent
            //
            this.miCustomizeParent.Index = 0;
            this.miCustomizeParent.Text = "C&ustomize Parent Columns";
            this.miCustomizeParent.Click += new System.EventHandler(this.miCustomizeParent_Click);
            //
            // miCustomizeThis
            //
            this.miCustomizeThis.Index = 1;
            this.miCustomizeThis.Text = "C&ustomize Function Columns";
            this.miCustomizeThis.Click += new System.EventHandler(this.miCusomizeThis_Click);
            //
            // miCustomizeChild
            //
            this.miCustomizeChild.Index = 2;
            this.miCustomizeChild.Text = "C&ustomize Children Columns";
            this.miCustomizeChild.Click += new System.EventHandler(this.miCustomizeChild_Click);
            //
            // miReset
            //
            this.miReset.Index = 3;
            // Reloads all three layouts from the default folder.
            this.miReset.Text = "&Reset to Default";
            this.miReset.Click += new System.EventHandler(this.miReset_Click);
            //
            // menuItem3
            //
            this.menuItem3.Index = 1;
            this.menuItem3.MergeOrder = 1;
            this.menuItem3.MergeType = System.Windows.Forms.MenuMerge.MergeItems;
            this.menuItem3.Text = "-";

            //
            // treeChildren
            //
            this.treeChildren.AllowAutoScrollMainColumn = false;
            this.treeChildren.AllowDrop = true;
            this.treeChildren.Anchor = System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.treeChildren.ColumnCustomizeFormTitle = "Caller/Callee-Children, Customize Columns";
            this.treeChildren.Columns.Add(this.columnFunctionNameOfChild);
            this.treeChildren.Columns.Add(this.columnNumberOfCallsOfChild);
            this.treeChildren.Columns.Add(this.columnSumTotalTimeOfChild);
            this.treeChildren.Columns.Add(this.columnSumOwnTimeOfChild);
            this.treeChildren.Columns.Add(this.columnMinTotalTimeOfChild);
            this.treeChildren.Columns.Add(this.columnMaxTotalTimeOfChild);
            this.treeChildren.Columns.Add(this.columnAvgTotalTimeOfChild);
            this.treeChildren.Columns.Add(this.columnMinOwnTimeOfChild);
            this.treeChildren.Columns.Add(this.columnMaxOwnTimeOfChild);
            this.treeChildren.Columns.Add(this.columnAvgOwnTimeOfChild);
            this.treeChildren.Location = new System.Drawing.Point(6, 230);
            this.treeChildren.MainColumnScrollOffsetX = 0;
            this.treeChildren.MinLevel = 0;
            // The grid's Name is what the layout files refer to and need not match the field's
            // name.
            this.treeChildren.Name = "virtualTreeChildrenOfFunction";
            // A selection stays visible in grey after the grid loses focus.
            this.treeChildren.RowSelectedUnfocusedStyle.BackColor =
                System.Drawing.Color.DimGray;
            this.treeChildren.RowSelectedUnfocusedStyle.ForeColor =
                System.Drawing.SystemColors.ControlLightLight;
            this.treeChildren.Size = new System.Drawing.Size(711, 150);
            this.treeChildren.TabIndex = 2;
            this.treeChildren.DoubleClick += new EventHandler(this.treeChildren_DoubleClick);
            //
            // columnFunctionNameOfChild
            //
            this.columnFunctionNameOfChild.Caption = "Child Function";
            // Child column names end in "OfChild", which GetColumnKey strips to reach the shared
            // names.
            this.columnFunctionNameOfChild.Name = "columnFunctionNameOfChild";
            this.columnFunctionNameOfChild.Width = 400;
            //
            // columnNumberOfCallsOfChild
            //
            this.columnNumberOfCallsOfChild.Caption = "# of Calls";
            this.columnNumberOfCallsOfChild.CellStyle.HorzAlignment =
                System.Drawing.StringAlignment.Far;
            this.columnNumberOfCallsOfChild.Name = "columnNumberOfCallsOfChild";
            // The initial sort direction of a column is read by SetSortColumn once the grid
            // reports it as the sort column.
            this.columnNumberOfCallsOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            //
            // columnSumTotalTimeOfChild
            //
            this.columnSumTotalTimeOfChild.Caption = "SUM Total Time";
            this.columnSumTotalTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumTotalTimeOfChild.Name = "columnSumTotalTimeOfChild";
            this.columnSumTotalTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumTotalTimeOfChild.Width = 140;
            //
            // columnSumOwnTimeOfChild
            //
            this.columnSumOwnTimeOfChild.Caption = "SUM Own Time";
            this.columnSumOwnTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumOwnTimeOfChild.Name = "columnSumOwnTimeOfChild";
            this.columnSumOwnTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumOwnTimeOfChild.Width = 140;
            // 
            // columnMinTotalTimeOfChild
            // 
            this.columnMinTotalTimeOfChild.Active = false;
            this.columnMinTotalTimeOfChild.Caption = "MIN Total Time";
            this.columnMinTotalTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinTotalTimeOfChild.Name = "columnMinTotalTimeOfChild";
            this.columnMinTotalTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinTotalTimeOfChild.Width = 140;
            // 
            // columnMaxTotalTimeOfChild
            // 
            this.columnMaxTotalTimeOfChild.Active = false;
            this.columnMaxTotalTimeOfChild.Caption = "MAX Total Time";
            this.columnMaxTotalTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxTotalTimeOfChild.Name = "columnMaxTotalTimeOfChild";
            this.columnMaxTotalTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxTotalTimeOfChild.Width = 140;
            //
            // columnAvgTotalTimeOfChild
            //
            this.columnAvgTotalTimeOfChild.Caption = "AVG Total Time";
            this.columnAvgTotalTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgTotalTimeOfChild.Name = "columnAvgTotalTimeOfChild";
            this.columnAvgTotalTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgTotalTimeOfChild.Width = 140;
            // 
            // columnMinOwnTimeOfChild
            // 
            this.columnMinOwnTimeOfChild.Active = false;
            this.columnMinOwnTimeOfChild.Caption = "MIN Own Time";
            this.columnMinOwnTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinOwnTimeOfChild.Name = "columnMinOwnTimeOfChild";
            this.columnMinOwnTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinOwnTimeOfChild.Width = 140;
            // 
            // columnMaxOwnTimeOfChild
            // 
            this.columnMaxOwnTimeOfChild.Active = false;
            this.columnMaxOwnTimeOfChild.Caption = "MAX Own Time";
            this.columnMaxOwnTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxOwnTimeOfChild.Name = "columnMaxOwnTimeOfChild";
            this.columnMaxOwnTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxOwnTimeOfChild.Width = 140;
            //
            // columnAvgOwnTimeOfChild
            //
            this.columnAvgOwnTimeOfChild.Caption = "AVG Own Time";
            this.columnAvgOwnTimeOfChild.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgOwnTimeOfChild.Name = "columnAvgOwnTimeOfChild";
            this.columnAvgOwnTimeOfChild.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgOwnTimeOfChild.Width = 140;

            //
            // treeFunction
            //
            this.treeFunction.AllowAutoScrollMainColumn = false;
            this.treeFunction.AllowDrop = true;
            this.treeFunction.Anchor = System.Windows.Forms.AnchorStyles.Left |
                System.Windows.Forms.AnchorStyles.Right;
            this.treeFunction.ColumnCustomizeFormTitle = "Caller/Callee-Function, Customize Columns";
            this.treeFunction.Columns.Add(this.columnThread);
            this.treeFunction.Columns.Add(this.columnFunctionNameOfSelf);
            this.treeFunction.Columns.Add(this.columnNumberOfCallsOfSelf);
            this.treeFunction.Columns.Add(this.columnSumTotalTime);
            this.treeFunction.Columns.Add(this.columnSumOwnTime);
            this.treeFunction.Columns.Add(this.columnMinTotalTimeOfSelf);
            this.treeFunction.Columns.Add(this.columnMaxTotalTimeOfSelf);
            this.treeFunction.Columns.Add(this.columnAvgTotalTimeOfSelf);
            this.treeFunction.Columns.Add(this.columnMinOwnTimeOfSelf);
            this.treeFunction.Columns.Add(this.columnMaxOwnTimeOfSelf);
            this.treeFunction.Columns.Add(this.columnAvgOwnTimeOfSelf);
            // The grid must know the editor before columns can use it.
            this.treeFunction.Editors.Add(this.threadSelector);
            this.treeFunction.Location = new System.Drawing.Point(6, 158);
            this.treeFunction.MainColumnScrollOffsetX = 0;
            this.treeFunction.MinLevel = 0;
            this.treeFunction.Name = "virtualTreeFunction";
            this.treeFunction.RowSelectedStyle.BackColor = System.Drawing.SystemColors.HighlightText;
            this.treeFunction.RowSelectedStyle.BorderColor = System.Drawing.SystemColors.HighlightText;
            this.treeFunction.RowSelectedStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.treeFunction.RowSelectedUnfocusedStyle.BackColor = System.Drawing.SystemColors.HighlightText;
            this.treeFunction.RowSelectedUnfocusedStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            // Selection only marks the main cell's text, and the selected styles match the normal
            // colours, so the row does not look selected.
            this.treeFunction.SelectionMode = Infralution.Controls.VirtualTree.SelectionMode.MainCellText;
            this.treeFunction.ShowRootRow = false;
            this.treeFunction.Size = new System.Drawing.Size(711, 64);
            this.treeFunction.TabIndex = 1;
            // 
            // columnThread
            //
            this.columnThread.Caption = "Thread";
            // The thread column shows a number that can be typed over; edit_ValueChanged reads it
            // as a thread.
            this.columnThread.CellEditor = this.threadSelector;
            // The function grid's text is bold and larger to set it apart from the caller and
            // callee rows.
            this.columnThread.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.columnThread.Name = "columnThread";
            this.columnThread.Sortable = false;
            this.columnThread.Width = 90;
            //
            // threadSelector
            //
            this.threadSelector.Control = this.threadEditBox;
            // The editor is drawn all the time rather than only while a cell is being edited.
            this.threadSelector.DisplayMode = Infralution.Controls.VirtualTree.CellEditorDisplayMode.Always;
            // Each time the editor control is made ready for a cell, universalEditBox1_Initialize
            // attaches the value handler.
            this.threadSelector.InitializeControl += new CellEditorInitializeHandler(this.
                universalEditBox1_Initialize);
            //
            // threadEditBox
            //
            this.threadEditBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.threadEditBox.Location = new System.Drawing.Point(0, 0);
            this.threadEditBox.Name = "universalEditBox1";
            this.threadEditBox.Size = new System.Drawing.Size(195, 13);
            this.threadEditBox.TabIndex = 0;
            //
            // columnFunctionNameOfSelf
            //
            this.columnFunctionNameOfSelf.Caption = "Function";
            // The function column shares the thread editor; a value that converts to a record is
            // taken as a new function instead of a thread.
            this.columnFunctionNameOfSelf.CellEditor = this.threadSelector;
            this.columnFunctionNameOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // This Name must stay "columnFunctionName", since treeFunction_GetCellData checks it
            // to put the record itself in the cell.
            this.columnFunctionNameOfSelf.Name = "columnFunctionName";
            this.columnFunctionNameOfSelf.Sortable = false;
            this.columnFunctionNameOfSelf.Width = 400;
            //
            // columnNumberOfCallsOfSelf
            //
            this.columnNumberOfCallsOfSelf.Caption = "# of Calls";
            this.columnNumberOfCallsOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnNumberOfCallsOfSelf.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            // Function grid column names carry no "Of..." suffix and are passed straight to
            // TraceView.SetCallNodeCell.
            this.columnNumberOfCallsOfSelf.Name = "columnNumberOfCalls";
            this.columnNumberOfCallsOfSelf.Sortable = false;
            //
            // columnSumTotalTime
            //
            this.columnSumTotalTime.Caption = "SUM Total Time";
            this.columnSumTotalTime.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnSumTotalTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumTotalTime.Name = "columnSumTotalTime";
            this.columnSumTotalTime.Sortable = false;
            this.columnSumTotalTime.Width = 140;
            //
            // columnSumOwnTime
            //
            this.columnSumOwnTime.Caption = "SUM Own Time";
            this.columnSumOwnTime.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnSumOwnTime.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumOwnTime.Name = "columnSumOwnTime";
            this.columnSumOwnTime.Sortable = false;
            this.columnSumOwnTime.Width = 140;
            // 
            // columnMinTotalTimeOfSelf
            // 
            this.columnMinTotalTimeOfSelf.Active = false;
            this.columnMinTotalTimeOfSelf.Caption = "MIN Total Time";
            this.columnMinTotalTimeOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnMinTotalTimeOfSelf.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinTotalTimeOfSelf.Name = "columnMinTotalTime";
            this.columnMinTotalTimeOfSelf.Sortable = false;
            this.columnMinTotalTimeOfSelf.Width = 140;
            // 
            // columnMaxTotalTimeOfSelf
            // 
            this.columnMaxTotalTimeOfSelf.Active = false;
            this.columnMaxTotalTimeOfSelf.Caption = "MAX Total Time";
            this.columnMaxTotalTimeOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnMaxTotalTimeOfSelf.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxTotalTimeOfSelf.Name = "columnMaxTotalTime";
            this.columnMaxTotalTimeOfSelf.Sortable = false;
            this.columnMaxTotalTimeOfSelf.Width = 140;
            //
            // columnAvgTotalTimeOfSelf
            //
            this.columnAvgTotalTimeOfSelf.Caption = "AVG Total Time";
            this.columnAvgTotalTimeOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnAvgTotalTimeOfSelf.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgTotalTimeOfSelf.Name = "columnAvgTotalTime";
            this.columnAvgTotalTimeOfSelf.Sortable = false;
            this.columnAvgTotalTimeOfSelf.Width = 140;
            //
            // columnMinOwnTimeOfSelf
            //
            this.columnMinOwnTimeOfSelf.Active = false;
            this.columnMinOwnTimeOfSelf.Caption = "MIN Own Time";
            this.columnMinOwnTimeOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnMinOwnTimeOfSelf.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinOwnTimeOfSelf.Name = "columnMinOwnTime";
            this.columnMinOwnTimeOfSelf.Sortable = false;
            this.columnMinOwnTimeOfSelf.Width = 140;
            //
            // columnMaxOwnTimeOfSelf
            //
            this.columnMaxOwnTimeOfSelf.Active = false;
            this.columnMaxOwnTimeOfSelf.Caption = "MAX Own Time";
            this.columnMaxOwnTimeOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnMaxOwnTimeOfSelf.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxOwnTimeOfSelf.Name = "columnMaxOwnTime";
            this.columnMaxOwnTimeOfSelf.Sortable = false;
            this.columnMaxOwnTimeOfSelf.Width = 140;
            //
            // columnAvgOwnTimeOfSelf
            //
            this.columnAvgOwnTimeOfSelf.Caption = "AVG Own Time";
            this.columnAvgOwnTimeOfSelf.CellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.columnAvgOwnTimeOfSelf.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgOwnTimeOfSelf.Name = "columnAvgOwnTime";
            this.columnAvgOwnTimeOfSelf.Sortable = false;
            this.columnAvgOwnTimeOfSelf.Width = 140;

            //
            // treeParents
            //
            this.treeParents.AllowAutoScrollMainColumn = false;
            this.treeParents.AllowDrop = true;
            this.treeParents.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.treeParents.ColumnCustomizeFormTitle = "Caller/Callee-Parents, Customize Columns";
            this.treeParents.Columns.Add(this.columnFunctionNameOfParent);
            this.treeParents.Columns.Add(this.columnNumberOfCallsOfParent);
            this.treeParents.Columns.Add(this.columnSumTotalTimeOfParent);
            this.treeParents.Columns.Add(this.columnSumOwnTimeOfParent);
            this.treeParents.Columns.Add(this.columnMinTotalTimeOfParent);
            this.treeParents.Columns.Add(this.columnMaxTotalTimeOfParent);
            this.treeParents.Columns.Add(this.columnAvgTotalTimeOfParent);
            this.treeParents.Columns.Add(this.columnMinOwnTimeOfParent);
            this.treeParents.Columns.Add(this.columnMaxOwnTimeOfParent);
            this.treeParents.Columns.Add(this.columnAvgOwnTimeOfParent);
            this.treeParents.Location = new System.Drawing.Point(6, 12);
            this.treeParents.MainColumnScrollOffsetX = 0;
            this.treeParents.MinLevel = 0;
            this.treeParents.Name = "virtualTreeParentsOfFunction";
            this.treeParents.RowSelectedUnfocusedStyle.BackColor =
                System.Drawing.Color.DimGray;
            this.treeParents.RowSelectedUnfocusedStyle.ForeColor =
                System.Drawing.SystemColors.ControlLightLight;
            this.treeParents.Size = new System.Drawing.Size(711, 117);
            this.treeParents.TabIndex = 0;
            this.treeParents.DoubleClick += new EventHandler(this.treeParents_DoubleClick);
            this.treeParents.Click += new EventHandler(this.treeParents_Click);
            //
            // columnFunctionNameOfParent
            //
            this.columnFunctionNameOfParent.Caption = "Parent Function";
            // Parent column names end in "OfParent" so that GetColumnKey yields the shared names.
            this.columnFunctionNameOfParent.Name = "columnFunctionNameOfParent";
            this.columnFunctionNameOfParent.Width = 400;
            //
            // columnNumberOfCallsOfParent
            //
            this.columnNumberOfCallsOfParent.Caption = "# of Calls";
            this.columnNumberOfCallsOfParent.CellStyle.HorzAlignment =
                System.Drawing.StringAlignment.Far;
            this.columnNumberOfCallsOfParent.Name = "columnNumberOfCallsOfParent";
            this.columnNumberOfCallsOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            //
            // columnSumTotalTimeOfParent
            //
            this.columnSumTotalTimeOfParent.Caption = "SUM Total Time";
            this.columnSumTotalTimeOfParent.CellStyle.HorzAlignment = 
                System.Drawing.StringAlignment.Far;
            this.columnSumTotalTimeOfParent.Name = "columnSumTotalTimeOfParent";
            this.columnSumTotalTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumTotalTimeOfParent.Width = 140;
            //
            // columnSumOwnTimeOfParent
            //
            this.columnSumOwnTimeOfParent.Caption = "SUM Own Time";
            this.columnSumOwnTimeOfParent.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnSumOwnTimeOfParent.Name = "columnSumOwnTimeOfParent";
            this.columnSumOwnTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnSumOwnTimeOfParent.Width = 140;
            // 
            // columnMinTotalTimeOfParent
            //
            this.columnMinTotalTimeOfParent.Active = false;
            this.columnMinTotalTimeOfParent.Caption = "MIN Total Time";
            this.columnMinTotalTimeOfParent.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinTotalTimeOfParent.Name = "columnMinTotalTimeOfParent";
            this.columnMinTotalTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinTotalTimeOfParent.Width = 140;
            //
            // columnMaxTotalTimeOfParent
            //
            this.columnMaxTotalTimeOfParent.Active = false;
            this.columnMaxTotalTimeOfParent.Caption = "MAX Total Time";
            this.columnMaxTotalTimeOfParent.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxTotalTimeOfParent.Name = "columnMaxTotalTimeOfParent";
            this.columnMaxTotalTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxTotalTimeOfParent.Width = 140;
            //
            // columnAvgTotalTimeOfParent
            //
            this.columnAvgTotalTimeOfParent.Caption = "AVG Total Time";
            this.columnAvgTotalTimeOfParent.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgTotalTimeOfParent.Name = "columnAvgTotalTimeOfParent";
            this.columnAvgTotalTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgTotalTimeOfParent.Width = 140;
            //
            // columnMinOwnTimeOfParent
            //
            this.columnMinOwnTimeOfParent.Active = false;
            this.columnMinOwnTimeOfParent.Caption = "MIN Own Time";
            this.columnMinOwnTimeOfParent.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMinOwnTimeOfParent.Name = "columnMinOwnTimeOfParent";
            this.columnMinOwnTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMinOwnTimeOfParent.Width = 140;
            //
            // columnMaxOwnTimeOfParent
            //
            this.columnMaxOwnTimeOfParent.Active = false;
            // Only the caption lacks a space; the Name still maps to "MaxOwnTime".
            this.columnMaxOwnTimeOfParent.Caption = "MAX OwnTime";
            this.columnMaxOwnTimeOfParent.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnMaxOwnTimeOfParent.Name = "columnMaxOwnTimeOfParent";
            this.columnMaxOwnTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnMaxOwnTimeOfParent.Width = 140;
            //
            // columnAvgOwnTimeOfParent
            //
            this.columnAvgOwnTimeOfParent.Caption = "AVG Own Time";
            this.columnAvgOwnTimeOfParent.CellStyle.HorzAlignment = System.Drawing.StringAlignment.Far;
            this.columnAvgOwnTimeOfParent.Name = "columnAvgOwnTimeOfParent";
            this.columnAvgOwnTimeOfParent.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            this.columnAvgOwnTimeOfParent.Width = 140;

            //
            // CallerCalleeView
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(745, 381);
            this.Controls.Add(this.treeChildren);
            this.Controls.Add(this.treeFunction);
            this.Controls.Add(this.treeParents);
            // Closing the window hides it, so the same instance and its state are kept.
            this.HideOnClose = true;
            // The icon is read from the form's resource file.
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "CallerCalleeView";
            this.TabText = "Caller-Callee";
            this.Text = "Caller-Callee";
            ((System.ComponentModel.ISupportInitialize)(this.treeChildren)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeFunction)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeParents)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region void NameOf-EventHandler

        /// <summary>
        /// Attaches the value handler once per control: removing it up to five times clears earlier
        /// subscriptions, then exactly one is added.
        /// </summary>
        private void universalEditBox1_Initialize(
            object sender, CellEditorInitializeEventArgs e)
        {
            Infralution.Controls.UniversalEditBox edit =
                e.Control as Infralution.Controls.UniversalEditBox;
            // Removing a handler that is not attached does nothing, so extra passes are harmless.
            for (int i = 0; i < 5; i++)
            {
                edit.ValueChanged -= new EventHandler(
                    edit_ValueChanged);
            }

            edit.ValueChanged += new EventHandler(edit_ValueChanged);
        }

        private void edit_ValueChanged(object sender, EventArgs e)
        {
            // The handler is detached while it works, so the rebinding and repainting done below
            // cannot raise it again before it returns.
            Infralution.Controls.UniversalEditBox edit = null;
            try
            {
                edit = sender as Infralution.Controls.UniversalEditBox;
                for (int i = 0; i < 5; i++)
                {
                    edit.ValueChanged -= new EventHandler(
                        edit_ValueChanged);
                }

                // A value that is already a record comes from the function editor, after
                // RecordNameConverter turned the typed name into it.
                if (edit.Value is IDisplayable)
                {
                    // Picking the record already shown does nothing.
                    if (edit.Value != (object)functionRecord)
                    {
                        functionRecord = edit.Value as IDisplayable;
                        ExpandContractOrRestoreChildList();
                    }
                }
                else
                {
                    // Any other value is a thread number; text that is not a number throws and is
                    // reported.
                    int newThreadIdx = Convert.ToInt32(edit.Value);

                    // Typing the thread already shown does nothing.
                    if (newThreadIdx != selectedThreadIdx)
                    {
                        // Must be set before ProcessSelectedThreadChanged, which looks up the
                        // function under this thread and resets it on a miss.
                        selectedThreadIdx = newThreadIdx;
                        ProcessSelectedThreadChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
            finally
            {
                // Reattaches the handler even when an error was reported.
                edit.ValueChanged += new EventHandler(edit_ValueChanged);
            }
        }

        //
        private void treeParents_GetChildren(object sender,
            GetChildrenEventArgs e)
        {
            try
            {
                // Rows below the root get an empty list, so the grid is one level deep.
                e.Children = new ArrayList();
                if (e.Row.ParentRow == null)
                {
                    ArrayList list = new ArrayList();

                    IDisplayable callRecord = this.functionRecord;
                    // With nothing shown the grid stays empty.
                    if (callRecord == null)
                        return;
                    // Each value in the callers table is one caller row.
                    Hashtable callers = callRecord.GetCallers();
                    foreach (DictionaryEntry entry in callers)
                    {
                        list.Add(entry.Value);
                    }
                    // Sorted with the comparer SetSortColumn keeps in step with the grid's sort
                    // header.
                    list.Sort(parentsComparer);
                    e.Children = list;
                }
            }
            catch (Exception ex)
            {
                // A failure is reported and the grid is left with the empty list set above.
                MainForm.ReportException(ex);
            }

        }

        //
        private void treeChildren_GetChildren(object sender,
            GetChildrenEventArgs e)
        {
            try
            {
                e.Children = new ArrayList();
                if (e.Row.ParentRow == null)
                {
                    ArrayList list = new ArrayList();
                    IDisplayable callRecord = this.functionRecord;
                    if (callRecord == null)
                        return;
                    // Each value in the callees table is one callee row.
                    Hashtable callees = callRecord.GetCallees();
                    foreach (DictionaryEntry entry in callees)
                    {
                        list.Add(entry.Value);
                    }
                    // Sorted with the callee grid's comparer.
                    list.Sort(childrenComparer);
                    e.Children = list;
                }
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }

        //
        private void treeFunction_GetChildren(object sender,
            GetChildrenEventArgs e)
        {
            try
            {
                // Only the root gets a child, so the function grid has exactly one row.
                e.Children = new ArrayList();
                if (e.Row.ParentRow == null)
                {
                    ArrayList list = new ArrayList();
                    // The shown record is added even when null.
                    list.Add(this.functionRecord);
                    e.Children = list;
                }

            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }

        //
        private void treeFunction_SetCellValue(object sender,
            SetCellValueEventArgs e)
        {
            try
            {
                switch (GetColumnKey(e.Column.Name))
                {
                    case "Thread":
                        break;
                }
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }

        //
        private void CallerCalleeView_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Splits the height left after the function grid and margins equally; for example
                // a height of 400 with a 64-high function grid gives (400-6-20-64)/2 = 155.
                int height = (this.Height - 6 - 20 - treeFunction.Height) / 2;
                // Layout is suspended so the three grids move as one step.
                this.SuspendLayout();
                treeParents.Top = 3;
                // With height 155 this gives a Top of 3+155+10 = 168 for the function grid and
                // 168+64+10 = 242 for the callee grid.
                treeFunction.Top = treeParents.Top + height + 10;
                treeChildren.Top = treeFunction.Top + treeFunction.Height + 10;
                treeChildren.Height = treeParents.Height = height;
                // All three grids get the window width less 6 and a left margin of 3.
                treeFunction.Width = treeChildren.Width = treeParents.Width = this.Width - 6;
                treeFunction.Left = treeChildren.Left = treeParents.Left = 3;
                this.ResumeLayout(true);
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }

        //
        private void treeParents_DoubleClick(object sender, EventArgs e)
        {
            // A double-click with no selected row is ignored.
            if (treeParents.SelectedItem == null)
                return;
            // Finds the caller's own record under its thread and function, so the view moves to
            // that caller.
            CallTracing.CallNode record = (CallTracing.CallNode)treeParents.SelectedItem;
            object found = recordIndex.Lookup(record.Data.ThreadKey + "_" + record.Data.FunctionId);
            // A caller with no record in the index leaves the view unchanged.
            if (found != null)
            {
                functionRecord = (IDisplayable)found;
                ExpandContractOrRestoreChildList();
            }
        }

        //
        private void treeChildren_DoubleClick(object sender, EventArgs e)
        {
            if (treeChildren.SelectedItem == null)
                return;
            CallTracing.CallNode record = (CallTracing.CallNode)treeChildren.SelectedItem;
            // Finds the callee's own record under its thread and function, so the view moves to
            // that callee.
            object found = recordIndex.Lookup(record.Data.ThreadKey + "_" + record.Data.FunctionId);
            if (found != null)
            {
                functionRecord = (IDisplayable)found;
                ExpandContractOrRestoreChildList();
            }
        }

        //
        private void PostSourceRequest(object value)
        {
            // BeginInvoke needs a window handle, so nothing is posted before the window has been
            // created.
            if (this.Created)
            {
                ValueChangedHandler handler = new ValueChangedHandler(this.SetSourceFunction);
                // The function id is passed on as the value, matching SetSourceFunction's second
                // parameter.
                this.BeginInvoke(handler, new object[] { this, value });
            }
        }

        //
        private void CallerCalleeView_Closing(object sender,
            System.ComponentModel.CancelEventArgs e)
        {
        }

        //
        private void menuItemShowInFunctionView_Click(object sender, EventArgs e)
        {
            // Works for any of the three grids; the function grid yields the shown record's node.
            CallTracing.CallNode record = GetSelectedRecord();
            if (record != null)
            {
                // Asks the main window to show this function in the Functions view.
                App.Ui.AppContext.FormMain.ShowFunctions(record.Data.FunctionId);
            }
        }

        //
        private void menuItemViewSource_Click(object sender, EventArgs e)
        {
            CallTracing.CallNode record = GetSelectedRecord();
            if (record != null)
            {
                // The source view is set after this handler returns, through BeginInvoke, while
                // the view is shown at once.
                PostSourceRequest(record.Data.FunctionId);
                ((DockContent)FormRegistry.FormMain.SourceView).Show();
            }
        }

        //
        private void myVirtualTree_Enter(object sender, EventArgs e)
        {
            // The sender is stored as given; readers cast it to VirtualTree.
            lastFocusedTreeOnContext = sender;
        }

        //
        private void miCopyAll_Click(object sender, EventArgs e)
        {
            // Copies the last focused grid, not necessarily the one the menu was opened on.
            VirtualTree treeView = lastFocusedTreeOnContext as VirtualTree;
            if (treeView != null)
            {
                copyAllOfVirtualTreeView(treeView);
            }
        }

        //
        private string GetColumnKey(string columnName)
        {
            // Turns a grid column name into the shared key: "columnNumberOfCallsOfChild" becomes
            // "NumberOfCallsOfChild"; the last "Of" is at 13, so the result is "NumberOfCalls".
            columnName = columnName.Replace("column", "");
            int idxOf = columnName.LastIndexOf("Of");
            // With no "Of", or one only at the start, the name is returned as it is, e.g.
            // "Thread".
            if (idxOf > 0)
            {
                columnName = columnName.Substring(0, idxOf);
            }
            return columnName;
        }

        //
        private void menuItemSetFunction_Click(
            object sender, EventArgs e)
        {
            // The grid comes from the context menu's source control; the function grid and a
            // missing source do nothing.
            object tree = getAssociatedVirtualTreeView(sender);
            if (tree == (object)treeChildren)
            {
                // Reuses the double-click handler, which reads the grid's selected row.
                this.treeChildren_DoubleClick(sender, e);
                return;
            }
            if (tree == (object)treeParents)
            {
                this.treeParents_DoubleClick(sender, e);
            }
        }

        //
        private VirtualTree getAssociatedVirtualTreeView(object sender)
        {
            // The clicked item's parent is the context menu itself, as Set Function sits at its
            // top level.
            MenuItem item = (MenuItem)sender;
            object parent = item.Parent;
            return getSourceTree(parent);
        }

        //
        private VirtualTree getSourceTree(object menu)
        {
            ContextMenu contextMenu = menu as ContextMenu;
            if (contextMenu != null)
            {
                // Null when the menu was opened over a control other than a grid.
                return contextMenu.SourceControl as VirtualTree;
            }
            return null;
        }

        //
        private void myContextMenu_Popup(object sender, EventArgs e)
        {
            VirtualTree tree = getSourceTree(sender);
            // The row items need exactly one selected row in the grid the menu was opened on.
            if ((tree != null) && (tree.SelectedItem != null) && (tree.SelectedItems.Count == 1))
            {
                menuItemSetFunction.Enabled = true;
                menuItemViewSource.Enabled = true;
                menuItemShowInFunctionView.Enabled = true;
                miCopyLeafFunc.Enabled = true;
                return;
            }
            // Otherwise every row item is greyed out; Copy Complete Information stays enabled.
            menuItemSetFunction.Enabled = false;
            menuItemViewSource.Enabled = false;
            menuItemShowInFunctionView.Enabled = false;
            miCopyLeafFunc.Enabled = false;
        }

        //
        private void miCustomizeParent_Click(object sender, EventArgs e)
        {
            // Opens the grid's own column customizing form.
            treeParents.ShowColumnCustomizeForm();
        }

        //
        private void miCusomizeThis_Click(object sender, EventArgs e)
        {
            treeFunction.ShowColumnCustomizeForm();
        }

        //
        private void miCustomizeChild_Click(object sender, EventArgs e)
        {
            treeChildren.ShowColumnCustomizeForm();
        }

        //
        private void miReset_Click(object sender, EventArgs e)
        {
            // Reloads all three grids, unlike the reset item in a grid's own menu, which reloads
            // only that grid.
            LoadUISettings(MainForm.DefaultConfigDir);
        }

        //
        private void myResetToDefault_Click(object sender, EventArgs e)
        {
            // Only a click on the Reset to Defaults item of one of the three tables is handled.
            // Any other sender returns without a change.
            VirtualTree tree = sender == treeChildren.ContextMenuResetToDefaults ? treeChildren
                : sender == treeParents.ContextMenuResetToDefaults ? treeParents
                : sender == treeFunction.ContextMenuResetToDefaults ? treeFunction
                : null;
            if (tree == null)
                return;

            try
            {
                // All three paths are built from the default folder, though only the clicked
                // grid's file is loaded.
                string strTreeParents = Path.Combine(MainForm.DefaultConfigDir, 
                    CALLER_CALLEE_TREE_PARENTS + ".config");
                string strTreeMyself = Path.Combine(MainForm.DefaultConfigDir, 
                    CALLER_CALLEE_TREE_FOR_SELF + ".config");
                string strTreeChildren = Path.Combine(MainForm.DefaultConfigDir, 
                    CALLER_CALLEE_TREE_CHILDREN + ".config");

                // Loads only the clicked grid's layout through MainForm.LoadVirtualTreeXml.
                if (tree == this.treeChildren)
                    MainForm.LoadVirtualTreeXml(tree, strTreeChildren);
                else if (tree == this.treeParents)
                    MainForm.LoadVirtualTreeXml(tree, strTreeParents);
                else if (tree == this.treeFunction)
                    MainForm.LoadVirtualTreeXml(tree, strTreeMyself);
            }
            catch (Exception ex)
            {
                MainForm.ReportException(ex);
            }
        }


        // menu 'View'
        private void menuItem2_Popup(object sender, System.EventArgs e)
        {
            // Forwards the merged View menu's popup to subscribers, if any.
            if (ViewPopup != null)
            {
                ViewPopup(sender, e);
            }
        }

        //
        private void treeParents_Click(object sender, EventArgs e)
        {
        }

        #endregion
        #endregion

        #region Fields

        /// <summary>
        /// Sort comparers for the caller and callee rows; SetSortColumn sets their column and
        /// direction, and CleanUp replaces them.
        /// </summary>
        private RowsSortComparer parentsComparer = new RowsSortComparer();
        private RowsSortComparer childrenComparer = new RowsSortComparer();

        /// <summary>
        /// Scale factor passed to TraceView.SetCallNodeCell for time values; ProcessUnitChange sets
        /// it to the chosen unit, or to 0.0 when no unit name is given.
        /// </summary>
        private double unit = 0.001;

        LoadProgressHandler loadProgress;
        WasCanceledHandler canceled;
        /// <summary>
        /// Thread whose records the function editor searches; set by the thread editor, from the
        /// shown record, or back after a failed thread change.
        /// </summary>
        int selectedThreadIdx;
        /// <summary>
        /// The shown function; every GetChildren handler reads it, and it is null until a function
        /// is shown or after CleanUp.
        /// </summary>
        IDisplayable functionRecord;
        /// <summary>
        /// Receives every shown record; CleanUp starts a new one.
        /// </summary>
        RuntimeProfileCollection runtimeProfileCollection = new RuntimeProfileCollection();
        DataTable childrenDataSource;
        DataTable parentsDataSource;
        /// <summary>
        /// Index of the current output's records, looked up under "thread_function" keys; null
        /// before SetOutputData and after CleanUp.
        /// </summary>
        RecordIndex recordIndex;
        /// <summary>
        /// Grid that last got focus, used by Copy Complete Information and as the fallback in
        /// GetSelectedRecord.
        /// </summary>
        object lastFocusedTreeOnContext;

        private System.ComponentModel.IContainer components;
        private CallHistoryTree treeFunction;
        private CallHistoryTree treeParents;
        private CallHistoryTree treeChildren;
        private Column columnFunctionNameOfParent;
        private Column columnNumberOfCallsOfParent;
        private Column columnSumTotalTimeOfParent;
        private Column columnSumOwnTimeOfParent;
        private Column columnMinTotalTimeOfParent;
        private Column columnMaxTotalTimeOfParent;
        private Column columnAvgTotalTimeOfParent;
        private Column columnMinOwnTimeOfParent;
        private Column columnMaxOwnTimeOfParent;
        private Column columnAvgOwnTimeOfParent;
        private Column columnFunctionNameOfChild;
        private Column columnNumberOfCallsOfChild;
        private Column columnSumTotalTimeOfChild;
        private Column columnSumOwnTimeOfChild;
        private Column columnMinTotalTimeOfChild;
        private Column columnMaxTotalTimeOfChild;
        private Column columnAvgTotalTimeOfChild;
        private Column columnMinOwnTimeOfChild;
        private Column columnMaxOwnTimeOfChild;
        private Column columnAvgOwnTimeOfChild;
        private Column columnFunctionNameOfSelf;
        private Column columnNumberOfCallsOfSelf;
        private Column columnSumOwnTime;
        private Column columnMinTotalTimeOfSelf;
        private Column columnAvgTotalTimeOfSelf;
        private Column columnMaxTotalTimeOfSelf;
        private Column columnMinOwnTimeOfSelf;
        private Column columnMaxOwnTimeOfSelf;
        private Column columnAvgOwnTimeOfSelf;
        private Column columnSumTotalTime;
        private ContextMenu myContextMenu;
        private MenuItem menuItemSpacer2;
        private MenuItem menuItemShowInFunctionView;
        private MenuItem menuItemSpacer0;
        private MenuItem miCopyLeafFunc;
        private Column columnThread;
        private MenuItem menuItemSetFunction;
        private MenuItem menuItemSpacer1;
        private MenuItem menuItemViewSource;
        private MainMenu mainMenu1;
        private MenuItem menuItem2;
        private MenuItem menuItemCallerCallee;
        private MenuItem miCustomizeParent;
        private MenuItem miCustomizeThis;
        private MenuItem miCustomizeChild;
        private MenuItem menuItem3;
        /// <summary>
        /// One editor serves both the thread and the function column of the function grid.
        /// </summary>
        private CellEditor threadSelector;
        private Infralution.Controls.UniversalEditBox threadEditBox;
        private MenuItem miCopy;
        private MenuItem menuItem5;
        private MenuItem miCopyAll;
        private MenuItem miReset;

        #endregion
    }
}
