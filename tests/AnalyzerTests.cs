/*
 * Tests the analyzer from its start through to the decoded trace model. Most tests write the
 * shared trace with AnalyzerTestData, open the main window on a UI thread through OnWindow or
 * Open, and read the Summary and Source trees from private fields. The layout test uses the
 * temporary folder as settings home, so the layout saved when its first window closes is the one
 * its second window loads. The decoding test opens no window: it passes hand-built records to
 * TraceFile.Load and checks how each record sets time, thread and section for the records after
 * it. Every test deletes its folder in finally.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using App.Ui;
using CallTracing;
using CallTreeModel;
using Infralution.Controls.VirtualTree;
using Mono.Cecil;
using Mono.Cecil.Cil;
using velnotec.SpeedTrace.TraceAnalyzer;
using velnotec.SpeedTrace.TraceProcessing;
using Xunit;
using AppContext = App.Ui.AppContext;

// The trace analyzer (012): its start and layout, the load chain from a .prf and its words to the
// views, the Summary and Source views, and the rules of the word decoding.
[Collection("Analyzer")]
public class AnalyzerTests
{
    /// <summary>
    /// Finds a child row by comparing its item's ToString exactly. If no child matches, it throws
    /// ArgumentException naming the missing item instead of returning null.
    /// </summary>
    static Row Child(Row row, string item)
    {
        for (int i = 0; i < row.NumChildren; i++)
        {
            if (row.ChildRowByIndex(i).Item.ToString() == item)
                return row.ChildRowByIndex(i);
        }
        throw new ArgumentException("no row " + item);
    }

    [Fact]
    public void Open_LoadsThePrfAndItsWordsIntoEveryViewAndShowsTheSummary()
    {
        string folder = AnalyzerTestData.TempFolder();
        try
        {
            string prf = AnalyzerTestData.Write(folder);
            AnalyzerTestData.OnWindow(prf, folder, form =>
            {
                // All three methods written into the .prf are loaded.
                Assert.Equal(3, AppContext.TraceOutput.Methods.Length);
                SummaryView summary = TestWindows.Field<SummaryView>(form, "summaryView");
                Assert.False(summary.IsHidden);

                // the Summary shows the rows and values of the loaded model, in milliseconds
                VirtualTree tree = TestWindows.Field<VirtualTree>(summary, "virtualTreeSummary");
                const string name = "columnCategory", value = "columnVal";
                Row performance = Child(tree.RootRow, "PerformanceInfo");
                Row calls = Child(performance, "NumberOfCalls");
                // There are four children, one per thread and function pair, and the first of them
                // has 2 calls.
                Assert.Equal(4, calls.NumChildren);
                CallNode top = (CallNode)calls.ChildRowByIndex(0).Item;
                Assert.Equal(2u, top.Data.Calls);
                Assert.Equal(top.Name, TestWindows.Cell(tree, calls.ChildRowByIndex(0), name));
                Assert.Equal("2", TestWindows.Cell(tree, calls.ChildRowByIndex(0), value));
                Row total = Child(performance, "SumTotalTime");
                Assert.Equal("TestApp.Program.Main()", TestWindows.Cell(tree, total.ChildRowByIndex(0), name));
                // Main on thread 1 runs from 0 to 100 ms, the longest span, so it heads the total
                // time list with 100.00.
                Assert.Equal("100.00", TestWindows.Cell(tree, total.ChildRowByIndex(0), value));
                Row own = Child(performance, "SumOwnTime");
                CallNode ownTop = (CallNode)own.ChildRowByIndex(0).Item;
                // Own time is kept in ticks. Dividing by 16 ticks per ms and formatting with two
                // decimals gives the expected cell text.
                Assert.Equal((ownTop.Data.OwnTime.Value / 16.0).ToString("N2"), TestWindows.Cell(tree, own.ChildRowByIndex(0), value));
                Row general = Child(tree.RootRow, "GeneralInfo");
                Row system = Child(general, "System");
                Assert.Equal("testhost", TestWindows.Cell(tree, Child(system, "MachineName"), value));
                Row trace = Child(general, "Trace");
                Assert.Equal("TestApp.exe", TestWindows.Cell(tree, Child(trace, "TargetProcess"), value));
                // The trace ends at the last exit, 100 ms after the synchronization time, and the
                // end time shows that moment.
                Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0).AddMilliseconds(100).ToString(), TestWindows.Cell(tree, Child(trace, "EndTime"), value));
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Source_ShowsTheFileOfAFunctionWithSymbolsAndHighlightsItsLines()
    {
        string folder = AnalyzerTestData.TempFolder();
        try
        {
            string prf = AnalyzerTestData.Write(folder);
            AnalyzerTestData.OnWindow(prf, folder, form =>
            {
                // Work's method name carries this assembly's path and WorkSource's token, which
                // leads the view to AnalyzerTestData.cs.
                form.SourceView.Method = AnalyzerTestData.Work;
                Assert.Equal("Source: AnalyzerTestData.cs", form.SourceView.Text);
                VirtualTree tree = TestWindows.Field<VirtualTree>(form.SourceView, "virtualTreeSourceCode");
                SourceData source = (SourceData)tree.DataSource;
                int line = Array.FindIndex(source.Lines, l => l.Contains("return n * 2;")) + 1;
                Assert.True(line > 1);
                Assert.Equal(line, tree.RootRow.ChildRowByIndex(line - 1).RowIndex);
                Assert.Contains(line, source.HighlightedRows.ToArray());
                Assert.Equal(source.Lines.Length, tree.RootRow.NumChildren);

                // a function whose module is not known shows no source
                form.SourceView.Method = AnalyzerTestData.Fib;
                Assert.Equal("Source: N/A", form.SourceView.Text);
                Assert.Null(tree.DataSource);
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Source_ResolvesAMissingSymbolFileAndSourceFileThroughItsDialogsAndCopiesThePath()
    {
        string folder = AnalyzerTestData.TempFolder();
        try
        {
            // a copy of Work's module whose symbol file lies in another folder and names a source
            // file that is not there
            string location = typeof(AnalyzerTestData).Assembly.Location;
            string module = Path.Combine(folder, "tests.dll");
            string pdb = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "symbols")).FullName, "tests.pdb");
            string source = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "sources")).FullName, "AnalyzerTestData.cs");
            string prf = AnalyzerTestData.Write(folder);
            // Reads this assembly with its symbols and copies the source file named by
            // WorkSource's first sequence point into sources. The symbol document then points into
            // a folder that does not exist, and the module is written out with its symbols.
            using (ModuleDefinition original = ModuleDefinition.ReadModule(location, new ReaderParameters { ReadSymbols = true }))
            {
                MethodDefinition work = (MethodDefinition)original.LookupToken(typeof(AnalyzerTestData).GetMethod("WorkSource").MetadataToken);
                string name = string.Format("{0}@{1:X8}", location, work.MetadataToken.ToUInt32());
                Document document = work.DebugInformation.SequencePoints[0].Document;
                File.Copy(document.Url, source);
                document.Url = Path.Combine(folder, "gone", "AnalyzerTestData.cs");
                original.Write(module, new WriterParameters { WriteSymbols = true });
                // the copy's tokens are those that the writer gave
                File.WriteAllText(prf, File.ReadAllText(prf).Replace(name, string.Format("{0}@{1:X8}", module, work.MetadataToken.ToUInt32())));
            }
            // The symbol file is moved away from tests.dll, so the copy's symbols are not beside
            // it.
            File.Move(Path.ChangeExtension(module, ".pdb"), pdb);
            AnalyzerTestData.OnWindow(prf, folder, form =>
            {
                AnalyzerTestData.EndProgressWindows();
                SourceView view = form.SourceView;
                ToolStripMenuItem resolve = TestWindows.Field<ToolStripMenuItem>(view, "resolveSourceToolStripMenuItem");
                view.Method = AnalyzerTestData.Work;
                Assert.Equal("Source: N/A", view.Text);
                // Answering Skip leaves the function without source.
                TestWindows.Answer(resolve.PerformClick, "Skip");
                Assert.Equal("Source: N/A", view.Text);

                // Browsing to the symbol file and then to the copied source resolves both.
                TestWindows.Answer(resolve.PerformClick, "Browse", pdb, "Browse", source);
                Assert.Equal("Source: AnalyzerTestData.cs", view.Text);
                TestWindows.Field<ToolStripMenuItem>(view, "copyFilePathToolStripMenuItem").PerformClick();
                // The copied path is the source file chosen in the dialog.
                Assert.Equal(source, Clipboard.GetText());

                // the source folder is kept for the module: the next load asks nothing
                view.Method = AnalyzerTestData.Fib;
                view.Method = AnalyzerTestData.Work;
                Assert.Equal("Source: AnalyzerTestData.cs", view.Text);
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Start_OpensTheDefaultLayoutAndClosingSavesTheLayoutThatTheNextStartRestores()
    {
        string folder = AnalyzerTestData.TempFolder();
        try
        {
            // Open sets XDG_CONFIG_HOME to the folder, so the layout is saved below it.
            string layout = Path.Combine(folder, "SpeedTrace", "Config", "TraceAnalyzer", "UIConfig", "DockManager.config");
            TestWindows.RunUi(() =>
            {
                MainForm form = AnalyzerTestData.Open(null, folder);
                Assert.Equal(Path.Combine(folder, "SpeedTrace", "Config/TraceAnalyzer/UIConfig"), MainForm.ConfigDir);
                SourceView source = form.SourceView;
                Assert.False(source.IsHidden);
                Assert.False(TestWindows.Field<SummaryView>(form, "summaryView").IsHidden);
                // The Source view is hidden before closing so that the saved layout records it.
                source.Hide();
                form.Close();
            });
            XmlDocument saved = new XmlDocument();
            saved.Load(layout);
            // Source is saved as hidden, while the four other views stay visible.
            Assert.Equal("True", ((XmlElement)saved.SelectSingleNode("//Content[@PersistString='velnotec.SpeedTrace.TraceAnalyzer.SourceView']")).GetAttribute("IsHidden"));
            foreach (string view in new string[] { "SummaryView", "TraceView", "CallTreeView", "FunctionView" })
                Assert.Equal("False", ((XmlElement)saved.SelectSingleNode("//Content[@PersistString='velnotec.SpeedTrace.TraceAnalyzer." + view + "']")).GetAttribute("IsHidden"));

            AnalyzerTestData.OnWindow(null, folder, form =>
            {
                // The new window restores the saved layout instead of the default one.
                Assert.True(form.SourceView.IsHidden);
                Assert.False(TestWindows.Field<SummaryView>(form, "summaryView").IsHidden);
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Run_WithAFileOpensItInTheRunningWindowAndRefusesWhileALoadRuns()
    {
        string folder = AnalyzerTestData.TempFolder();
        try
        {
            string prf = AnalyzerTestData.Write(folder);
            AnalyzerTestData.OnWindow(null, folder, form =>
            {
                int completed = 0;
                form.LoadCompleted += (s, e) => completed++;
                // Run with the file and "/sourceoff" opens it in the existing window. It returns 0
                // after one completed load, with source loading off.
                Assert.Equal(0, AppContext.Run(new string[] { prf, "/sourceoff" }, false));
                Assert.Equal(1, completed);
                Assert.False(AppContext.GetSource);
                Assert.Equal("TraceAnalyzer (" + prf + ")", form.Text);
                Assert.NotNull(AppContext.TraceOutput);

                // a load that is still running makes another Run return -1
                form.LoadCompleted += (s, e) => Assert.Equal(-1, AppContext.Run(new string[] { prf }, false));
                Assert.Equal(0, AppContext.Run(new string[] { prf }, false));
                Assert.Equal(2, completed);
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Start_WithAFileThatIsNotATraceOutputSaysTheOpenFailed()
    {
        string folder = AnalyzerTestData.TempFolder();
        try
        {
            TestWindows.RunUi(() =>
            {
                MainForm form = null;
                // Open still returns the form after the failure message, so it can be closed.
                Assert.StartsWith("Open ouput failed", TestWindows.MessageOf(() => form = AnalyzerTestData.Open(Path.Combine(folder, "missing.prf"), folder)));
                form.Close();
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Joins the records' words in order and writes them as rules.prf with the usual .prf header,
    /// then returns what TraceFile.Load gives. No leading section record is added, unlike in Words.
    /// </summary>
    static global::d.a Load(string folder, params uint[][] records)
    {
        ArrayList words = new ArrayList();
        foreach (uint[] record in records)
            words.AddRange(record);
        string prf = AnalyzerTestData.Write(folder, "rules.prf", (uint[])words.ToArray(typeof(uint)));
        return TraceFile.Load(prf, null, null);
    }

    [Fact]
    public void Decode_RecordsSetTheTimeHighWordThreadAndSectionForTheRecordsAfterThem()
    {
        string folder = AnalyzerTestData.TempFolder();
        try
        {
            // The model counts ticks from StartHighTime. Each record carries the start's low word
            // with its four tag bits cleared, plus an offset.
            long start = AnalyzerTestData.StartHighTime;
            uint low = (uint)start & 0xFFFFFFF0u;
            // thread 1 (StartThreadID): ExtendedTriad enter at +16 with the high word; TripleValue
            // enter on thread 9; NegativePair exit on thread 9 one high word (2^32 ticks) later;
            // then a section change (LeafValue 1) leaves thread 1's call open; NegativeTriple
            // exit on thread 1 in the new section.
            global::d.a output = Load(folder,
                new uint[] { (low + 16) | 1, 1, AnalyzerTestData.Main },
                new uint[] { (low + 32) | 2, AnalyzerTestData.Work, 9 },
                new uint[] { (low + 48) | 5, 2 },
                new uint[] { (1u << 4) | 8, 2 },
                new uint[] { (low + 64) | 0, AnalyzerTestData.Fib },
                new uint[] { (low + 80) | 7, 2, 9 });
            // There are three top-level calls: Main stays open in section 0, and Work and Fib each
            // end.
            ArrayList calls = output.CallTree.Children;
            Assert.Equal(3, calls.Count);
            CallTreeNode main = (CallTreeNode)calls[0];
            Assert.Equal(1u, main.nodeData.Thread);
            // Main's enter carries high word 1, the start's own high word, so it lies 16 ticks
            // after the start.
            Assert.Equal(16, main.nodeData.StartTicks);
            CallTreeNode work = (CallTreeNode)calls[1];
            Assert.Equal(9u, work.nodeData.Thread);
            Assert.Equal(32, work.nodeData.StartTicks);
            // The exit's high word 2 is one above the start's, so Work ends 2^32 + 48 ticks after
            // the start.
            Assert.Equal((1L << 32) + 48, work.nodeData.EndTicks);
            CallTreeNode fib = (CallTreeNode)calls[2];
            // Fib's enter names no thread, so it takes thread 9, the thread of the exit before it.
            Assert.Equal(9u, fib.nodeData.Thread);
            Assert.True(fib.IsSectionOddNumber);
            // The section record set the high word to 2, so offset 64 becomes 2^32 + 64. The call
            // lies in section 1, which is odd.
            Assert.Equal((1L << 32) + 64, fib.nodeData.StartTicks);
            Assert.Equal((1L << 32) + 80, fib.nodeData.EndTicks);
            // The model's end is the time of the last exit.
            Assert.Equal((1L << 32) + 80, output.EndTicks);

            // a record cut off by the end of the words, and a tag beyond the 12 kinds, fail
            Assert.Throws<ArgumentException>(() => Load(folder, new uint[] { low | 3, 1 }));
            Assert.Throws<IndexOutOfRangeException>(() => Load(folder, new uint[] { low | 12 }));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}
