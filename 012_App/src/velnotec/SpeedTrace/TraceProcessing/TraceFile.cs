using System;
using System.Collections;
using System.IO;
using App.ComApi;
using App.ComCalls;
using App.Filters;
using App.Sorting;
using CallTracing;
using CallTreeModel;
using NameUtilities;
using SymbolLoading;
using velnotec.SpeedTrace.Migration;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

namespace velnotec.SpeedTrace.TraceProcessing
{
    /// <summary>
    /// Asks which part of a trace of max words to load, in percent.
    /// </summary>
    public delegate void TraceRangeHandler(long max, ref double startValue, ref double stopValue);

    /// <summary>
    /// Reads a trace output: the .prf (010 TraceOutput schema) and its companion ".rawdata" file
    /// with the recorded trace words (32-bit, big-endian), decoded by 013's TaggedValue records
    /// into samples for the CallTreeBuilder. The records: tags 0-3 enter a function, 4-7 leave
    /// the innermost open call, 8 starts a section, 9 holds the arguments of the enter before it,
    /// 10 the return value of the exit before it, 11 is a marker.
    /// </summary>
    public class TraceFile
    {
        /// <summary>
        /// longest string argument shown, in characters
        /// </summary>
        public static long StringLength = 1024;

        /// <summary>
        /// function id to the metadata token of its method, for the functions whose module is known
        /// </summary>
        public static Hashtable MethodTokens = new Hashtable();

        /// <summary>
        /// stores a method's name; a name that ends with " [modulePath@token]" (token in hex) gives
        /// the function's module and metadata token, which the Source view reads the pdb with
        /// </summary>
        public static void AddMethod(uint id, string name)
        {
            int open = name.LastIndexOf(" [");
            int at = name.LastIndexOf('@');
            if (name.EndsWith("]") && open > 0 && at > open)
            {
                FunctionInfo.ModulePaths[id] = name.Substring(open + 2, at - open - 2);
                MethodTokens[id] = Convert.ToUInt32(name.Substring(at + 1, name.Length - at - 2), 16);
                name = name.Substring(0, open);
            }
            CallTreeNode.nameCache.Add(id, name, true);
        }

        /// <summary>
        /// the name of the words file beside a .prf
        /// </summary>
        public static string RawDataPath(string file)
        {
            return file + ".rawdata";
        }

        /// <summary>
        /// the words of a .rawdata file; none when it is missing
        /// </summary>
        public static uint[] ReadWords(string rawDataFile)
        {
            if (!File.Exists(rawDataFile))
                return new uint[0];
            byte[] bytes = File.ReadAllBytes(rawDataFile);
            uint[] words = new uint[bytes.Length / 4];
            for (int i = 0; i < words.Length; i++)
                words[i] = ((uint)bytes[i * 4] << 24) | ((uint)bytes[i * 4 + 1] << 16) | ((uint)bytes[i * 4 + 2] << 8) | bytes[i * 4 + 3];
            return words;
        }

        /// <summary>
        /// loads a trace output into the model; askRange (may be null) can narrow the words
        /// loaded, progress (may be null) gets the percentage done; a file that is not a trace
        /// output is refused with an ArgumentException
        /// </summary>
        public static global::d.a Load(string file, TraceRangeHandler askRange, App.Ui.LoadProgressHandler progress)
        {
            TraceOutput output;
            try
            {
                output = TraceOutputMigration.fromXml(file);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(ex.Message, ex);
            }
            uint[] words = ReadWords(RawDataPath(file));
            TraceOutputTraceItems items = output.TraceItems;
            long count = words.Length;
            if (items.TraceEndIndexSpecified)
                count = items.TraceEndIndex;
            double startValue = 0, stopValue = 100;
            if (askRange != null)
                askRange(count, ref startValue, ref stopValue);
            long first = (long)(count * startValue / 100.0);
            long last = (long)(count * stopValue / 100.0);

            // names, clock and overhead of the model
            CallTreeNode.nameCache = new SymbolNameCache();
            FunctionInfo.ModulePaths.Clear();
            MethodTokens.Clear();
            if (output.Methods != null)
            {
                foreach (TraceOutputMethod method in output.Methods)
                    AddMethod((uint)method.ID, method.Name);
            }
            CallTreeNode.tickFrequency = items.ClockSpeed;
            CallTreeNode.TraceStartTime = items.StartHighTime;
            Keys.SynchronizationPair pair = new Keys.SynchronizationPair();
            pair.CounterTicks = items.StartHighTime;
            pair.Timestamp = File.GetLastWriteTime(file);
            if (output.SynchroTime != null)
            {
                pair.CounterTicks = output.SynchroTime.Ticks.count;
                pair.Timestamp = output.SynchroTime.Time.value;
            }
            CallTreeNode.SynchroTimePair = pair;
            OverheadTimes overhead = new OverheadTimes();
            if (output.ProfilerOverhead != null)
            {
                overhead.TimeOverhead = output.ProfilerOverhead.TimeWithChildren;
                overhead.CountOverhead = output.ProfilerOverhead.TimeWithoutChildren;
            }
            CallTreeNode.ProfilerOverheadTimes = overhead;
            CallTreeNode.Filter = new FilterList<FilterEntry>();
            CallNode.Filter = new FilterList<FilterEntry>();

            global::d.a data = new global::d.a();
            data.FileName = file;
            data.TraceOutput = output;
            data.TicksPerSecond = items.ClockSpeed;

            CallTreeBuilder builder = new CallTreeBuilder();
            long high = items.StartHighTime & unchecked((long)0xFFFFFFFF00000000UL);
            uint thread = items.StartThreadID;
            int section = 0;
            long lastTime = 0;
            bool pending = false;
            SampleEvent sample = new SampleEvent();
            int percent = -1;
            int position = 0;
            while (position < count)
            {
                int at = position;
                TaggedValue record = TaggedValue.FromWords(new uint[] { words[position] });
                int length = record.WordCount();
                if (position + length > count)
                    throw new ArgumentException("FORMAT ERROR: record at word " + position + " is cut off");
                uint[] payload = new uint[length];
                Array.Copy(words, position, payload, 0, length);
                record = TaggedValue.FromWords(payload);
                position += length;

                if (record is ArrayDecoder)
                {
                    if (pending && sample.FunctionId != 0)
                        sample.Arguments = ((ArrayDecoder)record).ReadValues(StringLength);
                    continue;
                }
                if (record is ValueDecoder)
                {
                    if (pending && sample.FunctionId == 0)
                        sample.Result = ((ValueDecoder)record).ReadValue(StringLength);
                    continue;
                }
                if (pending)
                {
                    builder.Add(sample);
                    pending = false;
                }
                if (record is LeafValue)
                {
                    section = (int)record.HeaderIndex();
                    high = record.HighBits();
                    continue;
                }
                if (record.Direction() == 0)
                    continue;

                // the records that hold a second long word set the upper half of the time, the
                // ones with a secondary word the thread
                long upper = record.SecondLongWord();
                if (record is ExtendedTriad || record is QuadValue || record is NegativePair || record is NegativeTriple)
                    high = upper;
                if (record is TripleValue || record is QuadValue || record is ReversedPair || record is NegativeTriple)
                    thread = record.SecondaryWord();
                long time = high + record.HeaderBits() - items.StartHighTime;
                if (at < first || at >= last)
                    continue;

                sample = new SampleEvent();
                sample.SectionIndex = section;
                sample.Timestamp = time;
                sample.ThreadKey = thread;
                sample.FunctionId = record.Direction() > 0 ? record.PrimaryWord() : 0u;
                pending = true;
                lastTime = Math.Max(lastTime, time);
                if (!data.Threads.Contains(thread))
                    data.Threads.Add(thread);

                int done = (int)(position * 100L / count);
                if (progress != null && done / 10 != percent / 10)
                {
                    App.Ui.EventArgsFactory e = new App.Ui.EventArgsFactory();
                    e.A = Math.Min(99, done);
                    e.Message = "Loading trace data ...";
                    progress(null, e);
                }
                percent = done;
            }
            if (pending)
                builder.Add(sample);

            SessionData session = builder.Finish();
            CallTreeNode.relativeTraceStartTime = 0;
            CallTreeNode.relativeTraceEndTime = lastTime;
            session.CallTreeNode.Postprocess(false);
            session.CallTree.RefreshTotals();
            data.CallTree = session.CallTreeNode;
            data.CallGraph = session.CallTree;
            data.StartTicks = 0;
            data.EndTicks = lastTime;
            data.DataSet = new C.TraceDataSet(session.CallTree);
            data.Records = new App.Indexing.RecordIndex(data.DataSet);
            return data;
        }
    }
}
