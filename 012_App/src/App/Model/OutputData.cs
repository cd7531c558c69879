namespace d
{
    /// <summary>
    /// An opened trace output as the views get it through IMainView.SetOutputData: the file, its
    /// schema object, the call-by-call tree, the calls aggregated per call stack and the functions.
    /// </summary>
    public class a
    {
        /// <summary>
        /// the .prf file
        /// </summary>
        public string FileName;

        public velnotec.SpeedTrace.Migration.TraceOutputV1_1.TraceOutput TraceOutput;

        /// <summary>
        /// root of the call-by-call tree (Trace view, Call History)
        /// </summary>
        public CallTreeModel.CallTreeNode CallTree;

        /// <summary>
        /// root of the calls aggregated per call stack (Call Stacks view)
        /// </summary>
        public CallTracing.CallNode CallGraph;

        /// <summary>
        /// the functions per thread (Summary and Functions views)
        /// </summary>
        public C.TraceDataSet DataSet;

        /// <summary>
        /// the caller/callee records per thread and function
        /// </summary>
        public App.Indexing.RecordIndex Records;

        /// <summary>
        /// ticks per second of the recorded timestamps
        /// </summary>
        public long TicksPerSecond;

        /// <summary>
        /// first and last timestamp of the trace, in ticks
        /// </summary>
        public long StartTicks;
        public long EndTicks;

        /// <summary>
        /// the thread ids in the order they first appear
        /// </summary>
        public System.Collections.ArrayList Threads = new System.Collections.ArrayList();
    }
}
