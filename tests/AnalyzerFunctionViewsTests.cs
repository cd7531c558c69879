/*
 * Drives the analyzer's Functions, Caller/Callee, Call History and Call Stack History views
 * through the real main window. Each test goes through Run, which writes the shared trace into a
 * new temporary folder and opens the window on it. Run then reads the four views from the form's
 * private fields and sets them to milliseconds before the test body runs. Handlers are invoked by
 * name through Call, and rows are found by their item through RowOf or FunctionRow. Every
 * assertion reads a cell's display text. The folder is deleted after OnWindow has closed the form,
 * even when an assertion fails.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App.Ui;
using CallTracing;
using Infralution.Controls.VirtualTree;
using velnotec.SpeedTrace.TraceAnalyzer;
using Xunit;
using static AnalyzerTestData;
using static TestWindows;
using AppContext = App.Ui.AppContext;

// The analyzer's (012) Functions, Caller/Callee, Call History and Call Stack History views on the
// test trace output of AnalyzerTestData, opened by the analyzer's own start (AppContext.FileName,
// MainForm's Load), and their commands. Times show in ms (16 ticks = 1 ms).
[Collection("Analyzer")]
public class AnalyzerFunctionViewsTests
{
    /// <summary>
    /// Holds the trace files and is also the settings home passed to OnWindow, so filters and
    /// layouts saved in one test never reach another.
    /// </summary>
    string folder;
    /// <summary>
    /// The form and the four views are set by Run on the window's thread before each body runs, and
    /// they are read from the form's private fields.
    /// </summary>
    MainForm form;
    FunctionView functions;
    CallerCalleeView callerCallee;
    CallHistoryView callHistory;
    CallstackHistoryView callstackHistory;

    // opens the test output as the analyzer starts with a file and runs the body on its window
    void Run(Action body)
    {
        folder = AnalyzerTestData.TempFolder();
        try
        {
            // The same folder serves as trace location and settings home. The lambda runs on the
            // window's own thread, and OnWindow closes the form after it returns or throws.
            AnalyzerTestData.OnWindow(AnalyzerTestData.Write(folder), folder, opened =>
            {
                form = opened;
                AppContext.GetSource = false;
                // The progress windows are closed before any test touches the clipboard or timers;
                // EndProgressWindows gives the reason.
                AnalyzerTestData.EndProgressWindows();
                functions = Field<FunctionView>(form, "functionView");
                callerCallee = Field<CallerCalleeView>(form, "callerCalleeView");
                callHistory = Field<CallHistoryView>(form, "callHistoryView");
                callstackHistory = Field<CallstackHistoryView>(form, "callstackHistoryView");
                // Factor 0.001 with unit "ms" makes Work's 30 ms sum show as "30.00" under "SUM
                // Total Time [ms]". The columns test switches to factor 1 and "s", and the same
                // sum then shows as 0.03.
                foreach (IMainView view in new IMainView[] { functions, callerCallee, callHistory, callstackHistory })
                    view.ProcessUnitChange(0.001, "ms");
                body();
                // Lets window messages queued by the body run before OnWindow closes the form.
                Application.DoEvents();
            });
        }
        finally
        {
            // Deletes the trace, its raw data, any saved filter and the settings. It runs even
            // when opening the window or an assertion throws.
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Finds an instance method by name, public or not, and invokes it. A name that does not exist
    /// makes GetMethod return null, and the call then throws NullReferenceException. An overloaded
    /// name throws AmbiguousMatchException. Exceptions from the method itself arrive wrapped in
    /// TargetInvocationException.
    /// </summary>
    static object Call(object owner, string name, params object[] arguments)
    {
        return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, arguments);
    }

    /// <summary>
    /// The path holds only the item itself, so only top-level rows are found. A child row must be
    /// reached through ChildRowByIndex.
    /// </summary>
    static Row RowOf(VirtualTree tree, object item)
    {
        return tree.FindRow(new object[] { item });
    }

    /// <summary>
    /// Collects one column's display text for every top-level item, in the order the root row lists
    /// them. The sorting test expects that order to follow the sort column.
    /// </summary>
    static ArrayList Texts(VirtualTree tree, string column)
    {
        ArrayList texts = new ArrayList();
        foreach (object item in tree.RootRow.ChildItems)
            texts.Add(Cell(tree, RowOf(tree, item), column));
        return texts;
    }

    CallHistoryTree Tree(object view, string name)
    {
        return Field<CallHistoryTree>(view, name);
    }

    /// <summary>
    /// Returns the first top-level node of the Functions list with this function id. It returns
    /// null when a filter has removed the row. Main has one row for thread 1 and one for thread 2,
    /// so for Main only the first is returned.
    /// </summary>
    CallNode FunctionRow(uint function)
    {
        foreach (CallNode node in Tree(functions, "myFunctionTree").RootRow.ChildItems)
            if (node.Data.FunctionId == function)
                return node;
        return null;
    }

    [Fact]
    public void Open_FunctionsShowOneRowPerThreadAndFunctionWithTheModelsSums()
    {
        Run(() =>
        {
            CallHistoryTree tree = Tree(functions, "myFunctionTree");
            C.TraceDataSet model = Field<C.TraceDataSet>(functions, "m_oTraceFile");
            // There is one row per thread and function pair: Main on threads 1 and 2, Work on
            // thread 1 and Fib on thread 2.
            Assert.Equal(model.FunctionList().Count, tree.RootRow.ChildItems.Count);
            Assert.Equal(4, tree.RootRow.ChildItems.Count);
            foreach (CallNode node in tree.RootRow.ChildItems)
            {
                Row row = RowOf(tree, node);
                Assert.Equal(node.Name, Cell(tree, row, "columnFunctionName"));
                Assert.Equal(node.Data.Calls.ToString(), Cell(tree, row, "columnNumberOfCalls"));
                Assert.Equal(node.Data.ThreadKey.ToString(), Cell(tree, row, "columnThread"));
            }
            // Work ran from 10 to 30 ms and from 40 to 50 ms, so its two calls took 20 and 10 ms.
            // That gives sum 30.00, minimum 10.00 and average 30 / 2 = 15.00.
            Row work = RowOf(tree, FunctionRow(AnalyzerTestData.Work));
            Assert.Equal("TestApp.Program.Work(int)", Cell(tree, work, "columnFunctionName"));
            Assert.Equal("2", Cell(tree, work, "columnNumberOfCalls"));
            Assert.Equal("30.00", Cell(tree, work, "columnSumTotalTime"));
            Assert.Equal("10.00", Cell(tree, work, "columnMinTotalTime"));
            Assert.Equal("15.00", Cell(tree, work, "columnAvgTotalTime"));
            Assert.Equal("SUM Total Time [ms]", Col(tree, "columnSumTotalTime").Caption);
        });
    }

    [Fact]
    public void Open_CallerCalleeShowsTheFunctionItsCallersAndCallees()
    {
        Run(() =>
        {
            // Only thread 2 ran Fib. It entered at 6 ms and again recursively at 8 ms, so its
            // single row shows thread 2 with 2 calls.
            form.ShowCallerCallee(AnalyzerTestData.Fib, 0);
            CallHistoryTree self = Tree(callerCallee, "treeFunction");
            CallHistoryTree parents = Tree(callerCallee, "treeParents");
            CallHistoryTree children = Tree(callerCallee, "treeChildren");
            Row fib = self.RootRow.ChildRowByIndex(0);
            Assert.Equal("2", Cell(self, fib, "columnThread"));
            Assert.Equal("TestApp.Program.Fib(int)", Cell(self, fib, "columnFunctionName"));
            Assert.Equal("2", Cell(self, fib, "columnNumberOfCalls"));
            // Fib's callers are Main and, through the recursion, Fib itself. The texts are sorted
            // first, so the check does not depend on row order.
            Assert.Equal(new ArrayList { "TestApp.Program.Fib(int)", "TestApp.Program.Main()" }, Sorted(Texts(parents, "columnFunctionNameOfParent")));
            Assert.Equal(new ArrayList { "TestApp.Program.Fib(int)" }, Texts(children, "columnFunctionNameOfChild"));
            // The only callee is the inner Fib, from 8 to 12 ms. It calls nothing, so its own time
            // is the full 4.00.
            Assert.Equal(new ArrayList { "4.00" }, Texts(children, "columnSumOwnTimeOfChild"));
        });
    }

    /// <summary>
    /// Sorts in place and returns the same list.
    /// </summary>
    static ArrayList Sorted(ArrayList list)
    {
        list.Sort();
        return list;
    }

    [Fact]
    public void Open_CallHistoryListsEachCallWithItsReversedCallStack()
    {
        Run(() =>
        {
            form.ShowCallHistory(AnalyzerTestData.Work);
            CallHistoryTree tree = Tree(callHistory, "myTree");
            Assert.Equal(2, tree.RootRow.ChildItems.Count);
            Row first = tree.RootRow.ChildRowByIndex(0);
            Assert.Equal("TestApp.Program.Work(int)", Cell(tree, first, "Function"));
            // Work's first call ran on thread 1 from 10 to 30 ms, so it shows argument 5 and
            // 20.00. Its absolute time is the synchronization time plus the 10 ms offset of its
            // enter.
            Assert.Equal("5", Cell(tree, first, "FunctionArguments"));
            Assert.Equal("20.00", Cell(tree, first, "Total"));
            Assert.Equal("1", Cell(tree, first, "Thread"));
            Assert.Equal("10:00:00.0100000", Cell(tree, first, "AbsoluteTime"));
            Assert.Equal("6", Cell(tree, tree.RootRow.ChildRowByIndex(1), "FunctionArguments"));
            // Under each call its stack is listed in reverse, so the first child row is the
            // caller, Main.
            Assert.Equal("TestApp.Program.Main()", Cell(tree, first.ChildRowByIndex(0), "Function"));
        });
    }

    [Fact]
    public void Open_CallStackHistoryListsTheCallsOfOneCallStack()
    {
        Run(() =>
        {
            // Walks the static call tree from its root, keyed by thread and function: thread 2's
            // Main, the Fib under it, then the recursive Fib under that.
            CallNode main = (CallNode)CallNode.Root.Children[new Keys.MethodKey(2, AnalyzerTestData.Main)];
            CallNode fib = (CallNode)main.Children[new Keys.MethodKey(2, AnalyzerTestData.Fib)];
            CallNode inner = (CallNode)fib.Children[new Keys.MethodKey(2, AnalyzerTestData.Fib)];
            callstackHistory.A(inner);
            CallHistoryTree tree = Tree(callstackHistory, "myTree");
            Assert.Equal(1, tree.RootRow.ChildItems.Count);
            Row call = tree.RootRow.ChildRowByIndex(0);
            // Only one call has the inner Fib's exact stack. It ran from 8 to 12 ms, so its total
            // is 4.00. Its child rows go outward: first the outer Fib, then Main.
            Assert.Equal("4.00", Cell(tree, call, "Total"));
            Assert.Equal("TestApp.Program.Fib(int)", Cell(tree, call.ChildRowByIndex(0), "Function"));
            Assert.Equal("TestApp.Program.Main()", Cell(tree, call.ChildRowByIndex(0).ChildRowByIndex(0), "Function"));
            // The outer Fib's stack also matches only one call, from 6 to 20 ms, so its total is
            // 14.00. The same tree object is read again after the switch.
            callstackHistory.A(fib);
            Assert.Equal(1, tree.RootRow.ChildItems.Count);
            Assert.Equal("14.00", Cell(tree, tree.RootRow.ChildRowByIndex(0), "Total"));
        });
    }

    [Fact]
    public void Find_MarksTheMatchingFunctionsAndStepsThroughThem()
    {
        Run(() =>
        {
            CallHistoryTree tree = Tree(functions, "myFunctionTree");
            // Lowercase "main" finds Main when the first flag is false and finds nothing when it
            // is true. That first flag therefore makes the match case sensitive.
            Assert.True(functions.MarkFirst("main", false, false, false));
            Assert.Equal(AnalyzerTestData.Main, ((CallNode)tree.SelectedItem).Data.FunctionId);
            object first = tree.SelectedItem;
            // Main has one row per thread, so the second search moves to the other Main row and a
            // third search returns false.
            Assert.True(functions.MarkNext("main", false, false, false));
            Assert.NotSame(first, tree.SelectedItem);
            Assert.Equal(AnalyzerTestData.Main, ((CallNode)tree.SelectedItem).Data.FunctionId);
            Assert.False(functions.MarkNext("main", false, false, false));
            Assert.True(functions.MarkPrevious("main", false, false, false));
            Assert.Same(first, tree.SelectedItem);
            Assert.False(functions.MarkFirst("main", true, false, false));
            // Marking all case-sensitive "Fib" matches adds exactly one bookmark, for thread 2's
            // only Fib row.
            Assert.True(functions.MarkAll("Fib", true, false, false));
            Assert.Equal(1, Field<ArrayList>(functions, "bookmarkTable").Count);
            // Find Next and Find Previous with another text search it from the selected row on
            Assert.True(functions.MarkNext("Work", false, false, false));
            Assert.Equal(AnalyzerTestData.Work, ((CallNode)tree.SelectedItem).Data.FunctionId);
            Assert.False(functions.MarkNext("Work", false, false, false));
            Assert.True(functions.MarkPrevious("main", false, false, false));
            Assert.Same(first, tree.SelectedItem);
        });
    }

    [Fact]
    public void Filter_AddEditApplySaveLoadAndRemoveRules()
    {
        Run(() =>
        {
            CallHistoryTree grid = Tree(functions, "myFilter");
            CallHistoryTree tree = Tree(functions, "myFunctionTree");
            // Each Add puts a new rule at the top of the rule grid, with "*" in its function and
            // call count cells.
            Call(functions, "themedButtonAddFilter_Click", null, EventArgs.Empty);
            Row rule = grid.RootRow.ChildRowByIndex(0);
            Column function = Col(grid, "columnFilterFunction"), included = Col(grid, "columnFilterIncluded"), calls = Col(grid, "columnFilterNumberOfCalls");
            // Each handler gets the grid as sender and the edited cell as row, column and new
            // value.
            Call(functions, "myFilter_SetCellValue", grid, new SetCellValueEventArgs(rule, function, "*Work*"));
            // an Included rule takes its matches out of the list (the model's filter, 013)
            Call(functions, "myFilter_SetCellValue", grid, new SetCellValueEventArgs(rule, included, true));
            // A count such as "1-2" is refused with a message that shows the "[min];[max]" form,
            // and the cell keeps "*". The value "1;", with no maximum, is stored as typed.
            Assert.Equal("Range: [min];[max]", TestWindows.MessageOf(() => Call(functions, "myFilter_SetCellValue", grid, new SetCellValueEventArgs(rule, calls, "1-2"))));
            Assert.Equal("*", Cell(grid, rule, "columnFilterNumberOfCalls"));
            Call(functions, "myFilter_SetCellValue", grid, new SetCellValueEventArgs(rule, calls, "1;"));
            Assert.Equal("1;", Cell(grid, rule, "columnFilterNumberOfCalls"));
            // OK applies the rules. Work matches "*Work*" and its 2 calls fall within "1;", so it
            // is taken out. Both Main rows and Fib remain.
            Call(functions, "FilteringOKButton_Click", null, EventArgs.Empty);
            Assert.Equal(3, tree.RootRow.ChildItems.Count);
            Assert.Null(FunctionRow(AnalyzerTestData.Work));

            // a second rule goes first; Down moves it back below the first one
            Call(functions, "themedButtonAddFilter_Click", null, EventArgs.Empty);
            Assert.Equal(new ArrayList { "*", "*Work*" }, Texts(grid, "columnFilterFunction"));
            Call(functions, "buttonFilterEntryDown_Click", null, EventArgs.Empty);
            Assert.Equal(new ArrayList { "*Work*", "*" }, Texts(grid, "columnFilterFunction"));

            // Saving, clearing and loading again must keep the rule order, both flags and the
            // count cell.
            string file = Path.Combine(folder, "filter.xml");
            Call(functions, "SaveFilter", file);
            Call(functions, "clearAllMenu_Click", null, EventArgs.Empty);
            Assert.Equal(0, grid.RootRow.ChildItems.Count);
            Call(functions, "LoadFilter", file);
            Assert.Equal(new ArrayList { "*Work*", "*" }, Texts(grid, "columnFilterFunction"));
            Assert.Equal(new ArrayList { "True", "False" }, Texts(grid, "columnFilterIncluded"));
            Assert.Equal(new ArrayList { "False", "False" }, Texts(grid, "columnFilterExcluded"));
            Assert.Equal("1;", Cell(grid, grid.RootRow.ChildRowByIndex(0), "columnFilterNumberOfCalls"));

            // Remove acts on the selected rule, "*Work*". The rule left is "*" with neither flag
            // set, and it takes nothing out, so all 4 rows come back.
            grid.SelectedRow = grid.RootRow.ChildRowByIndex(0);
            Call(functions, "themedButtonRemoveFilter_Click", null, EventArgs.Empty);
            Assert.Equal(new ArrayList { "*" }, Texts(grid, "columnFilterFunction"));
            Call(functions, "FilteringOKButton_Click", null, EventArgs.Empty);
            Assert.Equal(4, tree.RootRow.ChildItems.Count);
        });
    }

    [Fact]
    public void Filter_ARuleOnTheThreadKeepsTheRowsItDoesNotMatch()
    {
        Run(() =>
        {
            CallHistoryTree grid = Tree(functions, "myFilter");
            Call(functions, "themedButtonAddFilter_Click", null, EventArgs.Empty);
            Row rule = grid.RootRow.ChildRowByIndex(0);
            Call(functions, "myFilter_SetCellValue", grid, new SetCellValueEventArgs(rule, Col(grid, "columnFilterIncluded"), true));
            // The function cell stays "*", so the thread cell decides alone. Thread 2's Main and
            // Fib go, and thread 1's Main and Work stay.
            Call(functions, "myFilter_SetCellValue", grid, new SetCellValueEventArgs(rule, Col(grid, "columnFilterThread"), "2"));
            Call(functions, "FilteringOKButton_Click", null, EventArgs.Empty);
            Assert.Equal(new ArrayList { "1", "1" }, Texts(Tree(functions, "myFunctionTree"), "columnThread"));
        });
    }

    [Fact]
    public void Navigation_BetweenFunctionsCallerCalleeAndCallHistory()
    {
        Run(() =>
        {
            CallHistoryTree tree = Tree(functions, "myFunctionTree");
            CallHistoryTree self = Tree(callerCallee, "treeFunction");
            // Work is selected in the Functions list before the two view commands run.
            tree.SelectedItem = FunctionRow(AnalyzerTestData.Work);
            Call(functions, "viewCallerDataItem_Click", null, EventArgs.Empty);
            Assert.Equal("TestApp.Program.Work(int)", Cell(self, self.RootRow.ChildRowByIndex(0), "columnFunctionName"));
            Call(functions, "viewCallHistory_Click", null, EventArgs.Empty);
            // Both of Work's calls appear.
            Assert.Equal(2, Tree(callHistory, "myTree").RootRow.ChildItems.Count);

            // a double-click on a caller shows that caller on its thread
            CallHistoryTree parents = Tree(callerCallee, "treeParents");
            // Work's only caller is thread 1's Main, so the first row of the callers table is
            // Main.
            parents.SelectedRow = parents.RootRow.ChildRowByIndex(0);
            Call(callerCallee, "treeParents_DoubleClick", parents, EventArgs.Empty);
            Assert.Equal("TestApp.Program.Main()", Cell(self, self.RootRow.ChildRowByIndex(0), "columnFunctionName"));
            Assert.Equal("1", Cell(self, self.RootRow.ChildRowByIndex(0), "columnThread"));

            // the thread selector: Main ran on thread 2 as well; Work did not
            Field<Infralution.Controls.UniversalEditBox>(callerCallee, "threadEditBox").Value = 2;
            Call(callerCallee, "edit_ValueChanged", Field<Infralution.Controls.UniversalEditBox>(callerCallee, "threadEditBox"), EventArgs.Empty);
            Assert.Equal("2", Cell(self, self.RootRow.ChildRowByIndex(0), "columnThread"));
            Assert.Equal(new ArrayList { "TestApp.Program.Fib(int)" }, Texts(Tree(callerCallee, "treeChildren"), "columnFunctionNameOfChild"));

            // the function selector takes a function name of the shown thread
            object record = System.ComponentModel.TypeDescriptor.GetConverter(self.RootRow.ChildItems[0]).ConvertFromString("TestApp.Program.Fib(int)");
            Field<Infralution.Controls.UniversalEditBox>(callerCallee, "threadEditBox").Value = record;
            Call(callerCallee, "edit_ValueChanged", Field<Infralution.Controls.UniversalEditBox>(callerCallee, "threadEditBox"), EventArgs.Empty);
            Assert.Equal("TestApp.Program.Fib(int)", Cell(self, self.RootRow.ChildRowByIndex(0), "columnFunctionName"));

            // Show in Function-View selects the function's row
            CallHistoryTree children = Tree(callerCallee, "treeChildren");
            children.SelectedRow = children.RootRow.ChildRowByIndex(0);
            // Entering the callees tree comes before the menu command, with its first row, Fib,
            // selected.
            Call(callerCallee, "myVirtualTree_Enter", children, EventArgs.Empty);
            Call(callerCallee, "menuItemShowInFunctionView_Click", null, EventArgs.Empty);
            Assert.Equal(AnalyzerTestData.Fib, ((CallNode)tree.SelectedItem).Data.FunctionId);
        });
    }

    [Fact]
    public void Copy_FunctionNameCompleteRowAndWholeTable()
    {
        Run(() =>
        {
            CallHistoryTree tree = Tree(functions, "myFunctionTree");
            tree.SelectedItem = FunctionRow(AnalyzerTestData.Work);
            Call(functions, "CopyFunctionItem_Click", null, EventArgs.Empty);
            Assert.Equal("TestApp.Program.Work(int)", Clipboard.GetText());
            Call(functions, "CopyCompleteLine_Click", null, EventArgs.Empty);
            // The complete line holds caption and value pairs separated by tabs, such as "# of
            // Calls" followed by Work's 2.
            Assert.Contains("# of Calls\t2", Clipboard.GetText());

            form.ShowCallerCallee(AnalyzerTestData.Main, 2);
            CallHistoryTree children = Tree(callerCallee, "treeChildren");
            Call(callerCallee, "myVirtualTree_Enter", children, EventArgs.Empty);
            Call(callerCallee, "miCopyAll_Click", null, EventArgs.Empty);
            // Copy All writes the whole callees table of thread 2's Main. Its one row is Fib,
            // called once there, with 14.00 total for 6 to 20 ms.
            Assert.StartsWith("TestApp.Program.Fib(int)\t1\t14.00\t", Clipboard.GetText());

            form.ShowCallHistory(AnalyzerTestData.Work);
            CallHistoryTree history = Tree(callHistory, "myTree");
            // The second call row is the one with argument 6.
            history.SelectedRow = history.RootRow.ChildRowByIndex(1);
            Call(callHistory, "miCopyCompleteInformation_Click", null, EventArgs.Empty);
            Assert.Contains("Function Arguments\t6", Clipboard.GetText());
        });
    }

    [Fact]
    public void Columns_SortingTheTimeUnitAndTheNames()
    {
        Run(() =>
        {
            CallHistoryTree tree = Tree(functions, "myFunctionTree");
            Column calls = Col(tree, "columnNumberOfCalls");
            calls.SortDirection = System.ComponentModel.ListSortDirection.Descending;
            tree.SortColumn = calls;
            // Work and Fib have 2 calls each and each Main has 1, so descending order reads 2, 2,
            // 1, 1.
            Assert.Equal(new ArrayList { "2", "2", "1", "1" }, Texts(tree, "columnNumberOfCalls"));
            tree.SortColumn = null;
            calls.SortDirection = System.ComponentModel.ListSortDirection.Ascending;
            tree.SortColumn = calls;
            Assert.Equal(new ArrayList { "1", "1", "2", "2" }, Texts(tree, "columnNumberOfCalls"));

            functions.ProcessUnitChange(1, "s");
            Assert.Equal("SUM Total Time [s]", Col(tree, "columnSumTotalTime").Caption);
            // With factor 1 and unit "s", Work's 30 ms shows as 0.03.
            Assert.Equal("0.03", Cell(tree, RowOf(tree, FunctionRow(AnalyzerTestData.Work)), "columnSumTotalTime"));
            Call(form, "MenuEventShowNamespace_Click", null, EventArgs.Empty);
            // The two toggles together drop the namespace and the parameter list. The
            // Caller/Callee view shows names the same way.
            Call(form, "MenuEventShowSignature_Click", null, EventArgs.Empty);
            Assert.Equal("Program.Work", Cell(tree, RowOf(tree, FunctionRow(AnalyzerTestData.Work)), "columnFunctionName"));
            form.ShowCallerCallee(AnalyzerTestData.Fib, 0);
            CallHistoryTree self = Tree(callerCallee, "treeFunction");
            Assert.Equal("Program.Fib", Cell(self, self.RootRow.ChildRowByIndex(0), "columnFunctionName"));
            // Factor 0 with an empty unit removes the unit from the caption, and each cell then
            // carries "ms" itself.
            functions.ProcessUnitChange(0, "");
            Assert.Equal("SUM Total Time", Col(tree, "columnSumTotalTime").Caption);
            Assert.Equal("30.00 ms", Cell(tree, RowOf(tree, FunctionRow(AnalyzerTestData.Work)), "columnSumTotalTime"));

            // a table's Reset To Default gives that table alone its default columns
            Column child = Col(Tree(callerCallee, "treeChildren"), "columnFunctionNameOfChild");
            Column parent = Col(Tree(callerCallee, "treeParents"), "columnFunctionNameOfParent");
            child.Width = parent.Width = 50;
            // Reset To Default returns only the callees table to its default width of 400, and the
            // callers table keeps 50.
            Tree(callerCallee, "treeChildren").ContextMenuResetToDefaults.PerformClick();
            Assert.Equal(400, child.Width);
            Assert.Equal(50, parent.Width);
        });
    }
}
