/*
 * Checks the analyzer's model against one small fixed trace and against hand-built records.
 * BuildTrace resets the static name cache, overhead, tick frequency and filters that CallTreeNode
 * and CallNode share. It then feeds timed samples to a CallTreeBuilder, and most tests read either
 * the resulting per-call tree or the aggregated call graph. Filter tests must install
 * CallTreeNode.Filter after BuildTrace, because BuildTrace replaces it, and must run Postprocess
 * before reading VisibleChildren. The sort tests depend on the static name cache for node names.
 */
using System;
using System.Collections;
using System.IO;
using App.ComApi;
using App.ComCalls;
using App.Filters;
using App.Sorting;
using CallTracing;
using CallTreeModel;
using Keys;
using NameUtilities;
using SymbolLoading;
using Xunit;

// The analyzer's model (013): trace words to records, samples to call trees, filters, search,
// sorting and source lines.
public class AppModelTests
{
    /// <summary>
    /// Function ids used by the samples and registered in the name cache. 0 stays free, because a
    /// sample with function 0 closes the thread's innermost open call.
    /// </summary>
    const uint Main = 1, Work = 2;

    /// <summary>
    /// Arguments and result are passed only for the samples that carry them, and SectionIndex keeps
    /// its default unless a test sets it afterwards.
    /// </summary>
    static SampleEvent Sample(long time, uint thread, uint function, object[] arguments = null, object result = null)
    {
        SampleEvent sample = new SampleEvent();
        sample.Timestamp = time;
        sample.ThreadKey = thread;
        sample.FunctionId = function;
        sample.Arguments = arguments;
        sample.Result = result;
        return sample;
    }

    // Thread 1: Main 0..100 calls Work 10..30 (argument 5, result "ok") and Work 40..50;
    // thread 2: Main 5..25.
    static SessionData BuildTrace()
    {
        // These statics are shared by every node and by every test, so each build starts from a
        // fresh name cache, fixed overhead and empty filters.
        CallTreeNode.nameCache = new SymbolNameCache();
        CallTreeNode.nameCache.Add(Main, "Main", true);
        CallTreeNode.nameCache.Add(Work, "Work", true);
        // The expected times in Build_ are tick spans less these overheads. For example, thread
        // 2's Main spans 25 - 5 = 20 ticks and is expected at 19.
        OverheadTimes overhead = new OverheadTimes();
        overhead.TimeOverhead = 2;
        overhead.CountOverhead = 1;
        CallTreeNode.ProfilerOverheadTimes = overhead;
        // With 1000 ticks per second one tick is one millisecond, which the millisecond duration
        // filter in Filter_ relies on.
        CallTreeNode.tickFrequency = 1000;
        CallTreeNode.Filter = new FilterList<FilterEntry>();
        CallNode.Filter = new FilterList<FilterEntry>();

        CallTreeBuilder builder = new CallTreeBuilder();
        builder.Add(Sample(0, 1, Main));
        builder.Add(Sample(5, 2, Main));
        builder.Add(Sample(10, 1, Work, new object[] { 5 }));
        // Samples of both threads are interleaved in time order. The return at 25 closes only
        // thread 2's Main, as the tree checked in Build_ shows.
        builder.Add(Sample(25, 2, 0));
        // The result value travels on the return sample, so it lands on the Work call that this
        // sample closes.
        builder.Add(Sample(30, 1, 0, null, "ok"));
        builder.Add(Sample(40, 1, Work, new object[] { 6 }));
        builder.Add(Sample(50, 1, 0));
        builder.Add(Sample(100, 1, 0));
        // Finish yields both the per-call tree (CallTreeNode) and the aggregated call graph
        // (CallTree).
        return builder.Finish();
    }

    /// <summary>
    /// Children is an untyped list, so the child is cast. Indexes follow the order in which the
    /// calls started.
    /// </summary>
    static CallTreeNode Child(CallTreeNode node, int index)
    {
        return (CallTreeNode)node.Children[index];
    }

    /// <summary>
    /// Lets a record be written inline as its 32-bit words.
    /// </summary>
    static uint[] Words(params uint[] words)
    {
        return words;
    }

    [Fact]
    public void Decode_EachTagGivesItsRecordKindAndValues()
    {
        // Expected record kind for each tag, indexed by tag value. wordCounts holds each kind's
        // reported word count at the same index.
        Type[] kinds = { typeof(PairValue), typeof(ExtendedTriad), typeof(TripleValue), typeof(QuadValue),
            typeof(NegativeLeaf), typeof(NegativePair), typeof(ReversedPair), typeof(NegativeTriple),
            typeof(LeafValue), typeof(ArrayDecoder), typeof(ValueDecoder), typeof(MarkerLeaf) };
        int[] wordCounts = { 2, 3, 3, 4, 1, 2, 2, 3, 2, 2, 2, 1 };
        for (uint tag = 0; tag < kinds.Length; tag++)
        {
            // The tag is ORed into the header word. The three trailing words give even the
            // four-word kind enough input.
            TaggedValue record = TaggedValue.FromWords(Words(0x100 | tag, 1, 2, 3));
            Assert.IsType(kinds[tag], record);
            Assert.Equal(wordCounts[tag], record.WordCount());
        }

        // A four-word record read from 16 bytes. The asserts that follow pin how its header and
        // its words map to each accessor.
        TaggedValue quad = TaggedValue.FromBytes(new byte[] { 0, 0, 1, 0x23, 0, 0, 0, 1, 0, 0, 0, 2, 0, 0, 0, 3 });
        Assert.Equal(0x120L, quad.HeaderBits());
        Assert.Equal(1L << 32, quad.SecondLongWord());
        Assert.Equal(2u, quad.PrimaryWord());
        Assert.Equal(3u, quad.SecondaryWord());
        Assert.Equal(1, quad.Direction());
        TaggedValue leaf = TaggedValue.FromWords(Words(0x128, 2));
        Assert.Equal(0x12u, leaf.HeaderIndex());
        Assert.Equal(2L << 32, leaf.HighBits());
        // This tag reports direction -1, where the record above reports 1, and its second word is
        // still readable as SecondaryWord.
        Assert.Equal(-1, TaggedValue.FromWords(Words(0x106, 9)).Direction());
        Assert.Equal(9u, TaggedValue.FromWords(Words(0x106, 9)).SecondaryWord());

        // arguments: an int 5 and a bool, the type codes read backwards from the record's end
        ArrayDecoder arguments = (ArrayDecoder)TaggedValue.FromWords(Words(0x209, 0x01000000, 0x05000208));
        // ReadValues yields boxed values in record order, here an int and then a bool.
        Assert.Equal(new object[] { 5, true }, arguments.ReadValues(100));
        // result: an int 42 before a separator byte and the type code
        ValueDecoder result = (ValueDecoder)TaggedValue.FromWords(Words(0x20A, 0, 0x002A0008));
        Assert.Equal(42, result.ReadValue(100));
    }

    [Fact]
    public void Decode_BadRecordsFailAndByteFieldsShowTheirLength()
    {
        // A lone header word with tag 12, beyond the twelve kinds above, is rejected with
        // IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => TaggedValue.FromWords(Words(0x10C)));
        // a type list without its zero end reads past the values
        ArrayDecoder broken = (ArrayDecoder)TaggedValue.FromWords(Words(0x109, 0x0D0D0D0D));
        // The fault appears only when the values are read, as an ArgumentException with this fixed
        // message.
        ArgumentException error = Assert.Throws<ArgumentException>(() => broken.ReadValues(100));
        Assert.Equal("FORMAT ERROR", error.Message);
        // an unknown type code gives the not-available marker
        Assert.Equal("<n/a>", ((ValueDecoder)TaggedValue.FromWords(Words(0x20A, 0, 0x00000033))).ReadValue(100));

        // position is passed by ref and moved past whatever was read.
        int position = 0;
        // Reading stops after the bytes the length announces, so position ends at 4 and the final
        // byte stays unread.
        Assert.Equal("<len=2>{AB 01}", ArrayDecoder.ReadBoundedBytes(new byte[] { 2, 0, 0xAB, 1, 7 }, ref position));
        Assert.Equal(4, position);
        // a cut text's length follows it, also where the text is not the record's first value
        position = 2;
        // Reading starts at position 2, so the two leading bytes belong to an earlier value.
        Assert.Equal("<len=8>{A...}", ArrayDecoder.ReadUnicodeString(new byte[] { 9, 9, 0x41, 0, 8, 0, 0, 0, 0, 0 }, ref position, 1));
    }

    [Fact]
    public void Build_SamplesGiveCallTreeAndAggregatedCallNodes()
    {
        SessionData data = BuildTrace();

        CallTreeNode root = data.CallTreeNode;
        Assert.Equal(2, root.Children.Count);
        CallTreeNode main = Child(root, 0);
        Assert.Equal("Main", main.Name);
        Assert.Equal(2, main.Children.Count);
        CallTreeNode work = Child(main, 0);
        Assert.Equal("{Main}{Work}", work.FullName);
        Assert.Equal(new object[] { 5 }, work.FunctionArguments);
        Assert.Equal("5", work.GetFunctionArgument(0));
        Assert.Equal("ok", work.FunctionResult);
        bool complete = false;
        // complete is set through ref. Work 10..30 spans 20 ticks, has no callees, and is expected
        // at 19 exclusive.
        Assert.Equal(19, work.GetExclusiveTime(ref complete));
        Assert.True(complete);
        // The second root child is thread 2's Main, so roots are split by thread.
        Assert.Equal(2u, Child(root, 1).nodeData.Thread);

        CallNode graphRoot = data.CallTree;
        // Graph children are keyed by MethodKey of thread and function, so every call of one
        // function under one parent on one thread shares a node.
        CallNode mainCalls = (CallNode)graphRoot.Children[new MethodKey(1, Main)];
        CallNode workCalls = (CallNode)mainCalls.Children[new MethodKey(1, Work)];
        Assert.Equal(1u, mainCalls.Data.Calls);
        // Main spans 100 ticks. The expected total is written as that span less 2, and less 1 for
        // each of its two Work calls, giving 96.
        Assert.Equal(100 - 2 - 2 * 1, mainCalls.Data.MethodTime.Value);
        // Own time is the span outside Work: 0..10, 30..40 and 50..100 make 10 + 10 + 50 = 70
        // ticks, less 2, giving 68.
        Assert.Equal(20 + 50 - 2, mainCalls.Data.OwnTime.Value);
        Assert.Equal(2u, workCalls.Data.Calls);
        // Both Work calls merge here: 19 + 9 = 28. The shorter call sets MinValue and the longer
        // sets MaxValue, and without callees own time equals total time.
        Assert.Equal(19 + 9, workCalls.Data.MethodTime.Value);
        Assert.Equal(9, workCalls.Data.MethodTime.MinValue);
        Assert.Equal(19, workCalls.Data.MethodTime.MaxValue);
        Assert.Equal(28, workCalls.Data.OwnTime.Value);
        CallNode otherThread = (CallNode)graphRoot.Children[new MethodKey(2, Main)];
        // Thread 2's Main spans 20 ticks and is expected at 19. Its key keeps it apart from thread
        // 1's Main.
        Assert.Equal(20 - 1, otherThread.Data.MethodTime.Value);

        // a new section ends the calls still open at the time of the last sample before it
        CallTreeBuilder sections = new CallTreeBuilder();
        // Neither call gets a return sample, so only the switch to section 1 at time 50 closes
        // them.
        sections.Add(Sample(0, 1, Main));
        sections.Add(Sample(10, 1, Work));
        SampleEvent next = Sample(50, 1, Main);
        next.SectionIndex = 1;
        sections.Add(next);
        SessionData split = sections.Finish();
        // Main ends at 10, the last sample before the new section, not at 50.
        Assert.Equal(10, Child(split.CallTreeNode, 0).nodeData.EndTicks);
        // Written like the totals above: Main's 10 ticks less 2, and less 1 for its single Work
        // call, give 7.
        Assert.Equal(10 - 2 - 1, ((CallNode)split.CallTree.Children[new MethodKey(1, Main)]).Data.MethodTime.Value);

        // Main calling itself directly and through Work: the totals, refreshed as after a load,
        // mark both inner calls recursive
        CallTreeBuilder recursion = new CallTreeBuilder();
        // Samples come at 10-tick steps. Main opens at 0, Work at 10, and an inner Main inside
        // Work at 20. The returns at 30 and 40 close those two. A second Main opens at 50 directly
        // under the outer Main, and the returns at 60 and 70 close it and then the outer Main.
        uint[] functions = { Main, Work, Main, 0, 0, Main, 0, 0 };
        for (int i = 0; i < functions.Length; i++)
            recursion.Add(Sample(10 * i, 1, functions[i]));
        CallNode recursionRoot = recursion.Finish().CallTree;
        recursionRoot.RefreshTotals();
        CallNode outer = (CallNode)recursionRoot.Children[new MethodKey(1, Main)];
        Assert.False(outer.IsRecursiveCall);
        Assert.True(((CallNode)outer.Children[new MethodKey(1, Main)]).IsRecursiveCall);
        Assert.True(((CallNode)((CallNode)outer.Children[new MethodKey(1, Work)]).Children[new MethodKey(1, Main)]).IsRecursiveCall);
    }

    /// <summary>
    /// Keys the entries 1, 2, 3 and so on in argument order, so argument order is the order in
    /// which the filters apply.
    /// </summary>
    static FilterList<FilterEntry> Filters(params FilterEntry[] entries)
    {
        FilterList<FilterEntry> list = new FilterList<FilterEntry>();
        foreach (FilterEntry entry in entries)
            list.Add(list.Count + 1, entry);
        list.RefreshCounts();
        return list;
    }

    /// <summary>
    /// An active entry whose matches are hidden, as the filter tests show. Clearing IncludeMatches
    /// makes the entry inactive, as in the rule-order test.
    /// </summary>
    static FilterEntry Hide(string pattern)
    {
        FilterEntry entry = new FilterEntry();
        entry.IncludeMatches = true;
        entry.NameFilter = pattern;
        return entry;
    }

    /// <summary>
    /// Renders the visible tree as name, thread, '~' for a weak node and the children in
    /// parentheses, for example Main1~(Work1()Work1()).
    /// </summary>
    static string Visible(CallTreeNode node)
    {
        string text = "";
        foreach (CallTreeNode child in node.VisibleChildren)
            text += child.Name + child.nodeData.Thread + (child.IsWeakVisible ? "~" : "") + "(" + Visible(child) + ")";
        return text;
    }

    /// <summary>
    /// Builds first, because BuildTrace resets the static filter, then installs the filters and
    /// runs Postprocess so that VisibleChildren reflects them.
    /// </summary>
    static string Filtered(params FilterEntry[] entries)
    {
        CallTreeNode root = BuildTrace().CallTreeNode;
        CallTreeNode.Filter = Filters(entries);
        root.Postprocess(false);
        return Visible(root);
    }

    [Fact]
    public void Filter_PatternCallNumberAndTimeRangesHideNodes()
    {
        // Hiding Work leaves both Main nodes without visible children.
        Assert.Equal("Main1()Main2()", Filtered(Hide("Work")));

        FilterEntry byCallNumber = Hide("*");
        CallTreeNode root = BuildTrace().CallTreeNode;
        int firstWork = Child(Child(root, 0), 0).NodeId;
        // The range "id;" starts at the first Work's NodeId and has no upper end. Main on thread 1
        // loses both Work calls, while both Main nodes stay.
        byCallNumber.DateRange = FilterEntry.IntegerRange.Parse(firstWork + ";");
        CallTreeNode.Filter = Filters(byCallNumber);
        root.Postprocess(false);
        Assert.Equal(2, root.VisibleChildren.Count);
        Assert.Empty(Child(root, 0).VisibleChildren);

        // Work 10..30 lasts 19 ms after overhead, Work 40..50 9 ms
        FilterEntry byTime = Hide("Work");
        // Only durations from 10 ms to 1 s are hidden, so the 19 ms Work goes and the 9 ms Work,
        // with argument 6, remains.
        byTime.DurationRange = FilterEntry.DurationRange2.Parse("10ms;1s", 0);
        root = BuildTrace().CallTreeNode;
        CallTreeNode.Filter = Filters(byTime);
        root.Postprocess(false);
        ArrayList left = Child(root, 0).VisibleChildren;
        Assert.Single(left);
        Assert.Equal(new object[] { 6 }, ((CallTreeNode)left[0]).FunctionArguments);
    }

    [Fact]
    public void Filter_RulesApplyInListOrderAndKeepParentsOfVisibleNodes()
    {
        // Nodes matching this entry are shown even where a later rule would hide them, as the
        // results below show.
        FilterEntry keepWork = new FilterEntry();
        keepWork.ExcludeMatches = true;
        keepWork.NameFilter = "Work";
        FilterEntry inactive = Hide("Main");
        inactive.IncludeMatches = false;

        // The inactive entry comes first, to check that active indexing skips it while clones keep
        // it.
        FilterList<FilterEntry> list = Filters(inactive, keepWork, Hide("{Main}*"));
        Assert.Equal(2, list.ActiveCount);
        Assert.Same(keepWork, list.GetActiveEntry(0));
        Assert.True(list.IsComplexType);
        // Clone keeps every entry in key order, the inactive one included.
        Assert.Equal(new object[] { inactive, keepWork, list.Values[2] }, list.Clone().ToArrayList().ToArray());

        // a hidden Main stays as a weak parent while a child is shown
        string shown = Filtered(keepWork, Hide("*"));
        // Main1 stays as a weak node because its Work children are shown. Main2 has no shown child
        // and disappears.
        Assert.Equal("Main1~(Work1()Work1())", shown);
        // With the hide-all rule first, the keep rule never brings Work back, so nothing is shown.
        Assert.Equal("", Filtered(Hide("*"), keepWork));
        // a path pattern hides only the calls on that path
        Assert.Equal("Main1()Main2()", Filtered(Hide("{Main}{Work}")));
        // "{Work}" is a root-level path and Work occurs only under Main, so nothing is hidden.
        Assert.Equal("Main1(Work1()Work1())Main2()", Filtered(Hide("{Work}")));
    }

    [Fact]
    public void Search_FindsNamesForwardAndBackwardThroughCursor()
    {
        CallTreeNode root = BuildTrace().CallTreeNode;
        root.Postprocess(false);
        Cursor hits = new Cursor();
        // false ignores case. -1 stands where the next test passes a limit of 2. Both Work calls
        // are found.
        Assert.True(root.Search("WORK", false, -1, ref hits));
        Assert.Equal(2, hits.Count);

        // The cursor starts before the first hit. Hits come in tree order, with the call taking
        // argument 5 first.
        Assert.True(hits.MoveNext());
        Assert.Equal(new object[] { 5 }, ((CallTreeNode)hits.Current).FunctionArguments);
        Assert.True(hits.MoveNext());
        Assert.Equal(new object[] { 6 }, ((CallTreeNode)hits.Current).FunctionArguments);
        Assert.False(hits.MoveNext());
        // The failed MoveNext leaves the cursor on the last hit, so one step back reaches the
        // first hit and a further step fails.
        Assert.True(hits.MovePrevious());
        Assert.Equal(new object[] { 5 }, ((CallTreeNode)hits.Current).FunctionArguments);
        Assert.False(hits.MovePrevious());
    }

    [Fact]
    public void Search_CaseLimitsAndPathPatterns()
    {
        CallTreeNode root = BuildTrace().CallTreeNode;
        root.Postprocess(false);
        Cursor hits = new Cursor();
        // A case-sensitive search for "WORK" finds nothing, and the cursor passed by ref offers no
        // hit.
        Assert.False(root.Search("WORK", true, -1, ref hits));
        Assert.False(hits.MoveNext());
        // '*' matches all four nodes, yet with the limit 2 only two hits come back. The cursor is
        // reused from the empty search above.
        Assert.True(root.Search("*", false, 2, ref hits));
        Assert.Equal(2, hits.Count);
        hits = new Cursor();
        // Path patterns match full names such as {Main}{Work}, with '?' standing for one character
        // and case ignored.
        Assert.True(root.Search("{main}{w?rk}", false, -1, ref hits));
        Assert.Equal(2, hits.Count);
        hits = new Cursor();
        // Work never sits at the root, so this one-segment path finds nothing.
        Assert.False(root.Search("{work}", false, -1, ref hits));
    }

    /// <summary>
    /// Registers the name in the static cache so that Name resolves by id, then records one total
    /// time and one own time through B.
    /// </summary>
    static CallNode Calls(string name, uint id, uint thread, uint calls, long total, long own)
    {
        CallTreeNode.nameCache.Add(id, name, true);
        CallNode node = new CallNode();
        node.Id = (int)id;
        node.Data.FunctionId = id;
        node.Data.ThreadKey = thread;
        node.Data.Calls = calls;
        node.Data.MethodTime.B(total);
        node.Data.OwnTime.B(own);
        return node;
    }

    [Fact]
    public void Sort_ColumnComparerOrdersCallNodesByEachColumn()
    {
        // A fresh cache, so the names that Calls registers are the only ones present.
        CallTreeNode.nameCache = new SymbolNameCache();
        CallNode a = Calls("Alpha", 30, 2, 1, 60, 5);
        CallNode b = Calls("Beta", 10, 3, 4, 80, 40);
        CallNode c = Calls("Gamma", 20, 1, 2, 70, 30);
        // Expected ascending order for each column. Average total is 60/1 = 60 for Alpha, 80/4 =
        // 20 for Beta and 70/2 = 35 for Gamma, giving Beta Gamma Alpha. Average own is 5, 10 and
        // 15, giving Alpha Beta Gamma.
        string[][] orders = {
            new[] { "ID", "Beta Gamma Alpha" },
            new[] { "columnFunctionName", "Alpha Beta Gamma" },
            new[] { "columnModulePath", "Alpha Beta Gamma" },
            new[] { "columnThread", "Gamma Alpha Beta" },
            new[] { "columnNumberOfCalls", "Alpha Gamma Beta" },
            new[] { "columnSumTotalTime", "Alpha Gamma Beta" },
            new[] { "columnSumOwnTime", "Alpha Gamma Beta" },
            new[] { "columnAvgTotalTime", "Beta Gamma Alpha" },
            new[] { "columnAvgOwnTime", "Alpha Beta Gamma" },
            new[] { "columnMaxTotalTime", "Alpha Gamma Beta" },
            new[] { "columnMinOwnTime", "Alpha Gamma Beta" },
        };
        foreach (string[] order in orders)
        {
            ColumnComparer comparer = new ColumnComparer();
            comparer.SortColumn = order[0];
            ArrayList nodes = new ArrayList { a, b, c };
            nodes.Sort(comparer);
            // The column name is prefixed so that a failing column is named in the assertion
            // message.
            Assert.Equal(order[0] + ": " + order[1], order[0] + ": " + string.Join(" ", Array.ConvertAll(nodes.ToArray(), n => ((CallNode)n).Name)));
            // -1 reverses the order, so the last name of the ascending order must come first.
            comparer.SortDirection = -1;
            nodes.Sort(comparer);
            Assert.Equal(order[1].Split(' ')[2], ((CallNode)nodes[0]).Name);
        }
    }

    [Fact]
    public void Sort_AveragesOfNodesWithoutCallsThrow()
    {
        CallTreeNode.nameCache = new SymbolNameCache();
        ColumnComparer comparer = new ColumnComparer();
        comparer.SortColumn = "columnAvgOwnTime";
        // Averages divide by the call count, so a node with zero calls raises
        // DivideByZeroException.
        Assert.Throws<DivideByZeroException>(() => comparer.Compare(Calls("A", 1, 1, 0, 1, 1), Calls("B", 2, 1, 1, 1, 1)));
        comparer.SortColumn = "unknown";
        // An unknown column compares nodes as equal, even when their values differ.
        Assert.Equal(0, comparer.Compare(Calls("A", 1, 1, 0, 1, 1), Calls("B", 2, 1, 1, 9, 9)));
    }

    // Source_ finds this method's own lines.
    static int SourceMarker(int value)
    {
        // Source_ asserts this exact text, so the code and comment on this line must stay
        // unchanged.
        int doubled = value * 2; // source marker line
        return doubled + 1;
    }

    [Fact]
    public void Source_SymbolFileGivesFileAndLinesOfAMethod()
    {
        string assembly = typeof(AppModelTests).Assembly.Location;
        // The metadata token of the private static SourceMarker is the key GetFunctionInfo uses to
        // find the method's lines.
        uint token = (uint)typeof(AppModelTests).GetMethod("SourceMarker", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).MetadataToken;
        // Clears earlier cached results so that Open reads the files afresh.
        SymbolFile.ClearCache();
        SymbolFile file = SymbolFile.Open(assembly, false, null);
        Assert.Equal(assembly, file.FilePath);

        SourceInfo info = SymbolFile.GetFunctionInfo(assembly, token);
        Assert.Equal("AppModelTests.cs", Path.GetFileName(info.sourceFilePath));
        Assert.Equal(assembly, info.Module);
        Assert.Contains("int doubled = value * 2; // source marker line", info.SourcePart);
        // A method token with no matching method gives null instead of an exception.
        Assert.Null(SymbolFile.GetFunctionInfo(assembly, 0x06FFFFFF));
    }

    [Fact]
    public void Source_MissingFilesAndSymbolsGiveNullOrAskWhereTheyAre()
    {
        SymbolFile.ClearCache();
        // A unique temporary folder for each run, deleted in finally.
        string folder = Path.Combine(Path.GetTempPath(), "AppModelTests" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            // Neither a missing file nor a file that is not an assembly yields a SymbolFile.
            Assert.Null(SymbolFile.Open(Path.Combine(folder, "none.dll"), false, null));
            string text = Path.Combine(folder, "text.dll");
            File.WriteAllText(text, "not an assembly");
            Assert.Null(SymbolFile.Open(text, false, null));

            // an assembly without its pdb asks the handler for more folders
            string original = typeof(SymbolFile).Assembly.Location;
            string copy = Path.Combine(folder, "Copy.dll");
            File.Copy(original, copy);
            Directory.CreateDirectory(Path.Combine(folder, "pdb"));
            File.Copy(Path.ChangeExtension(original, ".pdb"), Path.Combine(folder, "pdb", "Copy.pdb"));
            // With no pdb beside the copy and no handler, Open still returns an object, but with a
            // null FilePath.
            Assert.Null(SymbolFile.Open(copy, false, null).FilePath);
            string asked = null;
            // With true, Open passes the handler the lower-cased assembly name and its folder, and
            // the returned folder is where Copy.pdb is then found.
            SymbolFile found = SymbolFile.Open(copy, true, (f, name, dir) =>
            {
                // Answers only the first request and returns null to any later one.
                if (asked != null) return null;
                asked = name + "|" + dir;
                return Path.Combine(folder, "pdb");
            });
            Assert.Equal("copy.dll|" + folder, asked);
            Assert.Equal(copy, found.FilePath);
        }
        finally
        {
            // Clears the cache, which may still refer to the temporary files, before the folder is
            // deleted.
            SymbolFile.ClearCache();
            Directory.Delete(folder, true);
        }
    }
}
