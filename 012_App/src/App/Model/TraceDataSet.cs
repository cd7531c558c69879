using System;
using System.Collections;
using App.Filters;
using CallTracing;
using Keys;

namespace C
{
    /// <summary>
    /// The functions of a trace, one row per thread and function, summed over all call stacks of
    /// the call graph; the data source of the Summary and Functions views.
    /// </summary>
    public class TraceDataSet
    {
        /// <summary>
        /// the filter rules of the Functions view by priority (key), FilterEntry values
        /// </summary>
        private static SortedList filterRules = new SortedList();

        private ArrayList allFunctions = new ArrayList();
        private ArrayList functions;
        private Hashtable records = new Hashtable();

        /// <summary>
        /// sums the nodes of the call graph below root by thread and function
        /// </summary>
        public TraceDataSet(CallNode root)
        {
            if (root != null && root.Children != null)
            {
                foreach (CallNode child in root.Children.Values)
                    Collect(child);
            }
            functions = allFunctions;
        }

        /// <summary>
        /// sets the filter rules used by FilterFunctionCallTree
        /// </summary>
        public static void Filter(SortedList rules)
        {
            filterRules = rules == null ? new SortedList() : rules;
        }

        /// <summary>
        /// the function rows (CallNode with the summed data) that the filter lets through
        /// </summary>
        public ArrayList FunctionList()
        {
            return new ArrayList(functions);
        }

        /// <summary>
        /// the caller/callee records by "thread_function"
        /// </summary>
        public Hashtable Records
        {
            get { return records; }
        }

        /// <summary>
        /// applies the filter rules to the function rows as the call graph does: the first active
        /// rule that matches the row (name, calls, total time, thread and module) decides, a row
        /// matched by an "excluded" rule stays and one matched by an "included" rule is filtered
        /// out; a row no rule matches stays
        /// </summary>
        public void FilterFunctionCallTree(bool applyFilter)
        {
            if (!applyFilter || filterRules.Count == 0)
            {
                functions = allFunctions;
                return;
            }
            ArrayList result = new ArrayList();
            foreach (CallNode row in allFunctions)
            {
                bool keep = true;
                foreach (DictionaryEntry entry in filterRules)
                {
                    FilterEntry rule = entry.Value as FilterEntry;
                    if (rule == null || !rule.IsActive)
                        continue;
                    bool canExtend = false;
                    if (row.MatchFilter(rule, null, true, ref canExtend))
                    {
                        keep = rule.ExcludeMatches;
                        break;
                    }
                }
                if (keep)
                    result.Add(row);
            }
            functions = result;
        }

        private void Collect(CallNode node)
        {
            if (node.Data.FunctionId != UInt32.MaxValue)
            {
                App.Model.FunctionRecord record = GetRecord(node.Data.ThreadKey, node.Data.FunctionId);
                Add(record.Node, node);
                CallNode parent = node.Parent;
                if (parent != null && parent.Parent != null && parent.Data.FunctionId != UInt32.MaxValue)
                {
                    Add(GetEntry(record.Callers, parent), node);
                    Add(GetEntry(GetRecord(parent.Data.ThreadKey, parent.Data.FunctionId).Callees, node), node);
                }
            }
            if (node.Children != null)
            {
                foreach (CallNode child in node.Children.Values)
                    Collect(child);
            }
        }

        private App.Model.FunctionRecord GetRecord(uint thread, uint function)
        {
            string key = thread + "_" + function;
            App.Model.FunctionRecord record = (App.Model.FunctionRecord)records[key];
            if (record == null)
            {
                record = new App.Model.FunctionRecord(NewRow(thread, function));
                records[key] = record;
                allFunctions.Add(record.Node);
            }
            return record;
        }

        private static CallNode GetEntry(Hashtable table, CallNode of)
        {
            CallNode row = (CallNode)table[of.Data.FunctionId];
            if (row == null)
            {
                row = NewRow(of.Data.ThreadKey, of.Data.FunctionId);
                table[of.Data.FunctionId] = row;
            }
            return row;
        }

        private static CallNode NewRow(uint thread, uint function)
        {
            CallNode row = new CallNode();
            row.Data.ThreadKey = thread;
            row.Data.FunctionId = function;
            row.Data.IsFinished = true;
            return row;
        }

        /// <summary>
        /// adds a node's calls and times to a row; a recursive call adds its calls but not its
        /// total time, which its outer call already holds
        /// </summary>
        private static void Add(CallNode row, CallNode node)
        {
            row.Data.Calls += node.Data.Calls;
            row.Data.RecursiveCalls += node.Data.RecursiveCalls;
            row.Data.IsFinished &= node.Data.IsFinished;
            AddTime(row.Data.OwnTime, node.Data.OwnTime);
            if (!node.IsRecursiveCall)
                AddTime(row.Data.MethodTime, node.Data.MethodTime);
        }

        private static void AddTime(App.ComCalls.TimingValue sum, App.ComCalls.TimingValue value)
        {
            if (sum.HasValue)
                sum.A(value);
            else
                sum.a(value);
        }
    }
}

namespace App.Model
{
    /// <summary>
    /// A function of one thread with its callers and callees (CallNode rows keyed by function id),
    /// as the Caller/Callee view shows it.
    /// </summary>
    public class FunctionRecord : App.Ui.IDisplayable
    {
        public CallNode Node;
        public Hashtable Callers = new Hashtable();
        public Hashtable Callees = new Hashtable();

        public FunctionRecord(CallNode node)
        {
            this.Node = node;
        }

        public string ToDisplayString()
        {
            return velnotec.SpeedTrace.TraceAnalyzer.TraceView.FunctionText(Node.Name, Node.FunctionInfo);
        }

        public Hashtable GetCallers()
        {
            return Callers;
        }

        public Hashtable GetCallees()
        {
            return Callees;
        }

        public override string ToString()
        {
            return ToDisplayString();
        }
    }

    /// <summary>
    /// Orders the rows of the caller and callee tables by a column (a CallNode column name of
    /// App.ComApi.ColumnComparer), descending total time by default.
    /// </summary>
    public class RowsSortComparer : App.ComApi.ColumnComparer
    {
        public RowsSortComparer()
        {
            SortColumn = "columnSumTotalTime";
            SortDirection = -1;
        }
    }
}

namespace App.Indexing
{
    /// <summary>
    /// The caller/callee records of a trace by "thread_function", for instance "2_17".
    /// </summary>
    public class RecordIndex
    {
        private Hashtable records;

        public RecordIndex(C.TraceDataSet dataSet)
        {
            records = dataSet.Records;
        }

        /// <summary>
        /// the record of the key, or null
        /// </summary>
        public object Lookup(string key)
        {
            return records[key];
        }

        /// <summary>
        /// the records of a thread, or of all threads for a thread id of 0
        /// </summary>
        public ArrayList GetRecords(uint thread)
        {
            ArrayList list = new ArrayList();
            foreach (App.Model.FunctionRecord record in records.Values)
            {
                if (thread == 0 || record.Node.Data.ThreadKey == thread)
                    list.Add(record);
            }
            return list;
        }
    }
}

namespace App.Profiling
{
    /// <summary>
    /// The function records the Caller/Callee view has shown, in order.
    /// </summary>
    public class RuntimeProfileCollection : ArrayList
    {
    }
}

namespace E
{
    /// <summary>
    /// Keeps the source files of the opened output; CleanUpViews empties the views before
    /// another output is opened.
    /// </summary>
    public class SourceFileManager
    {
        public static void CleanUpViews()
        {
            if (App.Ui.AppContext.FormMain != null)
                App.Ui.AppContext.FormMain.CleanUpViews();
        }
    }
}
