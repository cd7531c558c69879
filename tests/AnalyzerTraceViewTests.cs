/*
 * Drives the analyzer's main window through its Trace and Call Stacks views and checks the grids'
 * cells, selection, captions and menus against the known test trace. The constructor sets up a
 * throwaway config home and the static AppContext values, and only then creates and shows the
 * form. It then activates both views and reads their private views and grids by field name. Each
 * test reaches the views' commands through small helpers that click an item or button, select
 * rows, call a cell-edit handler or read the clipboard. Dispose undoes the shared state in
 * reverse: it closes the progress window, disposes the form, clears AppContext and restores the
 * environment variable. xUnit makes a new instance for every test, and tests in the "Analyzer"
 * collection do not run in parallel with each other, which matters because AppContext, the model
 * roots and the clipboard are shared.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Ui;
using CallTracing;
using CallTreeModel;
using Infralution.Controls.VirtualTree;
using velnotec.SpeedTrace.TraceAnalyzer;
using Xunit;
using static AnalyzerTestData;
using static TestWindows;
using AppContext = App.Ui.AppContext;

// The analyzer's (012) Trace and Call Stacks views on the test trace output of AnalyzerTestData,
// opened by the analyzer's own start (AppContext.FileName, MainForm's Load), and their commands.
// Times show in ms (16 ticks = 1 ms).
[Collection("Analyzer")]
public class AnalyzerTraceViewTests : IDisposable
{
    /// <summary>
    /// Serves both as the folder the trace output is written to and as the config home, so Dispose
    /// removes everything with one recursive delete.
    /// </summary>
    readonly string folder = AnalyzerTestData.TempFolder();
    /// <summary>
    /// Saved before the constructor overwrites it. It may be null when the variable was unset, and
    /// setting null in Dispose then removes the variable again.
    /// </summary>
    readonly string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    readonly MainForm form;
    readonly TraceView trace;
    readonly CallTreeView stacks;
    readonly CallHistoryTree traceTree;
    readonly CallHistoryTree stackTree;

    /// <summary>
    /// The environment variable, the copied config and the AppContext values are all set before
    /// CreateMainForm, since the form's start reads them.
    /// </summary>
    public AnalyzerTraceViewTests()
    {
        // the settings of an earlier start: copies of the shipped defaults
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        // Directory.CreateDirectory also creates every missing parent folder under the temporary
        // folder.
        string config = Path.Combine(folder, "SpeedTrace/Config/TraceAnalyzer/UIConfig");
        Directory.CreateDirectory(config);
        // Defaults are taken from the folder beside the assembly that holds MainForm. File.Copy
        // does not overwrite, so the config folder must still be empty here.
        foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "Config/TraceAnalyzer/UIConfig/Defaults")))
            File.Copy(file, Path.Combine(config, Path.GetFileName(file)));
        AppContext.GetTrace = true;
        AppContext.GetSource = false;
        // The returned path of the written output becomes the file the analyzer opens at its
        // start.
        AppContext.FileName = AnalyzerTestData.Write(folder);
        form = FormRegistry.CreateMainForm();
        AppContext.FormMain = form;
        form.Show();
        // Pumps the message queue so the form's Load and pending layout run before any view is
        // read.
        Application.DoEvents();
        // The views are read by the names of the form's fields, not found through the UI.
        trace = Field<TraceView>(form, "traceView");
        stacks = Field<CallTreeView>(form, "callTreeView");
        // their tabs are chosen, as a user does
        trace.Activate();
        // Stacks is activated last, so the Call Stacks tab is the active one when a test starts.
        stacks.Activate();
        // Lets the activation messages run before the grids inside both views are read.
        Application.DoEvents();
        traceTree = Field<CallHistoryTree>(trace, "traceTree");
        stackTree = Field<CallHistoryTree>(stacks, "myCallTree");
    }

    /// <summary>
    /// Called by xUnit after each test, on a fresh instance.
    /// </summary>
    public void Dispose()
    {
        // Finishes pending messages from the test's last action before anything is torn down.
        Application.DoEvents();
        // the main window's progress window is a window of its own
        Form progress = Field<Form>(typeof(MainForm), "progressForm");
        // Control.Invoke throws when no handle exists, so a progress window that was never shown
        // is skipped. Invoke runs Close on the thread that owns the window.
        if (progress != null && progress.IsHandleCreated)
            progress.Invoke(new MethodInvoker(progress.Close));
        form.Dispose();
        AppContext.FormMain = null;
        AppContext.FileName = null;
        // Restored before the folder is deleted, so no later test points its config at a removed
        // folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
        Directory.Delete(folder, true);
    }

    // the item of the main window's menu by the texts of its path, null if there is none
    static MenuItem MenuOf(Form form, params string[] path)
    {
        Menu menu = form.Menu;
        foreach (string text in path)
            menu = menu?.MenuItems.Cast<MenuItem>().FirstOrDefault(i => i.Text == text);
        return (MenuItem)menu;
    }

    // clicks a menu item or button of a view
    static void Click(object view, string name)
    {
        // The field must be a MenuItem or a Button; anything else fails the cast to Button.
        object item = Field<object>(view, name);
        if (item is MenuItem)
            ((MenuItem)item).PerformClick();
        else
        {
            // a button is clicked on the view shown
            ((WeifenLuo.WinFormsUI.DockContent)view).Activate();
            Application.DoEvents();
            ((Button)item).PerformClick();
        }
        // Pumped after the click so handlers that post work finish before the test asserts.
        Application.DoEvents();
    }

    // selects rows as a click and control-clicks do
    static void Select(VirtualTree tree, params Row[] rows)
    {
        // SelectByUser is a non-public method of VirtualTree, found by name. Its second argument
        // holds the modifier keys of the click.
        MethodInfo select = typeof(VirtualTree).GetMethod("SelectByUser", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < rows.Length; i++)
        {
            // Makes the row shown, expanding its parents, before it is selected.
            rows[i].EnsureVisible();
            // The first row is picked as a plain click, which replaces the selection. Every later
            // row is picked with Control, which adds it, so Select(tree, a, b) leaves both a and b
            // selected.
            select.Invoke(tree, new object[] { rows[i], i == 0 ? System.Windows.Forms.Keys.None : System.Windows.Forms.Keys.Control });
        }
    }

    /// <summary>
    /// Calls the view's own non-public cell-edit handler, as the grid would, with the grid as
    /// sender. The row index counts only the root's children, and the value passes as given, such
    /// as true for a check column or ";3" for a range.
    /// </summary>
    static void Edit(VirtualTree grid, object view, string handler, int row, string column, object value)
    {
        Column edited = Col(grid, column);
        view.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { grid, new SetCellValueEventArgs(grid.RootRow.ChildRowByIndex(row), edited, value) });
    }

    static string Copied(object view, string item)
    {
        // Cleared first so a command that copies nothing returns an empty string rather than text
        // left over from an earlier copy.
        Clipboard.Clear();
        Click(view, item);
        return Clipboard.GetText();
    }

    // the row of the children's indexes from the top: in the Trace view [0] is Main on thread 1
    // with Work 5 and Work 6, [1] Main on thread 2 with Fib 3, which calls Fib 4
    static Row RowAt(VirtualTree tree, params int[] indexes)
    {
        // With no indexes the root row itself is returned. Each index steps into that child, so
        // RowAt(traceTree, 1, 0) is Fib 3.
        Row row = tree.RootRow;
        foreach (int index in indexes)
            row = row.ChildRowByIndex(index);
        return row;
    }

    [Fact]
    public void Open_TraceAndCallStacksShowTheModelsCalls()
    {
        // Both trees are bound to the static model roots, not to copies.
        Assert.Same(CallTreeNode.Root, traceTree.DataSource);
        Assert.Equal(CallTreeNode.Root.VisibleChildren.ToArray(), new ArrayList(traceTree.RootRow.ChildItems).ToArray());
        Row work = RowAt(traceTree, 0, 0);
        Assert.Equal(((CallTreeNode)RowAt(traceTree, 0).Item).VisibleChildren[0], work.Item);
        Assert.Equal("TestApp.Program.Work(int)", Cell(traceTree, work, "Function"));
        Assert.Equal("5", Cell(traceTree, work, "ID"));
        Assert.Equal("10:00:00.0100000", Cell(traceTree, work, "AbsoluteTime"));
        Assert.Equal("1", Cell(traceTree, work, "Thread"));
        Assert.Equal("5", Cell(traceTree, work, "FunctionArguments"));
        Assert.Equal("{42}", Cell(traceTree, work, "FunctionReturnValue"));
        Assert.Equal("20.00", Cell(traceTree, work, "Total"));
        // 70.00 is Main's 100 ms less its Work calls of 20 and 10 ms. The filter test shows the
        // same 100.00 once both are hidden.
        Assert.Equal("70.00", Cell(traceTree, RowAt(traceTree, 0), "Own"));
        Assert.Equal("2", Cell(traceTree, RowAt(traceTree, 0), "CallsInBranch"));
        Assert.Equal("Total Time [ms]", Col(traceTree, "Total").Caption);

        Assert.Same(CallNode.Root, stackTree.DataSource);
        // The stack tree merges the two Work calls under thread 1's Main into one row.
        Row stack = RowAt(stackTree, 0, 0);
        CallNode node = (CallNode)stack.Item;
        Assert.Same(((CallTreeNode)work.Item).CallTreeNodeLink, node);
        Assert.Equal("TestApp.Program.Work(int)", Cell(stackTree, stack, "columnFunctionName"));
        Assert.Equal(node.Data.Calls.ToString(), Cell(stackTree, stack, "columnNumberOfCalls"));
        Assert.Equal("2", Cell(stackTree, stack, "columnNumberOfCalls"));
        Assert.Equal("30.00", Cell(stackTree, stack, "columnSumTotalTime"));
        Assert.Equal("10.00", Cell(stackTree, stack, "columnMinTotalTime"));
        Assert.Equal("20.00", Cell(stackTree, stack, "columnMaxTotalTime"));
        // The average is the sum over the calls, 30 / 2 = 15.
        Assert.Equal("15.00", Cell(stackTree, stack, "columnAvgTotalTime"));
        Assert.Equal("SUM Total Time [ms]", Col(stackTree, "columnSumTotalTime").Caption);
    }

    [Fact]
    public void Find_MarksFirstNextPreviousAndAllMatchesAndKeepsTheSearchStrings()
    {
        IMarkNavigator navigator = trace;
        navigator.StoreRecentSettings(new ArrayList { "work" });
        // The flags go by what the asserts show. With the first flag, "work" and "*FIB*" stop
        // matching, so case counts. With the second, a bare "Work" fails while "*fib*" matches, so
        // the string must cover the whole name with wildcards. With the third, the search stays in
        // the selected branch.
        Assert.True(navigator.MarkFirst("work", false, false, false));
        Assert.Equal(5, ((CallTreeNode)traceTree.SelectedItem).NodeId);
        Assert.True(navigator.MarkNext("work", false, false, false));
        Assert.Equal(6, ((CallTreeNode)traceTree.SelectedItem).NodeId);
        Assert.False(navigator.MarkNext("work", false, false, false));
        Assert.True(navigator.MarkPrevious("work", false, false, false));
        Assert.Equal(5, ((CallTreeNode)traceTree.SelectedItem).NodeId);
        Assert.False(navigator.MarkFirst("work", true, false, false));
        Assert.False(navigator.MarkFirst("Work", false, true, false));
        // within the selected branch only
        traceTree.SelectedRow = RowAt(traceTree, 1);
        // From thread 2's Main nothing matches, because both Work calls sit under thread 1.
        Assert.False(navigator.MarkFirst("*Work*", false, true, true));
        Assert.True(navigator.MarkAll("Work", true, false, false));
        Assert.True(((CallTreeNode)RowAt(traceTree, 0, 0).Item).IsBookMarked && ((CallTreeNode)RowAt(traceTree, 0, 1).Item).IsBookMarked);
        // the search strings are kept in the settings and read at the next start
        trace.RecentSearchStrings = null;
        trace.LoadUISettings(MainForm.ConfigDir);
        Assert.Equal(new object[] { "work" }, trace.RecentSearchStrings.ToArray());
        // the Find dialog tells when the string is not found (an empty one as a whole word), else
        // it marks the first match and closes
        Form dialog = (Form)Activator.CreateInstance(typeof(MainForm).Assembly.GetType("App.Ui.FindDialog"), trace);
        dialog.GetType().GetProperty("ItemList").SetValue(dialog, trace.RecentSearchStrings);
        dialog.Show();
        Field<CheckBox>(dialog, "checkBoxUseWholeWorld").Checked = true;
        // TestWindows.MessageOf returns the text of the message box raised while the action runs.
        Assert.Equal("Search string not found", TestWindows.MessageOf(() => Field<Button>(dialog, "buttonOK").PerformClick()));
        Field<CheckBox>(dialog, "checkBoxUseWholeWorld").Checked = false;
        Field<Button>(dialog, "buttonOK").PerformClick();
        Assert.True(dialog.IsDisposed);
        // NodeId 1 is the first call of the trace, the first match for the empty string.
        Assert.Equal(1, ((CallTreeNode)traceTree.SelectedItem).NodeId);

        navigator = stacks;
        Assert.True(navigator.MarkFirst("*fib*", false, true, false));
        // Fib under thread 2's Main comes first, then the Fib it calls, one level deeper.
        Assert.Same(RowAt(stackTree, 1, 0).Item, stackTree.SelectedItem);
        Assert.True(navigator.MarkNext("*fib*", false, true, false));
        Assert.Same(RowAt(stackTree, 1, 0, 0).Item, stackTree.SelectedItem);
        Assert.True(navigator.MarkPrevious("*fib*", false, true, false));
        Assert.Same(RowAt(stackTree, 1, 0).Item, stackTree.SelectedItem);
        Assert.False(navigator.MarkFirst("*FIB*", true, true, false));
        // Without case, "main" marks both top-level Main rows.
        Assert.True(navigator.MarkAll("main", false, false, false));
        Assert.True(((CallNode)RowAt(stackTree, 0).Item).IsBookMarked && ((CallNode)RowAt(stackTree, 1).Item).IsBookMarked);
    }

    [Fact]
    public void Filters_RowsAreAddedMovedRemovedAppliedSavedAndLoaded()
    {
        CallHistoryTree grid = Field<CallHistoryTree>(trace, "filterGrid");
        // Two empty filter rows are added, then filled through the edit handler.
        Click(trace, "addFilterButton");
        Click(trace, "addFilterButton");
        Edit(grid, trace, "FilterGrid_SetCellValue", 0, "filterFunctionPattern", "*Work*");
        Edit(grid, trace, "FilterGrid_SetCellValue", 0, "Included", true);
        // An empty minimum is allowed, so ";3" is read as at most 3.
        Edit(grid, trace, "FilterGrid_SetCellValue", 1, "filterCallNumber", ";3");
        // a range that is not "[min];[max]" is refused with the model's message
        Assert.Equal("Range: [min];[max]", TestWindows.MessageOf(() => Edit(grid, trace, "FilterGrid_SetCellValue", 1, "filterCallNumber", "3")));
        // The refused edit leaves the cell's earlier value in place.
        Assert.Equal(";3", Cell(grid, RowAt(grid, 1), "filterCallNumber"));
        // the first row moves down, then up again
        grid.SelectedRow = RowAt(grid, 0);
        Click(trace, "filterDownButton");
        Assert.Equal("*Work*", Cell(grid, RowAt(grid, 1), "filterFunctionPattern"));
        // Priority follows the row's position, so the moved row now shows 2.
        Assert.Equal("2", Cell(grid, RowAt(grid, 1), "Priority"));
        Click(trace, "filterUpButton");
        Assert.Equal("*Work*", Cell(grid, RowAt(grid, 0), "filterFunctionPattern"));
        // Included hides the matching calls (013's IncludeMatches)
        Click(trace, "applyFilterButton");
        // With both Work calls hidden, Main has no children left and their 30 ms become part of
        // its own time, 70 + 30 = 100.
        Assert.Equal(0, RowAt(traceTree, 0).NumChildren);
        Assert.Equal("100.00", Cell(traceTree, RowAt(traceTree, 0), "Own"));
        string file = Path.Combine(folder, "trace-filter.xml");
        // SaveFilter and LoadFilter are non-public and take a file path.
        trace.GetType().GetMethod("SaveFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(trace, new object[] { file });
        grid.SelectedRow = RowAt(grid, 1);
        Click(trace, "removeFilterButton");
        Assert.Equal(1, grid.RootRow.NumChildren);
        trace.GetType().GetMethod("LoadFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(trace, new object[] { file });
        // After removing a row, one is left. Loading then shows two, not three, so loading
        // replaces the grid's rows instead of adding to them.
        Assert.Equal(2, grid.RootRow.NumChildren);
        Assert.Equal("True", Cell(grid, RowAt(grid, 0), "Included"));
        Assert.Equal(";3", Cell(grid, RowAt(grid, 1), "filterCallNumber"));

        grid = Field<CallHistoryTree>(stacks, "myFilter");
        Click(stacks, "themedButtonAddFilter");
        Edit(grid, stacks, "this_SetCellValue", 0, "columnFilterFunction", "*Fib*");
        Edit(grid, stacks, "this_SetCellValue", 0, "columnFilterIncluded", true);
        // Fib's sum is 14 ms, within ";20", so it matches and is hidden from thread 2's Main.
        Edit(grid, stacks, "this_SetCellValue", 0, "columnFilterSumTotalTime", ";20");
        Assert.Equal(";20", Cell(grid, RowAt(grid, 0), "columnFilterSumTotalTime"));
        Click(stacks, "themedButtonApplyFilter");
        Assert.Equal(0, RowAt(stackTree, 1).NumChildren);
        file = Path.Combine(folder, "profile-filter.xml");
        stacks.GetType().GetMethod("SaveFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stacks, new object[] { file });
        grid.SelectedRow = RowAt(grid, 0);
        Click(stacks, "themedButtonRemoveFilter");
        Assert.Equal(0, grid.RootRow.NumChildren);
        stacks.GetType().GetMethod("LoadFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stacks, new object[] { file });
        Assert.Equal("*Fib*", Cell(grid, RowAt(grid, 0), "columnFilterFunction"));
        Assert.Equal(";20", Cell(grid, RowAt(grid, 0), "columnFilterSumTotalTime"));
    }

    [Fact]
    public void Trace_BookmarksZeroPointTimeSpanFocusExpandLastCallAndTimeColumns()
    {
        Select(traceTree, RowAt(traceTree, 0, 1));
        Click(trace, "addBookmarkMenuItem");
        Select(traceTree, RowAt(traceTree, 1, 0));
        Click(trace, "addBookmarkMenuItem");
        // Only Work 6 of the two bookmarks lies in thread 1's branch.
        Assert.Equal("1", Cell(traceTree, RowAt(traceTree, 0), "BookMarksInBranch"));
        Click(trace, "nextBookmarkMenuItem");
        Assert.Equal(6, ((CallTreeNode)traceTree.SelectedItem).NodeId);
        Click(trace, "nextBookmarkMenuItem");
        // The bookmarks are visited in trace order: Work 6, then Fib 3.
        Assert.Equal(3, ((CallTreeNode)traceTree.SelectedItem).NodeId);
        Click(trace, "previousBookmarkMenuItem");
        Assert.Equal(6, ((CallTreeNode)traceTree.SelectedItem).NodeId);
        Click(trace, "clearBookmarksMenuItem");
        Assert.Equal("0", Cell(traceTree, RowAt(traceTree, 0), "BookMarksInBranch"));

        // zero point and time span
        Assert.Equal("40.00", Cell(traceTree, RowAt(traceTree, 0, 1), "RelativeTime"));
        Select(traceTree, RowAt(traceTree, 0, 0));
        Click(trace, "setZeroPointMenuItem");
        // Work 6 began 40 ms after the old zero point. With the zero point moved to Work 5, 10 ms
        // after it, this becomes 40 − 10 = 30.
        Assert.Equal("30.00", Cell(traceTree, RowAt(traceTree, 0, 1), "RelativeTime"));
        // Work 6 lasts 10 ms, so it ends at 30 + 10 = 40.
        Assert.Equal("40.00", Cell(traceTree, RowAt(traceTree, 0, 1), "RelativeEndTime"));
        Select(traceTree, RowAt(traceTree, 0, 0), RowAt(traceTree, 0, 1));
        // The span is the start-to-start distance, 40 − 10 = 30.
        Assert.Equal("Time span between call 5 and call 6: 30.00", TestWindows.MessageOf(() => Click(trace, "calculateTimeSpanMenuItem")));
        // with one call selected the span goes to the next call chosen
        Select(traceTree, RowAt(traceTree, 1));
        // With one call selected, the command waits for the next selection, and the message
        // appears on that selection instead of on the click.
        Click(trace, "calculateTimeSpanMenuItem");
        Assert.Equal("Time span between call 2 and call 5: 5.00", TestWindows.MessageOf(() => Select(traceTree, RowAt(traceTree, 0, 0))));

        // focus on a branch and leave it
        Select(traceTree, RowAt(traceTree, 1));
        Click(trace, "focusOnBranchMenuItem");
        Assert.Equal("Trace - TestApp.Program.Main()", trace.Text);
        // While focused, the branch's children become the top rows, so Fib 3 is row 0.
        Assert.Equal(3, ((CallTreeNode)RowAt(traceTree, 0).Item).NodeId);
        Click(trace, "leaveFocusMenuItem");
        Assert.Equal("Trace", trace.Text);
        Assert.Same(CallTreeNode.Root, traceTree.DataSource);

        // expand and collapse all, the last call of a branch
        Select(traceTree, RowAt(traceTree, 1));
        Click(trace, "expandAllMenuItem");
        Assert.True(RowAt(traceTree, 1, 0).Expanded);
        Click(trace, "collapseAllMenuItem");
        Assert.False(RowAt(traceTree, 1, 0).Expanded);
        Click(trace, "showLastCallMenuItem");
        // The last call of thread 2's Main is Fib 4, nested inside Fib 3.
        Assert.Equal(4, ((CallTreeNode)traceTree.SelectedItem).NodeId);

        // absolute/relative time, the function column's automatic shift
        Click(trace, "toggleTimeMenuItem");
        Assert.True(Col(traceTree, "RelativeTime").Active && !Col(traceTree, "AbsoluteTime").Active);
        Click(trace, "autoShiftMenuItem");
        // Turning on the automatic shift disables the manual shift level.
        Assert.True(traceTree.AllowAutoScrollMainColumn && !Field<NumericUpDown>(trace, "shiftLevelUpDown").Enabled);
    }

    [Fact]
    public void CallStacks_BookmarksFocusAndExpand()
    {
        Select(stackTree, RowAt(stackTree, 1, 0, 0));
        Click(stacks, "itemAddBookmark");
        Select(stackTree, RowAt(stackTree, 0, 0));
        Click(stacks, "itemAddBookmark");
        // HitCount of thread 2's Main counts the one bookmark below it.
        Assert.Equal(1u, ((CallNode)RowAt(stackTree, 1).Item).HitCount);
        Click(stacks, "itemNextBookmark");
        // From Work, the next bookmark is the nested Fib row.
        Assert.Same(RowAt(stackTree, 1, 0, 0).Item, stackTree.SelectedItem);
        Click(stacks, "itemPreviousBookmark");
        Assert.Same(RowAt(stackTree, 0, 0).Item, stackTree.SelectedItem);
        Click(stacks, "itemClearAllBookmarks");
        Assert.Equal(0u, ((CallNode)RowAt(stackTree, 1).Item).HitCount);

        Select(stackTree, RowAt(stackTree, 1));
        Click(stacks, "itemFocusOnBranch");
        Assert.Equal("Call Stacks - TestApp.Program.Main()", stacks.Text);
        // In focus, the first row is Fib, the child of the focused Main.
        Assert.Equal("TestApp.Program.Fib(int)", Cell(stackTree, RowAt(stackTree, 0), "columnFunctionName"));
        Click(stacks, "itemLeaveFocus");
        Assert.Same(CallNode.Root, stackTree.DataSource);
        Assert.Equal("Call Stacks", stacks.Text);

        Select(stackTree, RowAt(stackTree, 1));
        Click(stacks, "itemExpandAll");
        Assert.True(RowAt(stackTree, 1, 0).Expanded);
        Click(stacks, "itemCollapseAll");
        Assert.False(RowAt(stackTree, 1, 0).Expanded);
    }

    [Fact]
    public void Navigation_FromACallOrStackToTheOtherViews()
    {
        Select(traceTree, RowAt(traceTree, 0, 1));
        Click(trace, "showInCallStackViewMenuItem");
        // The stack tree selects the merged stack node linked from the trace call.
        Assert.Same(((CallTreeNode)RowAt(traceTree, 0, 1).Item).CallTreeNodeLink, stackTree.SelectedItem);
        Click(trace, "viewCallHistoryMenuItem");
        // The history lists both calls of Work.
        Assert.Equal(2, ((IList)Field<CallHistoryTree>(Field<CallHistoryView>(form, "callHistoryView"), "myTree").DataSource).Count);
        Click(trace, "showInFunctionViewMenuItem");
        Assert.Equal(AnalyzerTestData.Work, ((CallNode)Field<CallHistoryTree>(Field<FunctionView>(form, "functionView"), "myFunctionTree").SelectedItem).Data.FunctionId);

        Select(stackTree, RowAt(stackTree, 1, 0));
        Click(stacks, "itemViewCallStackHistory");
        // Fib under thread 2's Main was called once, so its stack history has one entry.
        Assert.Equal(1, ((IList)Field<CallHistoryTree>(Field<CallstackHistoryView>(form, "callstackHistoryView"), "myTree").DataSource).Count);
        Click(stacks, "itemShowInFunctionView");
        Assert.Equal(AnalyzerTestData.Fib, ((CallNode)Field<CallHistoryTree>(Field<FunctionView>(form, "functionView"), "myFunctionTree").SelectedItem).Data.FunctionId);
    }

    [Fact]
    public void Copy_TheSelectedCallsAndStacksAsText()
    {
        Select(traceTree, RowAt(traceTree, 0, 0));
        Assert.Equal("TestApp.Program.Work(int)", Copied(trace, "copyFunctionMenuItem"));
        // Carriage returns are dropped so the comparison does not depend on line endings. The
        // stack lists the innermost call first.
        Assert.Equal("TestApp.Program.Work(int)\nTestApp.Program.Main()\n", Copied(trace, "copyCallStackMenuItem").Replace("\r", ""));
        Assert.Equal("Function Arguments\t5", Copied(trace, "copyArgumentsMenuItem").Trim());
        Assert.Equal("Function Return Value\t{42}", Copied(trace, "copyReturnValueMenuItem").Trim());
        Assert.Equal("TestApp.Program.Work(int)", Copied(trace, "copyHighlightedMenuItem").Trim());
        Assert.Equal("10:00:00.0100000\t1\tTestApp.Program.Work(int)\t5\t20.00", Copied(trace, "copyValueMenuItem").Trim());
        Assert.Contains("Function\tTestApp.Program.Work(int)", Copied(trace, "copyCompleteMenuItem"));
        Select(traceTree, RowAt(traceTree, 0), RowAt(traceTree, 0, 0));
        // With Main and Work both selected, the pattern lists them outermost first.
        Assert.Equal("*{TestApp.Program.Main()}{TestApp.Program.Work(int)}", Copied(trace, "copyCallStackPatternMenuItem"));

        Select(stackTree, RowAt(stackTree, 1), RowAt(stackTree, 1, 0));
        string table = Copied(stacks, "itemCopyCompleteInformation").Replace("\r", "");
        string[] lines = table.Split('\n');
        Assert.StartsWith("Thread\tFunction\t# of Calls\tSUM Total Time [ms]", lines[0]);
        Assert.StartsWith("2\tTestApp.Program.Fib(int)\t1\t14.00", lines[2]);
        Assert.Equal("*{TestApp.Program.Main()}{TestApp.Program.Fib(int)}", Copied(stacks, "itemCopyCallStackPattern"));
    }

    [Fact]
    public void Columns_UnitsSortingCustomizeAndReset()
    {
        trace.ProcessUnitChange(1, "s");
        Assert.Equal("Total Time [s]", Col(traceTree, "Total").Caption);
        // In seconds, Work's 20 ms shows as 0.02.
        Assert.Equal("0.02", Cell(traceTree, RowAt(traceTree, 0, 0), "Total"));
        stacks.ProcessUnitChange(0, "");
        Assert.Equal("SUM Total Time", Col(stackTree, "columnSumTotalTime").Caption);
        // With an empty unit, the caption loses its brackets and each cell carries the unit
        // instead.
        Assert.Equal("30.00 ms", Cell(stackTree, RowAt(stackTree, 0, 0), "columnSumTotalTime"));

        // the View menu's Show Namespaces and Show Signatures
        form.ShowNamespaces = false;
        Assert.Equal("Program.Work(int)", Cell(traceTree, RowAt(traceTree, 0, 0), "Function"));
        form.ShowSignatures = false;
        // With signatures off, "TestApp.Program.Main()" loses both its namespace and its
        // parentheses.
        Assert.Equal("Program.Main", Cell(stackTree, RowAt(stackTree, 0), "columnFunctionName"));
        // Percentage: the times as parts of the trace's 100 ms; Show Module Paths: the module after the name
        Click(form, "MenuDisplayPercent");
        Assert.Equal("Total Time [%]", Col(traceTree, "Total").Caption);
        // 20 ms of the trace's 100 ms gives 20.00 %.
        Assert.Equal("20.00", Cell(traceTree, RowAt(traceTree, 0, 0), "Total"));
        Click(form, "MenuNsdmShowMode");
        // The module path is added in brackets after the name, here the test assembly's location.
        // Signatures stay off.
        Assert.Equal("Program.Work [" + typeof(AnalyzerTestData).Assembly.Location + "]", Cell(traceTree, RowAt(traceTree, 0, 0), "Function"));
        Assert.Equal("Program.Main", Cell(stackTree, RowAt(stackTree, 0), "columnFunctionName"));

        // sorting: the Trace view only when allowed (in the main window's menu while the view is
        // the active one), by the clicked column
        trace.Activate();
        Application.DoEvents();
        // The Tools menu exists only while the Trace view is active, so the view is activated
        // first.
        MenuItem allowSorting = MenuOf(form, "&Tools", "&Options", "Allow Data &Sorting");
        allowSorting.PerformClick();
        Assert.True(allowSorting.Checked);
        Assert.True(Col(traceTree, "Total").Sortable);
        Column total = Col(traceTree, "Total");
        total.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
        traceTree.SortColumn = total;
        // Ascending by total time, thread 2's Main, NodeId 2, comes before thread 1's Main with
        // its 100 ms.
        Assert.Equal(2, ((CallTreeNode)RowAt(traceTree, 0).Item).NodeId);
        Column sum = Col(stackTree, "columnSumTotalTime");
        sum.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
        stackTree.SortColumn = sum;
        Assert.Equal(2u, ((CallNode)RowAt(stackTree, 0).Item).Data.ThreadKey);
        // the sort holds when an output is opened again
        Assert.Equal(0, AppContext.Run(new string[] { AppContext.FileName }, false));
        Assert.Equal(2u, ((CallNode)RowAt(stackTree, 0).Item).Data.ThreadKey);

        // customize, then back to the default layout
        Click(trace, "customizeDataColumnsMenuItem");
        // The customize command opens the column form as a window of its own.
        Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is ColumnCustomizeForm);
        Col(traceTree, "ID").Active = true;
        trace.Activate();
        Application.DoEvents();
        MenuOf(form, "&View", "&Trace", "&Reset to Default Layout").PerformClick();
        // The reset returns the ID column to its default inactive state.
        Assert.False(Col(traceTree, "ID").Active);
        Col(stackTree, "columnModulePath").Active = true;
        Click(stacks, "itemResetToDefaults");
        Assert.False(Col(stackTree, "columnModulePath").Active);

        // another active view: its own items in the menu, the Trace view's gone
        Field<FunctionView>(form, "functionView").Activate();
        Application.DoEvents();
        // With the Function view active, Tools and the Trace submenu are gone and the Function
        // view's own items appear.
        Assert.Null(MenuOf(form, "&Tools"));
        Assert.Null(MenuOf(form, "&View", "&Trace"));
        Assert.NotNull(MenuOf(form, "&View", "&Functions", "&Reset to Default Settings"));
        Assert.NotNull(MenuOf(form, "&View", "Show &Trace"));
    }
}
